/*
 * Produces the style and XSLT template fragments that turn Data elements into an Excel XML
 * Spreadsheet worksheet, overriding two methods of BaseRules. The constructor's flag chooses
 * between the full 23-column admin layout and an 8-column user layout. GetTemplates uses that flag
 * both for the header labels from TIPortal.ProxyUI and for the attribute names each row reads.
 * GetStyles defines the s21 and s38 styles that the generated Column and header Cell elements
 * refer to.
 */
#region

using System;

#endregion

namespace GalleTia.Portal.Export.MSOffice.Xslt.Excel
{
    public class Proxy : BaseRules
    {
        #region Private data

        /// <summary>
        /// True selects the user layout, meaning the user header labels and the 8 user columns.
        /// </summary>
        private bool _userRep;

        #endregion

        #region Constructor

        public Proxy(bool userRep)
        {
            _userRep = userRep;
        }

        #endregion

        protected override string GetStyles()
        {
            // s21 centres cells and is applied to every column; s38 adds thick borders and bold
            // italic and is used for header cells. Both IDs must stay in step with GetTemplates.
            var sbStyles = @"
        <Style ss:ID=""s21"">
          <Alignment ss:Horizontal=""Center"" ss:Vertical=""Bottom""/>
        </Style>
        <Style ss:ID=""s38"">
          <Alignment ss:Horizontal=""Center"" ss:Vertical=""Bottom""/>
          <Borders>
            <Border ss:Position=""Bottom"" ss:LineStyle=""Continuous"" ss:Weight=""2""/>
            <Border ss:Position=""Left"" ss:LineStyle=""Continuous"" ss:Weight=""2""/>
            <Border ss:Position=""Right"" ss:LineStyle=""Continuous"" ss:Weight=""2""/>
            <Border ss:Position=""Top"" ss:LineStyle=""Continuous"" ss:Weight=""2""/>
          </Borders>
          <Font x:CharSet=""204"" x:Family=""Swiss"" ss:Bold=""1"" ss:Italic=""1""/>
        </Style>";

            return sbStyles;
        }

        protected override string GetTemplates()
        {
            //Columns
            string[] arrHeader = _userRep ? TIPortal.ProxyUI.headerUserLabels : TIPortal.ProxyUI.headerAdminLabels;
            string[] arrColumnAdmProps = new string[] {
                "Time",
                "UserName",
                "Method",
                "RespStatus",
                "Rx",
                "Tx",
                "CacheRead",
                "URI",
                "HostIP",
                "CacheStatus",
                "CacheRule",
                "ContType",
                "RespContType",
                "RespCharSet",
                "RespContentEncoding",
                "UserAgent",
                "Redirect",
                "Filter",
                "Reffered",
                "SpeedLimitRx",
                "SpeedLimitTx",
                "Route",
                "Forward"
            };

            // User columns take indices 0 and 2 to 8 of the admin list: Time, Method, RespStatus,
            // Rx, Tx, CacheRead, URI and HostIP, leaving out UserName.
            string[] arrColumnUsrProps = new string[] {
                arrColumnAdmProps[0],
                arrColumnAdmProps[2],
                arrColumnAdmProps[3],
                arrColumnAdmProps[4],
                arrColumnAdmProps[5],
                arrColumnAdmProps[6],
                arrColumnAdmProps[7],
                arrColumnAdmProps[8]
            };

            string[] arrColumn = _userRep ? arrColumnUsrProps : arrColumnAdmProps;

            //Templates
            /* ATTENTION: Look heredoc carefully */
            string sbTemplates = @"
          <Worksheet ss:Name=""" + Resources.tiportal.PageText + @""">
            <Table ss:ExpandedColumnCount=""" + arrColumn.Length + @""" " + @" x:FullColumns=""1"" x:FullRows=""1"">";

            // Emits one Column per data column, matching ExpandedColumnCount above; for example,
            // the user layout gets 8 of each.
            for (int i = 0; i < arrColumn.Length; i++)
            {
                sbTemplates += @"
              <Column ss:StyleID=""s21"" ss:Width=""81""/>
              ";
            }

            sbTemplates += AddCaption() + @"
              <Row ss:Height=""13.5"">";

            // The header row has one cell per label, while each data row has one per entry of
            // arrColumn, so the label array must list the same columns in the same order.
            foreach (string sColumn in arrHeader)
            {
                sbTemplates += @"
                  <Cell ss:StyleID=""s38"">
                    <Data ss:Type=""String"">" + sColumn + @"</Data>
                  </Cell>";
            }

            // Closes the Table, the Worksheet, the Workbook and an xsl:template that this method
            // does not open, so its output only fits after those opening tags. The apply-templates
            // inside the Table is what emits the data rows.
            sbTemplates += @"
              </Row>
              <xsl:apply-templates/>
              <!--<Row ss:StyleID=""s23"">
              </Row>-->
            </Table>
          </Worksheet>
        </Workbook>
      </xsl:template>

      <xsl:template match=""Data"">
        <Row>";

            // Inside the Data template each cell copies the attribute of the same name, for
            // example @Time, as a string cell; a missing attribute gives an empty cell.
            foreach (string sColumn in arrColumn)
            {
                sbTemplates += @"<Cell>
            <Data ss:Type=""String"">
              <xsl:value-of select=""@" + sColumn + @""" />
            </Data>
          </Cell>";
            }

            sbTemplates += @"</Row>
      </xsl:template>";

            return sbTemplates;
        }
    }
}
