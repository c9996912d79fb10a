/*
 * Builds and reads a weekly hour grid made of an HtmlTable. Fill must run first, because it stores
 * the table that every other method walks. It adds a header row with a corner button and 24 hour
 * buttons, then seven day rows starting at the user culture's first day of week, each with a day
 * button and 24 checkboxes shown through toggle-image extenders. SetValues and GetValues map the
 * grid to a 168-character 'Y'/'N' string: table row r and cell c, both counted from 1 because row
 * 0 and cell 0 hold buttons, sit at index (r-1)*24+(c-1). Index 0 is therefore hour 0 of the
 * culture's first weekday, not necessarily Sunday.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;

namespace TIPortal
{
    public class Shedule
    {
        /// <summary>
        /// Stays null until Fill stores the table, so calling any other method first throws
        /// NullReferenceException.
        /// </summary>
        private HtmlTable _tblShed;

        /// <summary>
        /// The extenders use these images for the checked and unchecked states, sized 22 by 20 in
        /// Fill.
        /// </summary>
        private string strCheckImage = "~/Images/green22.jpg";
        private string strUncheckImage = "~/Images/white20.jpg";
        /// <summary>
        /// GetValues points this at the same array it fills, so after a call it holds the last
        /// 'Y'/'N' values read; before that it is null.
        /// </summary>
        public char[] arrValues;
        // public methods
        public void SetState(bool bState)
        {
            Type ty;
            CheckBox cb;
            Button bt;

            // Starts at row 0 and cell 0, so the header and day buttons are switched along with
            // the checkboxes. Only Controls[0] of each cell is examined, which leaves the extender
            // at Controls[1] untouched.
            for (int i = 0; i < _tblShed.Rows.Count; i++)
            {
                for (int j = 0; j < _tblShed.Rows[i].Cells.Count; j++)
                {
                    ty = _tblShed.Rows[i].Cells[j].Controls[0].GetType();
                    // The check matches the exact type name, so a subclass of CheckBox or Button
                    // is not affected.
                    if (ty.Name == "CheckBox")
                    {
                        cb = (CheckBox)(_tblShed.Rows[i].Cells[j].Controls[0]);
                        cb.Enabled = bState;
                    }
                    else if (ty.Name == "Button")
                    {
                        bt = (Button)(_tblShed.Rows[i].Cells[j].Controls[0]);
                        bt.Enabled = bState;
                    }
                }
            }
        }

        /// <summary>
        /// chArr needs at least 168 entries for a full grid. Any character other than 'N' checks
        /// the box; for example, table row 2, cell 5 reads index 1*24+4 = 28.
        /// </summary>
        public void SetValues(char[] chArr)
        {
            Type ty;
            CheckBox cb;

            for (int i = 1; i < _tblShed.Rows.Count; i++)
            {
                for (int j = 1; j < _tblShed.Rows[i].Cells.Count; j++)
                {
                    ty = _tblShed.Rows[i].Cells[j].Controls[0].GetType();
                    if (ty.Name == "CheckBox")
                    {
                        cb = (CheckBox)(_tblShed.Rows[i].Cells[j].Controls[0]);
                        if (chArr[((i - 1) * 24) + (j - 1)] == 'N')
                        {
                            cb.Checked = false;
                        }
                        else
                        {
                            cb.Checked = true;
                        }
                    }
                }
            }
        }

        public string GetValues()
        {
            Type ty;
            CheckBox cb;
            // Sized for seven days of 24 hours and shared with arrValues.
            char[] chArr = arrValues = new char[24 * 7];
            char chVal;

            for (int i = 1; i < _tblShed.Rows.Count; i++)
            {
                for (int j = 1; j < _tblShed.Rows[i].Cells.Count; j++)
                {
                    ty = _tblShed.Rows[i].Cells[j].Controls[0].GetType();
                    if (ty.Name == "CheckBox")
                    {
                        cb = (CheckBox)(_tblShed.Rows[i].Cells[j].Controls[0]);
                        if (!cb.Checked)
                        {
                            chVal = 'N';
                        }
                        else
                        {
                            chVal = 'Y';
                        }

                        // The last box, in table row 7 and cell 24, writes index 6*24+23 = 167,
                        // the final slot.
                        chArr[((i - 1) * 24) + (j - 1)] = chVal;
                    }
                }
            }
            return new String(chArr);
        }

        /// <summary>
        /// Takes the current state of the first day's hour-0 box and copies it to every box. If
        /// that cell does not hold a CheckBox, nothing changes.
        /// </summary>
        public void btnCheckAll_Click(Object sender, EventArgs e)
        {
            Type ty;
            CheckBox cb;
            bool bVal = false;

            ty = _tblShed.Rows[1].Cells[1].Controls[0].GetType();
            if (ty.Name == "CheckBox")
            {
                cb = (CheckBox)(_tblShed.Rows[1].Cells[1].Controls[0]);
                bVal = cb.Checked;
                for (int i = 1; i < _tblShed.Rows.Count; i++)
                {
                    for (int j = 1; j < _tblShed.Rows[i].Cells.Count; j++)
                    {
                        ty = _tblShed.Rows[i].Cells[j].Controls[0].GetType();
                        if (ty.Name == "CheckBox")
                        {
                            cb = (CheckBox)(_tblShed.Rows[i].Cells[j].Controls[0]);
                            cb.Checked = bVal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows are appended to whatever the table already holds, and the table reference is kept
        /// for the other methods.
        /// </summary>
        public void Fill(HtmlTable tblShed, CultureInfo ciUser, string strCssClass)
        {
            _tblShed = tblShed;

            HtmlTableRow row;
            HtmlTableCell cell;
            Button btn;

            btn = new Button();
            btn.ID = "btnCheckAll";
            btn.Width = 30;
            btn.CssClass = strCssClass;
            // The click runs the client-side TiShed handler, and returning false stops the button
            // from posting the form.
            btn.Attributes["OnClick"] = "TiShed.btnShedCheckAll_Click(); return false;";

            cell = new HtmlTableCell();
            cell.Controls.Add(btn);

            row = new HtmlTableRow();
            row.Cells.Add(cell);

            CheckBox cb;
            AjaxControlToolkit.ToggleButtonExtender tbtn;
            int j;
            for (j = 0; j < 24; j++)
            {
                btn = new Button();
                btn.ID = "btnHour" + j.ToString();
                btn.Text = j.ToString();
                btn.CssClass = strCssClass;
                btn.Width = 20;
                // The column argument is j+1 so that it matches the table cell index, where cell 0
                // holds the day button.
                btn.Attributes["OnClick"] = "TiShed.btnShedCheckCol_Click(" + (j + 1).ToString() + "); return false;";

                cell = new HtmlTableCell();
                cell.Controls.Add(btn);
                row.Cells.Add(cell);
            }
            tblShed.Rows.Add(row);

            string dn;
            DayOfWeek dow = ciUser.DateTimeFormat.FirstDayOfWeek;
            int dowNum = (int)dow;
            // The culture's first weekday is the starting index into the day-name arrays;
            // DayOfWeek numbers Sunday as 0.
            int indx = dowNum;
            for (int i = 0; i < 7; i++)
            {
                btn = new Button();
                // Control IDs use invariant abbreviated names so they are the same in every
                // culture, while the button text uses the user's culture.
                dn = DateTimeFormatInfo.InvariantInfo.AbbreviatedDayNames[indx];
                btn.ID = "btn" + dn;
                btn.Text = ciUser.DateTimeFormat.AbbreviatedDayNames[indx];
                btn.CssClass = strCssClass;
                btn.Width = 30;
                // The row argument is i+1 so that it matches the table row index, since row 0 is
                // the hour header.
                btn.Attributes["OnClick"] = "TiShed.btnShedCheckRow_Click(" + (i + 1).ToString() + "); return false;";

                cell = new HtmlTableCell();
                cell.Controls.Add(btn);

                row = new HtmlTableRow();
                row.Cells.Add(cell);

                for (j = 0; j < 24; j++)
                {
                    cb = new CheckBox();
                    // The invariant day name plus the hour keeps each ID distinct within the
                    // table, for example "cb" + "Mon" + "5".
                    cb.ID = "cb" + dn + j.ToString();

                    tbtn = new AjaxControlToolkit.ToggleButtonExtender();
                    // i is a single digit from 0 to 6, so joining it with j without a separator
                    // still gives unique IDs.
                    tbtn.ID = "tbtnEx" + i.ToString() + j.ToString();
                    tbtn.TargetControlID = cb.ID;
                    tbtn.ImageHeight = 20;
                    tbtn.ImageWidth = 22;
                    tbtn.CheckedImageUrl = strCheckImage;
                    tbtn.UncheckedImageUrl = strUncheckImage;

                    cell = new HtmlTableCell();
                    cell.Controls.Add(cb);
                    cell.Controls.Add(tbtn);
                    row.Cells.Add(cell);
                }
                tblShed.Rows.Add(row);

                // Wraps index 6 back to 0, so with Monday (1) as the first day the rows run Monday
                // through Saturday and then Sunday.
                if (indx == 6)
                {
                    indx = 0;
                }
                else
                {
                    indx++;
                }
            }
        }
    }
}
