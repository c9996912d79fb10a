/*
 * Builds the billing events report. GetData asks the Billing data provider for the requested
 * period and copies its messages and availability flag onto the object. When data is available, it
 * also copies the item count and converts the first table into a list of Data records. Each record
 * is decoded from its row, and AssignAllEvents expands the row's event bitmask into colored
 * labels: first the event GetEventType ranks highest, then every other set bit from 1 to 1024.
 * GetLabelledEvent reads the event from record.ChangeFlag, so AssignAllEvents temporarily
 * overwrites that field to label one bit at a time.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Data;

using GalleTia.Portal.Infrastructure;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL;
using GalleTia.Portal.DAL.DataProviders;
using System.Xml.Serialization;

namespace GalleTia.Portal.BLL.Billing
{
    public class BusinessObject : BaseBusinessObject
    {
        private BillingParams _params;

        /// <summary>
        /// The base constructor runs first. It may copy state from an earlier instance of this type
        /// stored in the current request's HttpContext.Items, and it registers this instance there.
        /// </summary>
        public BusinessObject(BillingParams p)
        {
            this._params = p;
        }

        public override IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            //прпееменная для хранения ответа дата провайдера
            OutputParams outp;
            ListData list = null;

            string title = Resources.tiportal.MasterMenu_AdminEvents;

            // The provider is built from the same start and end dates that are later used for the
            // caption.
            DAL.DataProviders.Billing dbAdapter = new DAL.DataProviders.Billing(_params.StartDate, _params.EndDate);
            // The returned OutputParams carries the messages, the availability flag, the total
            // count and the DataSet.
            outp = dbAdapter.GetData(_params);

            // инициализация параметров полученных от сервера
            this.Messages = outp.Messages;
            this.IsDataAvailable = outp.IsDataAvailable;
            // When no data is available, itemCounts and Caption are left as they were and null is
            // returned instead of a list.
            if (outp.IsDataAvailable)
            {
                // инициализация полей класса
                this.itemCounts = outp.ItemsCount;

                //преобразуем данные в список
                list = this.DataSetToGenericList(outp.Dataset);

                FillReportCaption(dbAdapter, title, this._params.StartDate, this._params.EndDate, null);
            }
            //возвращаем список оперативнные данные
            return list;
        }

        /// <summary>
        /// Функция преобразования строк таблицы в лист данных по стоимости
        /// </summary>
        /// <param name="ds">Датасет с ответом об стоимости</param>
        /// <returns>Дженерик лист с данными по стоимости</returns>
        private ListData DataSetToGenericList(DataSet ds)
        {
            ListData list = new ListData();

            // A null DataSet or one with no tables produces an empty list rather than null.
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                string tariffGuid = null;
                string currency = null;

                foreach (DataRow nr in dt.Rows)
                {
                    Data d = new Data();

                    // Columns are read by position, using SortFields values as indexes. A start or
                    // end date that DateTime.Parse cannot read throws out of the whole conversion.
                    DateTime time1 = DateTime.Parse(nr[(int)SortFields.StartDate].ToString());
                    DateTime time2 = DateTime.Parse(nr[(int)SortFields.EndDate].ToString());

                    d.Active = nr[(int)SortFields.Active].ToString();                        //Действия(флажки)
                    d.Time = TIPortal.CommonUtil.GetLocalDateTimeString(nr[(int)SortFields.Time].ToString());   //Время

                    d.Guid = nr[(int)SortFields.UserGuid].ToString();
                    // The currency is looked up with the row's UserGuid and reused while
                    // consecutive rows carry the same guid. Rows grouped by user therefore cost
                    // one lookup per group, while alternating users cost one lookup per row.
                    if (tariffGuid != d.Guid)
                    {
                        // Only the first element of the returned array is used, because only one
                        // attribute is requested.
                        currency = TIPortal.ClientUI.GetDBTariffAttr(d.Guid, new string[] { "Currency" })[0];
                        tariffGuid = d.Guid;
                    }
                    d.DisplayName = nr[(int)SortFields.UserName].ToString();
                    d.ChangeFlag = nr[(int)SortFields.Flags].ToString();  //Событие
                    d.BillState = nr[(int)SortFields.State].ToString();   //Состояние учётной записи
                    d.BlockReason = nr[(int)SortFields.BlockReason].ToString();           //Причина блокировки
                    d.Date1 = String.Empty;
                    // Dates in the year 1899 or earlier are treated as unset and leave Date1 or
                    // Date2 empty. Otherwise they are shown as local short dates.
                    if (time1.Year > 1899)
                    {
                        d.Date1 = time1.ToLocalTime().ToShortDateString();
                    }
                    d.Date2 = String.Empty;
                    if (time2.Year > 1899)
                    {
                        d.Date2 = time2.ToLocalTime().ToShortDateString();             //Период действия
                    }
                    d.Currency = currency; // Обишная валюта
                    d.AddCash = nr[(int)SortFields.AddCash].ToString();               //Сумма поступления
                    d.Balance = nr[(int)SortFields.Balance].ToString();               //Общий баланс
                    d.Cash = nr[(int)SortFields.Cash].ToString();                     //Баланс на деньгах
                    d.MoneyTraffic = nr[(int)SortFields.AdvTraf].ToString();            //Баланс по трафику
                    d.MoneyTime = nr[(int)SortFields.AdvTime].ToString();               //Баланс по времени
                    d.AdminName = nr[(int)SortFields.Author].ToString();                //Кем внесено
                    d.AdminNote = nr[(int)SortFields.AuthorDesc].ToString();            //Коментарий админа
                    // Runs last because the labels read ChangeFlag, BillState, BlockReason,
                    // AddCash, Currency, Date1 and Date2, which are all filled above.
                    AssignAllEvents(d);

                    list.Add(d);
                }

            }

            return list;
        }

        /// <summary>
        /// Returns a single label for the event GetEventType picks from record.ChangeFlag. Events
        /// with no case here leave the label as its constructor made it. Those include NETFORCE and
        /// PROCESSUSLOSS, which GetEventType can return.
        /// </summary>
        protected ColorizedLabel GetLabelledEvent(Data record)
        {
            ColorizedLabel item = new ColorizedLabel();
            int BillState;
            double cash;

            // int.Parse throws if ChangeFlag is not a number. AssignAllEvents has already parsed
            // the same value by then.
            int eventt = GetEventType(int.Parse(record.ChangeFlag));
            switch (eventt)
            {
                case APIEventType.LOG_EVENT_LOGIN: //вход
                    item.Color = Color.Red;
                    item.Text = Resources.tiportal.Rep_EventTypeInfo1;
                    break;
                case APIEventType.LOG_EVENT_LOGOUT: //выход
                    item.Color = Color.Green;
                    item.Text = Resources.tiportal.Rep_EventTypeInfo2;
                    break;
                case APIEventType.LOG_EVENT_BILLSTATE: //изменение состояния учетной записи
                    try
                    {
                        // A bill state that cannot be parsed makes the whole method return null. A
                        // number with no case returns the label unchanged.
                        BillState = int.Parse(record.BillState);
                        switch (BillState)
                        {
                            case (int)BillingState.Default:
                                item.Color = Color.Red;
                                item.Text = Resources.tiportal.Rep_BillStateInfo0;
                                break;
                            case (int)BillingState.Inactice:
                                item.Color = Color.Red;
                                item.Text = Resources.tiportal.Rep_BillStateInfo1;
                                break;
                            case (int)BillingState.Active:
                                item.Color = Color.Green;
                                item.Text = Resources.tiportal.Rep_BillStateInfo2;
                                break;
                        }
                    }
                    catch
                    {
                        return null;
                    }
                    break;
                case APIEventType.LOG_EVENT_ADMINLOGIN: //Вход администратора
                    item.Color = Color.Navy;
                    item.Text = Resources.tiportal.Rep_EventTypeInfo4;
                    break;
                case APIEventType.LOG_EVENT_BLOCKREASON: //изменение причины безусловной блокировки учетной записи
                    // Unlike the bill state, this parse is not wrapped in try, so a non-numeric
                    // BlockReason throws out of the method.
                    switch (int.Parse(record.BlockReason))
                    {
                        case (int)TIBlockReason.Default:
                            item.Color = Color.Green;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo0;
                            break;
                        case (int)TIBlockReason.Admin:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo1;
                            break;
                        case (int)TIBlockReason.AntiSpam:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo2;
                            break;
                        case (int)TIBlockReason.Negative:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo3;
                            break;
                        case (int)TIBlockReason.Client:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo4;
                            break;
                        case (int)TIBlockReason.MailError:
                            item.Color = Color.Gray;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo5;
                            break;
                        case (int)TIBlockReason.Expired:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo6;
                            break;
                        case (int)TIBlockReason.ExpiredTariff:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo7;
                            break;
                        case (int)TIBlockReason.FreeLimit:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo8;
                            break;
                        case (int)TIBlockReason.Inactive:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo9;
                            break;
                        case (int)TIBlockReason.NotFound:
                            item.Color = Color.Red;
                            item.Text = Resources.tiportal.UserDefault_BlockReasonInfo10;
                            break;
                    }
                    break;
                case APIEventType.LOG_EVENT_MONEYADD: // Добавление денег
                    cash = 0;
                    // On a parse failure, cash stays 0, which falls to the red branch. For
                    // example, "150" gives green and "-20" gives red.
                    double.TryParse(record.AddCash, out cash);

                    if (cash > 0)
                    {
                        item.Color = Color.Green;
                    }
                    else
                    {
                        item.Color = Color.Red;
                    }
                    item.Text = Resources.tiportal.Rep_EventTypeInfo6;
                    // The amount is formatted with the CurFormatString resource, and the record's
                    // currency follows it.
                    item.Text = item.Text + ": " + cash.ToString(Resources.tiportal.CurFormatString) + " " + record.Currency;

                    break;
                case APIEventType.LOG_EVENT_INACTIVE_NET: // Обнаружение неактивности ЛВС
                    item.Color = Color.Red;
                    item.Text = Resources.tiportal.Rep_EventTypeInfo7;
                    break;
                case APIEventType.LOG_EVENT_CREDIT: // Установлен кредит
                    item.Color = Color.Navy;
                    item.Text = Resources.tiportal.Rep_EventTypeInfo8;

                    try
                    {
                        // Date1 and Date2 are already local short-date strings or empty. An empty
                        // string fails to parse, and the empty catch then adds nothing.
                        DateTime tTime1 = DateTime.Parse(record.Date1);
                        if (tTime1.Year > 1899)
                        {
                            item.Text += "<font size='-2'><br/>От - " + tTime1.ToLocalTime().ToShortDateString() + "</font>";
                        }
                    }
                    catch
                    { }

                    try
                    {
                        DateTime tTime2 = DateTime.Parse(record.Date2);
                        if (tTime2.Year > 1899)
                        {
                            item.Text += "<font size='-2'> До - " + tTime2.ToLocalTime().ToShortDateString() + "</font>";
                        }
                    }
                    catch
                    { }

                    break;

                case APIEventType.LOG_EVENT_AUTH_DYN: // Динамические привилегии
                    item.Color = Color.Black;
                    item.Text = Resources.tiportal.Rep_EventTypeInfo11;
                    break;

                case APIEventType.LOG_EVENT_LIMITED_CREDIT: // Включен режим ограниченного кредита
                    item.Color = Color.Black;
                    item.Text = Resources.tiportal.Rep_EventTypeInfo10;
                    break;
            }
            return item;
        }

        /// <summary>
        /// Fills record.ListEvents. The label for the highest-ranked event goes first and is added
        /// without a null check. A later label is added only when it is not null.
        /// </summary>
        protected void AssignAllEvents(Data record)
        {
            int maski = 0;     //битовая маска
            int flags = int.Parse(record.ChangeFlag);
            int firstMask = GetEventType(flags);

            //первое событие добавляется в любом случае
            ColorizedLabel res = GetLabelledEvent(record);

            record.ListEvents = new System.Collections.Generic.List<ColorizedLabel>();
            record.ListEvents.Add(res);

            //цикл по всем событиям с побитовым сравнением
            for (int i = 0; i <= 10; i++)
            {
                // Walks the single-bit masks 1, 2, 4 and so on up to 1024. Bits above 1024 are
                // never labeled separately.
                maski = (int)(Math.Pow(2.0, i));
                // Skips the bit already shown as the first event, so it is not listed twice.
                if (maski != firstMask && (flags & maski) == maski)
                {
                    //дописываем результирующее событие
                    string savedFlag = record.ChangeFlag;
                    // GetLabelledEvent reads the event from ChangeFlag, so the field is set to
                    // just this bit and restored right after. The record therefore keeps its
                    // original flags.
                    record.ChangeFlag = maski.ToString();
                    res = GetLabelledEvent(record);
                    record.ChangeFlag = savedFlag;
                    if (res != null)
                    {
                        record.ListEvents.Add(res);
                    }
                }
            }
        }

        /// <summary>
        /// Picks one event from a bitmask by fixed priority, testing LIMITED_CREDIT first and
        /// BLOCKREASON last. For example, a mask holding both the LOGIN and MONEYADD flags yields
        /// LOGIN. A mask with none of these flags, including 0, is returned unchanged.
        /// </summary>
        public static int GetEventType(int _event)
        {
            int eventt = _event;
            // Есть сигнал, что следует разделить события для последующего отображения в UI:

            if ((_event & APIEventType.LOG_EVENT_LIMITED_CREDIT) == APIEventType.LOG_EVENT_LIMITED_CREDIT)
            {
                eventt = APIEventType.LOG_EVENT_LIMITED_CREDIT;
            }
            else if ((_event & APIEventType.LOG_EVENT_AUTH_DYN) == APIEventType.LOG_EVENT_AUTH_DYN)
            {
                eventt = APIEventType.LOG_EVENT_AUTH_DYN;
            }
            else if ((_event & APIEventType.LOG_EVENT_NETFORCE) == APIEventType.LOG_EVENT_NETFORCE)
            {
                eventt = APIEventType.LOG_EVENT_NETFORCE;
            }
            else if ((_event & APIEventType.LOG_EVENT_CREDIT) == APIEventType.LOG_EVENT_CREDIT)
            {
                eventt = APIEventType.LOG_EVENT_CREDIT;
            }
            else if ((_event & APIEventType.LOG_EVENT_PROCESSUSLOSS) == APIEventType.LOG_EVENT_PROCESSUSLOSS)
            {
                eventt = APIEventType.LOG_EVENT_PROCESSUSLOSS;
            }
            else if ((_event & APIEventType.LOG_EVENT_LOGIN) == APIEventType.LOG_EVENT_LOGIN)
            {
                eventt = APIEventType.LOG_EVENT_LOGIN;
            }
            else if ((_event & APIEventType.LOG_EVENT_LOGOUT) == APIEventType.LOG_EVENT_LOGOUT)
            {
                eventt = APIEventType.LOG_EVENT_LOGOUT;
            }
            else if ((_event & APIEventType.LOG_EVENT_MONEYADD) == APIEventType.LOG_EVENT_MONEYADD)
            {
                eventt = APIEventType.LOG_EVENT_MONEYADD;
            }
            else if ((_event & APIEventType.LOG_EVENT_BILLSTATE) == APIEventType.LOG_EVENT_BILLSTATE)
            {
                eventt = APIEventType.LOG_EVENT_BILLSTATE;
            }
            else if ((_event & APIEventType.LOG_EVENT_ADMINLOGIN) == APIEventType.LOG_EVENT_ADMINLOGIN)
            {
                eventt = APIEventType.LOG_EVENT_ADMINLOGIN;
            }
            else if ((_event & APIEventType.LOG_EVENT_BLOCKREASON) == APIEventType.LOG_EVENT_BLOCKREASON)
            {
                eventt = APIEventType.LOG_EVENT_BLOCKREASON;
            }
            return eventt;
        }
    }
}
