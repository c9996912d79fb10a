/*
 * Drives a server-side pager made of a page-number dropdown and Start, Prev, Next and End buttons.
 * The zero-based current page and the page count are kept as strings in two hidden fields so they
 * survive postbacks, and every handler parses them back. InitControls must run first, since every
 * other member dereferences the stored controls. SetPanel computes the page count and the item
 * range for the current page from a total. The event handlers only move the page index and toggle
 * button states. The range fields change only in SetPanel.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;
using GalleTia.Portal.BLL.SMTP;

namespace TIPortal
{
	// ------------------
	// NavBarG
	// ------------------
	public class NavBarG
	{
		// ---
		// Controls
		public HtmlGenericControl divNavBarG;
		/// <summary>
		/// Filled only by InitControls.
		/// </summary>
		DropDownList ddlCurrPageG;
		Label lblCap1G, lblCap2G;
		Button btnStartG, btnPrevG, btnNextG, btnEndG;

		// ---
		// Hidden controls

		public HiddenField hfPages;
		/// <summary>
		/// Holds the zero-based current page index as text.
		/// </summary>
		public HiddenField hfCurrPage;

		/// <summary>
		/// iStartElem is the zero-based first item of the current page, iEndElem is one past its
		/// last item, and iCountPerPage is the number of items on the page.
		/// </summary>
		public int iStartElem;
		public int iEndElem;
		public int iCountPerPage;
		/// <summary>
		/// Reads and writes the hidden field directly. A blank or non-numeric value makes the
		/// getter throw.
		/// </summary>
		public int iCurrPage
		{
			get
			{
				return int.Parse(hfCurrPage.Value);
			}
			set
			{
				hfCurrPage.Value = value.ToString();
			}
		}

        //
        // -100- Инициализация контролов
        //
        public void InitControls(HtmlGenericControl divNavBarG, DropDownList ddlCurrPageG,
            Label lblCap1G, Label lblCap2G,
            Button btnStartG, Button btnPrevG, Button btnNextG, Button btnEndG,
            HiddenField hfPages, HiddenField hfCurrPage)
        {
            this.divNavBarG = divNavBarG;
            this.ddlCurrPageG = ddlCurrPageG;
            this.lblCap1G = lblCap1G;
            this.lblCap2G = lblCap2G;
            this.btnStartG = btnStartG;
            this.btnPrevG = btnPrevG;
            this.btnNextG = btnNextG;
            this.btnEndG = btnEndG;

            // Hidden controls
            this.hfPages = hfPages;
            this.hfCurrPage = hfCurrPage;
        }

        //
        // -200- Установочная панель и DropDown в зависимости от оличества объектов
        //
        public void SetPanel(int iMaxCount, int icObjPerPage)
        {
            //    - iMaxCount - Количество объектов для показа (для страниц Log-ов - все записи,
            //      для журанала окончательных решений - суммы по всем записям из SendLog и FltLog)
            //    - icObjPerPage - Количество объектов на страницу (для страниц Log-ов - 500 записей,
            //      для журанала окончательных решений - 20 записей по умолчанию, для RZN - 30 записей)
            //
            int iPages = 0;

            // This local shadows the iCurrPage property, so later changes to it reach the hidden
            // field only through explicit writes.
            int iCurrPage = int.Parse(hfCurrPage.Value);

            // Ceiling division: 1001 items at 500 per page give 2, and the remainder raises it to
            // 3. A zero page size throws.
            iPages = iMaxCount / icObjPerPage;
            if (iMaxCount > iPages * icObjPerPage)
                iPages++;
            if (iPages > 1)
            {
                // 
                // -210- Вывод панели с возможностью переключения по страницам
                //
                ddlCurrPageG.Items.Clear();
	            int i;
	            for (i = 1; i <= iPages; i++)
		            ddlCurrPageG.Items.Add(i.ToString());

                // A stored index beyond the last page is clamped to the last page and written
                // back; for example, index 5 with 3 pages becomes 2.
                if (iPages <= iCurrPage)
                {
                    iCurrPage = iPages - 1;
                    hfCurrPage.Value = iCurrPage.ToString();
                }

                // The dropdown lists 1..iPages, so its zero-based SelectedIndex equals the page
                // index.
                ddlCurrPageG.SelectedIndex = iCurrPage;

                // Hidden
                hfPages.Value = iPages.ToString();

                // Start/End
                iStartElem = iCurrPage * icObjPerPage;

                // The last page holds the remainder, and earlier pages hold a full page. With 1001
                // items at 500 per page, page 2 starts at 1000 with a count of 1.
                if (iCurrPage == iPages - 1)
                {
                    iCountPerPage = iMaxCount - iStartElem;
                }
                else
                {
                    iCountPerPage = icObjPerPage;
                }

                iEndElem = iStartElem + iCountPerPage;
                string sCap1 = Resources.tiportal.Form_PageText + ": ";

                lblCap1G.Text = sCap1;
                string sCap2 = " " + Resources.tiportal.Form_FromText + " " +
                            hfPages.Value + " " + Resources.tiportal.Form_PagesText;
                lblCap2G.Text = sCap2;

                divNavBarG.Visible = true;
            }
            else
            {
                // With one page or none, the bar is hidden, the whole set is the page, and the
                // hidden page count becomes 0 or 1.
                divNavBarG.Visible = false;
                iCountPerPage = iMaxCount;
                iEndElem = iMaxCount;
                hfPages.Value = iPages.ToString();
            }
        }

        //
		// -300- Изменение выбранного значения в DropDown для разных страниц
		public void ddlCurrPage_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
            int iCurrPage, iPages;
            // The dropdown index is taken as the new zero-based page.
            iCurrPage = ddlCurrPageG.SelectedIndex;
            iPages = int.Parse( hfPages.Value);

            // The first page disables Start and Prev, and the last page disables Next and End. Any
            // page in between enables all four buttons.
            if (iCurrPage == 0)
            {
                btnStartG.Enabled = false;
                btnPrevG.Enabled = false;
                btnNextG.Enabled = true;
                btnEndG.Enabled = true;
            }
            else
            {
                if (iCurrPage == iPages - 1)
                {
                    btnStartG.Enabled = true;
                    btnPrevG.Enabled = true;
                    btnNextG.Enabled = false;
                    btnEndG.Enabled = false;
                }
                else
                {
                    btnStartG.Enabled = true;
                    btnPrevG.Enabled = true;
                    btnNextG.Enabled = true;
                    btnEndG.Enabled = true;
                }
            }
			hfCurrPage.Value = String.Format("{0}", iCurrPage);
		}

        //
		// -500- Нажатие кнопки "-"
		public void btnPrev_Click(System.Object sender, System.EventArgs e)
		{
            int iCurrPage, iPages;

            iCurrPage = int.Parse(hfCurrPage.Value);
            iPages = int.Parse(hfPages.Value);
            // There is no bound check on the decrement. On reaching index 0, Start and Prev are
            // disabled below.
            iCurrPage--;
            hfCurrPage.Value = iCurrPage.ToString();

            if (iCurrPage == 0)
            {
                btnStartG.Enabled = false;
                btnPrevG.Enabled = false;
            }
            // Any page before the last re-enables Next and End.
            if (iCurrPage < iPages - 1)
            {
                btnNextG.Enabled = true;
                btnEndG.Enabled = true;
            }
		}

        //
        // -510- Нажатие кнопки "+"
        public void btnNext_Click(System.Object sender, System.EventArgs e)
        {
            int iCurrPage, iPages;

            iCurrPage = int.Parse(hfCurrPage.Value);
            iPages = int.Parse(hfPages.Value);
            // There is no upper bound check. Reaching the last index disables Next and End below.
            iCurrPage = iCurrPage + 1;
            hfCurrPage.Value = iCurrPage.ToString();

            if (iCurrPage > 0)
            {
                btnStartG.Enabled = true;
                btnPrevG.Enabled = true;
            }

            if (iCurrPage == iPages - 1)
            {
                btnEndG.Enabled = false;
                btnNextG.Enabled = false;
            }
        }

        /// <summary>
        /// Resets to page 0 through the property and sets the first-page button states. The
        /// dropdown selection and the item range are left unchanged.
        /// </summary>
        public void InitNavBarG()
        {
            // Сброс всех установок на "="
            iCurrPage = 0;
            btnStartG.Enabled = false;
            btnPrevG.Enabled = false;
            btnNextG.Enabled = true;
            btnEndG.Enabled = true;
        }

		public void btnStart_Click(System.Object sender, System.EventArgs e)
		{
            // Сброс всех установок на "="
            InitNavBarG();
		}

		/// <summary>
		/// Jumps to the last index, which is the page count minus one, and sets the last-page
		/// button states.
		/// </summary>
		public void btnEnd_Click(System.Object sender, System.EventArgs e)
		{
            int iPages;

            iPages = int.Parse(hfPages.Value);
            iCurrPage = iPages - 1;
            hfCurrPage.Value = iCurrPage.ToString();

            btnEndG.Enabled = false;
            btnNextG.Enabled = false;
            btnPrevG.Enabled = true;
            btnStartG.Enabled = true;
		}
	}
}
