using System;
using GalleTia.Poartal.UI.Controls;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TIPortal;
using System.Web.Security;

namespace GalleTia.Poartal.UI.Controls
{
    public partial class Print : System.Web.UI.UserControl
    {
        #region Закрытые свойства
        /// <summary>
        /// Видимость кнопки "Печать текущего"
        /// </summary>
        private bool _btPrintCurrentVisible = true;

        /// <summary>
        /// Видимость кнопки "Печать всего"
        /// </summary>
        private bool _btPrintAllVisible = true;

        /// <summary>
        /// Selects the print page that TransferToPrintPage redirects to, so it must be set before
        /// either button is clicked.
        /// </summary>
        private FormName _formName;

        /// <summary>
        /// Видимость кнопки "Печать текущего"
        /// </summary>
        public bool BtPrintCurrentVisible
        {
            set { _btPrintCurrentVisible = value; }
        }

        /// <summary>
        /// Видимость кнопки "Печать всего"
        /// </summary>
        public bool BtPrintAllVisible
        {
            set { _btPrintAllVisible = value; }
        }

        public FormName FormName
        {
            get
            {
                return _formName;
            }
            set
            {
                _formName = value;
            }
        }

        #endregion

        #region Обработчики событий страницы
        /// <summary>
        /// Обработчик события Page_Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A user control's Load runs after the page's Load, so visibility set from the page's
            // Page_Load still takes effect here.
            btPrintAll.Visible = _btPrintAllVisible;
            btPrintCurrent.Visible = _btPrintCurrentVisible;
        }
        #endregion

        #region Открытые события и обработчики событий
        /// <summary>
        /// Событие нажатия на кнопку "Печать всего"
        /// </summary>
        public event EventHandler ButtonPrintAllClick;

        /// <summary>
        /// Обработчик события нажатия на кнопку "Печать всего"
        /// </summary>
        protected void btPrintAll_Click(object sender, EventArgs e)
        {
            // Without a subscriber the click does nothing, not even the redirect.
            if (ButtonPrintAllClick != null)
            {
                ButtonPrintAllClick(sender, e);
                // The redirect starts a new request, so the subscriber must persist anything the
                // print page needs before this call.
                TransferToPrintPage();
            }
        }

        /// <summary>
        /// Событие нажатия на кнопку "Печать текущего"
        /// </summary>
        public event EventHandler ButtonPrintCurrentClick;

        /// <summary>
        /// Обработчик события нажатия на кнопку "Печать текущего"
        /// </summary>
        protected void btPrintCurrent_Click(object sender, EventArgs e)
        {
            if (ButtonPrintCurrentClick != null)
            {
                ButtonPrintCurrentClick(sender, e);
                TransferToPrintPage();
            }
        }
        #endregion

        #region Методы
        /// <summary>
        /// Метод осуществляет перенаправление на страницу печать
        /// </summary>
        private void TransferToPrintPage()
        {
            Response.Redirect(PrintFormsList.GetPrintFormName(_formName));
        }
        #endregion
    }
}
