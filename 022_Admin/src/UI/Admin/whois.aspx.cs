/*
 * Admin-only whois lookup. The address box takes a dotted IPv4 address or a host name; a name is
 * resolved through the server's DNSResolve, and then WhoIs is asked with the selected source
 * index. The reply is split into lines and each line at colons, and every piece goes HTML-encoded
 * into its own cell of tableData. A name query value fills the box and runs the lookup on load.
 * The address box and source list are kept in the profile, and Init clears them on first load and
 * on reset.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using TrafInsp;
using GalleTia.Portal.Infrastructure;

public partial class Admin_whois : BasePages.BasePage, IRequiresSessionState
{
    private const string _pattern = "^(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])$";
    private TrafInsp.ITrafInspAdmin _server = TIIdentity.Current.TIService();

    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminWhois);
        if (!TIPortal.TI.IsAdmin2())
        {
            divCntx.Visible = false;
            TIPortal.PageUI.PutNoInfo(lblNoInfo); return;
        }

        // A name in the query string shows the back link and runs the lookup at once.
        string name = Request.QueryString["name"];
        if (name != null) {
            ipAddress.Text = name;
            divBack.Visible = true;
            Query_Click(sender, e);
        }
    }

    protected override void DoProfileComponent()
    {
        if (!Page.IsPostBack)
        {
            // Defaults are set only on first load, before ProfileComponent sees the controls.
            Init();
        }
        ProfileComponent(ipAddress, ipAddress.Text);
        ProfileComponent(sourceList, sourceList.SelectedIndex);
    }

    protected void Query_Click(object sender, EventArgs e)
    {
        string ip = ipAddress.Text;
        Regex re = new Regex(_pattern);
        Match match = re.Match(ip, 0);
        // The length check rejects a match that does not cover the whole text, such as $ matching
        // before a trailing newline. Anything that is not a full match is resolved as a host name,
        // and a failed resolve shows host-not-found and stops.
        if (!match.Success || (match.Value.Length != ip.Length))
        {
            try
            {
                ip = _server.DNSResolve(ip);
            }
            catch
            {
                output.Message(new Message(MessageType.Information, Resources.tiportal.HostNotFoundText));
                return;
            }
        }

        try
        {
            const string newLine = "\r\n";
            string s = _server.WhoIs(ip, sourceList.SelectedIndex);
            // A reply of just CRLF means nothing was found.
            if (s == newLine)
            {
                output.Message(new Message(MessageType.Information, Resources.tiportal.HostNotFoundText));
                return;
            }
            string[] arr = s.Split(new string[] { newLine }, StringSplitOptions.RemoveEmptyEntries);
            string[] s1 = new string[] { ":" };
            foreach (string str in arr)
            {
                // For example, "netname: EXAMPLE" gives the cells "netname" and "EXAMPLE"; a line
                // that is blank after trimming yields no pieces and is skipped.
                string[] arrCell = str.Trim().Split(s1, StringSplitOptions.RemoveEmptyEntries);
                if (arrCell.Length == 0)
                {
                    continue;
                }
                HtmlTableRow row = new HtmlTableRow();
                foreach (string str2 in arrCell)
                {
                    Literal t1 = new Literal();
                    // Encode mode shows the reply as text, not markup.
                    t1.Mode = LiteralMode.Encode;
                    t1.Text = str2.Trim();
                    HtmlTableCell cell = new HtmlTableCell();
                    cell.Controls.Add(t1);
                    row.Cells.Add(cell);
                }
                tableData.Rows.Add(row);
            }
        }
        catch (Exception ex)
        {
            // Any failure while querying or building rows shows its message; rows already added
            // stay in the table, and the data area is not made visible here.
            output.Message(new Message(MessageType.Error, ex.Message));
            return;
        }
        divData.Visible = true;
    }

    protected void Reset_Click(object sender, EventArgs e)
    {
        // Clears the form and saves that cleared state to the profile.
        Init();
        SaveProfile();
    }

    private void Init()
    {
        ipAddress.Text = string.Empty;
        sourceList.SelectedIndex = 0;
        divData.Visible = false;
    }
}
