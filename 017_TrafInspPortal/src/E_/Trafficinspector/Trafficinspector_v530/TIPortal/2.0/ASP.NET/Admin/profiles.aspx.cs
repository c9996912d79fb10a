/*
 * Passes this page's title resource and controls to ProfilesUI.InitControls, which must happen
 * before base.OnLoad raises Load so the base logic works on these controls.
 */
using System;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Web.Profile;
using System.Web.SessionState;

using AttrDescription = System.ComponentModel.DescriptionAttribute;
using AttrDefaultValue = System.ComponentModel.DefaultValueAttribute;
using AttrCategory = System.ComponentModel.CategoryAttribute;
using AttrDefaultEvent = System.ComponentModel.DefaultEventAttribute;
using AttrDesignerSer = System.ComponentModel.Design.Serialization.DesignerSerializerAttribute;

using eWorld.UI;
using TIPortal;

public partial class Admin_profiles : ProfilesUI, IRequiresSessionState
{
    protected Label lblNoInfo;
    protected Label lblRowsPerPage;
    protected NumericBox ntbRowsPerPage;
    protected Button btnApply;
    protected Button btnReset;
    protected Label lblResetDescr;
    protected HtmlGenericControl divData;

    protected override void OnLoad(EventArgs e)
    {
        base.InitControls( Resources.tiportal.MasterMenu_AdminProfiles, divData, lblNoInfo, lblRowsPerPage, lblResetDescr, btnReset, ntbRowsPerPage, btnApply);
        base.OnLoad(e);
    }
}
