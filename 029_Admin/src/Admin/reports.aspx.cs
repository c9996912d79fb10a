using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Xml.Xsl;

using ZedGraph.Web;

using TrafInspDB;
using TrafInsp;
using TIPortal;

using BasePages;


public partial class Admin_reports : BasePage
{


	#region Page Events

	/// <summary>
	/// The master page has to be set in PreInit, because later in the page lifecycle the master can
	/// no longer be changed.
	/// </summary>
	protected void Page_PreInit(Object sender, EventArgs e)
	{
		// установка мастер-страницы
		PageUI.SetMasterPage(this);
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// установка заголовка страницы
		Master.Page.Title =
			PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminReports);

		// Users who are not admins see only the no-information message, and the report table keeps
		// its markup rows unfilled.
		if (TI.IsAdmin())
		{
			if (!IsPostBack)
			{
				IPermissions perm = TIIdentity.Current.Permissions();
				APIPermLevel pl = perm.PermLevel();

				// число максимальных видимых строк для каждого из отчетов
				int nMaxRows = 10;

				// Отчет - "Статистика по Трафдеф...."

				hlTraf.Text = Resources.tiportal.MasterMenu_AdminTrafDef;
				lblTraf.Text = Resources.tiportal.Rep_AboutTrafDefRepText;

				// Отчет - "Статистика сетевого трафика за 24 часа"

				hlNetStat.Text =
					Resources.tiportal.MasterMenu_AdminNetStat;
				lblNetStat.Text =
					Resources.tiportal.Rep_AboutNetStatRepText;

				// Отчет - "Текущая статистика"

				hlCurrStat.Text =
					Resources.tiportal.MasterMenu_AdminCurrStat;
				lblCurrStat.Text =
					Resources.tiportal.Rep_AboutCurrStatRepText;

				// Отчет - "Выгрузить статистику принятого трафика"

				hlBill.Text =
					Resources.tiportal.MasterMenu_AdminBilling;
				lblBill.Text =
					Resources.tiportal.Rep_AboutBillRepText;

				// Отчет - "Статистика по прокси-нодам"

				hlProxy.Text =
					Resources.tiportal.MasterMenu_AdminProxy;
				lblProxy.Text =
					Resources.tiportal.Rep_AboutProxyRepText;

				// Отчет - "Работа пользователей"

				if ((TI.IsGoldEnabled) ||
					(!TI.IsGoldEnabled && !MainProfile.HideGoldRep))
				{
					// This report is shown when Gold is enabled, or when Gold is off but the
					// profile does not hide the report.
					hlActivity.Text =
						Resources.tiportal.MasterMenu_AdminActivity;
					lblActivity.Text =
						Resources.tiportal.Rep_AboutActivityRepText;

					nMaxRows += 2;
				}
				else // удаление строки из таблицы
				{
					tblRep.Rows.RemoveAt(nMaxRows);
					tblRep.Rows.RemoveAt(nMaxRows);
				}

				// Отчет - "E-mail-рассылка"

				if (TI.IsSMTPEnabled && pl == APIPermLevel.plAdmin)
				{
					hlLetters.Text =
						Resources.tiportal.MasterMenu_AdminSmtpLetters;
					lblLetters.Text =
						Resources.tiportal.Rep_AboutLettersText;

					nMaxRows += 2;
				}
				else // удаление строки из таблицы
				{
					tblRep.Rows.RemoveAt(nMaxRows);
					tblRep.Rows.RemoveAt(nMaxRows);
				}

				// Отчет - "Статистика работы Антиспама"

				if (TI.IsASEnabled && pl == APIPermLevel.plAdmin)
				{
					hlAntispam.Text = Resources.tiportal.MasterMenu_AdminAntispam;
					lblAntispam.Text = Resources.tiportal.Rep_AboutAntispamText;

					nMaxRows += 2;
				}
				else // удаление строки из таблицы
				{
					tblRep.Rows.RemoveAt(nMaxRows);
					tblRep.Rows.RemoveAt(nMaxRows);
				}

				// Отчет - "Статистика работы Антивируса"

				if (TI.IsAVEnabled && pl == APIPermLevel.plAdmin)
				{
					// This is the last optional report, so nothing after it needs the row index
					// advanced.
					hlAntiVirus.Text =
						Resources.tiportal.MasterMenu_AdminAntiVirus;
					lblAntiVirus.Text =
						Resources.tiportal.Rep_AboutAntiVirus;
				}
				else // удаление строки из таблицы
				{
					tblRep.Rows.RemoveAt(nMaxRows);
					tblRep.Rows.RemoveAt(nMaxRows);
				}
			}
		}
		else
			PageUI.PutNoInfo(lblNoInfo);
	}

	#endregion
}
