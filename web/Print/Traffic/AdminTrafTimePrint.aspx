<%@ Page Language="C#" Inherits="GalleTia.Portal.UI.Print.Traffic.OnTime" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Traffic by time</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="dataPanel" runat="server">
            <div class="gridCaption">
                <span class="gridCaptionFirstPart"><asp:Label ID="lblCaptionFirstPart" runat="server" /></span>
                <span class="gridCaptionSecondPart"><asp:Label ID="lblCaptionSecondPart" runat="server" /></span>
            </div>
            <div id="divTable" runat="server"></div>
        </asp:Panel>
    </form>
</body>
</html>
