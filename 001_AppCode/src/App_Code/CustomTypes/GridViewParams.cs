using System;
using System.Web;
using System.Web.UI.WebControls;

namespace GalleTia.Portal.Common.Parameters
{
    /// <summary>
    /// Параметры отображения результирующего набора
    /// </summary>
    [Serializable]
    public struct GridViewParams
    {
        /// <summary>
        /// Начальный индекс для отображения запрошенной страницы
        /// </summary>
        public int StartRowIndex;
        /// <summary>
        /// Количество записей (строк) на странице
        /// </summary>
        public int MaximumRows;
        /// <summary>
        /// Параметры сортировки (все поля)
        /// </summary>
        public string SortExpression;

        /// <summary>
        /// Конструктор для случая управляемого пользователем просмотра страниц
        /// </summary>
        /// <param name="gv">GridView объект страницы</param>
        public GridViewParams(GridView gv)
        {
            SortExpression = gv.SortExpression;
            if (gv.SortDirection == SortDirection.Descending)
            {
                SortExpression += " DESC";
            }

            if (gv.AllowPaging)
            {
                // Zero-based page index times page size: page 2 with 20 rows per page starts at
                // row 40.
                StartRowIndex = gv.PageIndex*gv.PageSize;
                MaximumRows = gv.PageSize;
            }
            else
            {
                // Both values are zero when paging is off, the same pair GetData passes to DoQuery
                // for a full read.
                StartRowIndex = 0;
                MaximumRows = 0;
            }
        }
    }
}
