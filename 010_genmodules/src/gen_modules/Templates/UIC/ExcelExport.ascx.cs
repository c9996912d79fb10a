using System;
using System.Web.UI.WebControls;

namespace GalleTia.Portal.UI.Controls
{
    public partial class ExcelExport : System.Web.UI.UserControl
    {
        #region Закрытые поля
        /// <summary>
        /// Ссылка на страницу, с которой была вызвана текущая страница
        /// </summary>
        private BasePages.BasePage _requestingPage;

        /// <summary>
        /// Данные (в формате XML)
        /// </summary>
        private string _data;

        /// <summary>
        /// Запись заголовка, соответствующая текущему контролу
        /// </summary>
        private string _reportCaption;
        /// <summary>
        /// Идентификатор формы статистики, выведенной на печать
        /// </summary>
        private FormName _formName;

        /// <summary>
        /// Признак того, что данные по запросу получены
        /// </summary>
        private bool _isDataAvailable;
        #endregion

        #region Закрытые свойства
        /// <summary>
        /// Видимость кнопки "Экспорт всего"
        /// </summary>
        private bool _btExportAllVisible = true;

        /// <summary>
        /// Видимость кнопки "Экспорт текущего"
        /// </summary>
        private bool _btExportCurrentVisible = true;

        /// <summary>
        /// Видимость кнопки "Экспорт всего"
        /// </summary>
        public bool BtExportAllVisible
        {
            set { _btExportAllVisible = value; }
        }

        /// <summary>
        /// Видимость кнопки "Экспорт текущего"
        /// </summary>
        public bool BtExportCurrentVisible
        {
            set { _btExportCurrentVisible = value; }
        }

       #endregion

        #region Открытые свойства
        /// <summary>
        /// Ссылка на страницу, с которой была вызвана текущая страница
        /// </summary>
        public BasePages.BasePage RequestingPage
        {
            set { _requestingPage = value; }
        }

        /// <summary>
        /// Данные (в формате XML)
        /// </summary>
        public string Data
        {
            set { _data = value; }
        }

        /// <summary>
        /// Запись заголовка, соответствующая текущему контролу
        /// </summary>
        public string ReportCaption
        {
            set { _reportCaption = value; }
        }

        /// <summary>
        /// Идентификатор формы статистики, выведенной на печать
        /// </summary>
        public FormName FormName
        {
            set { _formName = value; }
        }

        /// <summary>
        /// Признак того, что данные по запросу получены
        /// </summary>
       public bool IsDataAvailable
        {
            // Defaults to false, so export stays off until the page sets it.
            set { _isDataAvailable = value; }
        }

        #endregion

        #region Обработчики событий страницы
        /// <summary>
        /// Обработчик события Page_Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Visibility set before this control's Load, including from the page's Page_Load,
            // takes effect here.
            btExportAll.Visible = _btExportAllVisible;
            btExportCurrent.Visible = _btExportCurrentVisible;
        }
        #endregion

        #region Открытые события и обработчики событий
        /// <summary>
        /// Событие нажатия на кнопку "Экспорт всего"
        /// </summary>
        public event EventHandler ButtonExportAllClick;

        /// <summary>
        /// Обработчик события нажатия на кнопку "Экспорт всего"
        /// </summary>
        protected void btExportAll_Click(object sender, EventArgs e)
        {

            // With no subscriber attached, the button has no effect.
            if (ButtonExportAllClick != null)
            {
                ButtonExportAllClick(this, e);

                // IsDataAvailable is read after the subscriber runs, so the subscriber must set it
                // together with Data before returning. When it is false, the click exports
                // nothing.
                if (_isDataAvailable)
                {
                    // Both buttons export the same Data; what "all" or "current" means depends
                    // only on what each subscriber puts there.
                    ExportToExcel();
                }
            }
        }

        /// <summary>
        /// Событие нажатия на кнопку "Экспорт текущего"
        /// </summary>
        public event EventHandler ButtonExportCurrentClick;

        /// <summary>
        /// Обработчик события нажатия на кнопку "Экспорт текущего"
        /// </summary>
        protected void btExportCurrent_Click(object sender, EventArgs e)
        {
            if (ButtonExportCurrentClick != null)
            {
                ButtonExportCurrentClick(this, e);

                if (_isDataAvailable)
                {
                    ExportToExcel();
                }
            }
        }
        #endregion

        #region Методы Экспорта
        /// <summary>
        /// Метод, формирующий экспортируемый документ Excel и передающий его клиенту
        /// </summary>
        private void ExportToExcel()
        {
            // RequestingPage, Data, FormName and ReportCaption are passed unchanged and none is
            // checked here.
            ExcelBuilder.CreateExcel(_requestingPage, _data, _formName, _reportCaption);
        }
        #endregion
    }
}
