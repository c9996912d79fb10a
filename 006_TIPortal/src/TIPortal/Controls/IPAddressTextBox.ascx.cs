/*
 * A four-part IPv4 entry control. Reading Text joins the four boxes into a dotted string, with
 * each part padded to three digits. Setting Text splits any string on its runs of digits back into
 * the boxes. Two server validators check that the boxes are either all empty or all filled, and
 * that each filled part is at most 255. Setting ValidationGroup moves both validators into the
 * host's group, and the boxes are exposed so the host can read or style them directly.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;

namespace GalleTia.Portal.UI.Controls
{
public partial class IPAddressTextBox : System.Web.UI.UserControl
{


    private string _validationGroup;
    /// <summary>
    /// Write-only. The value is pushed straight into both validators, so it takes effect for them
    /// immediately.
    /// </summary>
    public string ValidationGroup
    {
        set
        {
            _validationGroup = value;
            this.EmptyTextBoxesValidator.ValidationGroup = _validationGroup;
            this.IPAddressSizeValidator.ValidationGroup = _validationGroup;
        }
    }

    public TextBox TextBoxIP1
    {
        get { return txtIP1; }
    }

    public TextBox TextBoxIP2
    {
        get { return txtIP2; }
    }

    public TextBox TextBoxIP3
    {
        get { return txtIP3; }
    }

    public TextBox TextBoxIP4
    {
        get { return txtIP4; }
    }

    private string _text;
    /// <summary>
    /// The getter rebuilds the string from the boxes on each read, so it reflects the user's edits
    /// rather than the last value set.
    /// </summary>
    public string Text
    {
        get
        {
            this._text = this.GetIPAddress();
            return this._text;
        }

        set
        {
            this._text = value;
            this.SplitTextAndAssignItToTextBoxes(this._text);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {


    }

    /// <summary>
    /// Valid when all four boxes are empty or all four are filled. Any mix fails, for example "10",
    /// "", "", "".
    /// </summary>
    protected void ServerCheckEmptyTextBoxes(object sender, ServerValidateEventArgs args)
    {
        if (txtIP1.Text != string.Empty ||
            txtIP2.Text != string.Empty ||
            txtIP3.Text != string.Empty ||
            txtIP4.Text != string.Empty)
        {
            if (txtIP1.Text == string.Empty ||
                txtIP2.Text == string.Empty ||
                txtIP3.Text == string.Empty ||
                txtIP4.Text == string.Empty)
            {
                args.IsValid = false;
                return;
            }
        }
        args.IsValid = true;

    }

    /// <summary>
    /// Each filled box must hold a number no greater than 255. Empty boxes pass here and are left
    /// to the emptiness check. Example: 10, 300, 0, 1 fails on the second part.
    /// </summary>
    protected void ServerCheckIPAddressSize(object sender, ServerValidateEventArgs args)
    {
        bool isValid1 = true;
        bool isValid2 = true;
        bool isValid3 = true;
        bool isValid4 = true;

        if (!string.IsNullOrEmpty(txtIP1.Text))
        {
            if (int.Parse(txtIP1.Text) > 255)
            {
                isValid1 = false;
            }
            else
            {
                isValid1 = true;
            }
        }

        if (!string.IsNullOrEmpty(txtIP2.Text))
        {
            if (int.Parse(txtIP2.Text) > 255)
            {
                isValid2 = false;
            }
            else
            {
                isValid2 = true;
            }
        }

        if (!string.IsNullOrEmpty(txtIP3.Text))
        {
            if (int.Parse(txtIP3.Text) > 255)
            {
                isValid3 = false;
            }
            else
            {
                isValid3 = true;
            }
        }

        if (!string.IsNullOrEmpty(txtIP4.Text))
        {
            if (int.Parse(txtIP4.Text) > 255)
            {
                isValid4 = false;
            }
            else
            {
                isValid4 = true;
            }
        }

        if (isValid1)
        {
            if (isValid2)
            {
                if (isValid3)
                {
                    if (isValid4)
                    {
                        args.IsValid = true;
                        return;
                    }
                }
            }
        }
        args.IsValid = false;
    }

    private void SplitTextAndAssignItToTextBoxes(string textToSplit)
    {
        if (string.IsNullOrEmpty(textToSplit))
        {
            this.txtIP1.Text = string.Empty;
            this.txtIP2.Text = string.Empty;
            this.txtIP3.Text = string.Empty;
            this.txtIP4.Text = string.Empty;
            return;
        }

        MatchCollection mc = Regex.Matches(textToSplit, @"\d+", RegexOptions.Compiled);
        TextBox[] boxes = { this.txtIP1, this.txtIP2, this.txtIP3, this.txtIP4 };
        for (int i = 0; i < boxes.Length; i++)
            boxes[i].Text = i < mc.Count ? mc[i].Value : string.Empty;


    }

    private string GetIPAddress()
    {
        string dot = ".";
        string ipAddress = string.Empty;
        string ip1 = this.txtIP1.Text;
        string ip2 = this.txtIP2.Text;
        string ip3 = this.txtIP3.Text;
        string ip4 = this.txtIP4.Text;

        if (!string.IsNullOrEmpty(ip1) &&
            !string.IsNullOrEmpty(ip2) &&
            !string.IsNullOrEmpty(ip3) &&
            !string.IsNullOrEmpty(ip4))
        {
            if (ip1.Length != 3)
            {
                ip1 = this.AddZeroBefore(ip1);
            }
            ipAddress = ip1 + dot;
            if (ip2.Length != 3)
            {
                ip2 = this.AddZeroBefore(ip2);
            }
            ipAddress += ip2 + dot;

            if (ip3.Length != 3)
            {
                ip3 = this.AddZeroBefore(ip3);
            }
            ipAddress += ip3 + dot;
            if (ip4.Length != 3)
            {
                ip4 = this.AddZeroBefore(ip4);
            }
            ipAddress += ip4;

        }
        else
        {
            if (string.IsNullOrEmpty(ip1) &&
                string.IsNullOrEmpty(ip2) &&
                string.IsNullOrEmpty(ip3) &&
                string.IsNullOrEmpty(ip4))
            {
                ipAddress = string.Empty;
            }
            else
            {

                ipAddress = "0.0.0.0";
            }
        }
        return ipAddress;
    }

    /// <summary>
    /// Pads one- and two-character values to three characters with leading zeros; for example "7"
    /// becomes "007" and "42" becomes "042".
    /// </summary>
    private string AddZeroBefore(string value)
    {

        string res = string.Empty;
        if (value.Length == 1)
        {
            res = "00" + value;
        }
        if (value.Length == 2)
        {
            res = "0" + value;
        }
        return res;

    }


}
}
