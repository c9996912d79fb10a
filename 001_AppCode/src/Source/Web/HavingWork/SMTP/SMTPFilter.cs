/*
 * Loads SMTP trace records for the date range held in the filter parameters and returns them as a
 * list of SMTPFilterMessage objects. The public GetData calls the private GetData, which builds
 * the data-provider object and fetches a DataSet. It also copies Messages and IsDataAvailable onto
 * this object and fills the report caption. DataSetToGenericList then turns each row of the first
 * table into a message of strings. For web form requests, FormatDataForWebForm rewrites time,
 * address, state and reason codes into display text, using reason captions read from the service's
 * configuration XML.
 */
using System;
using System.Collections.Generic;
using GalleTia.Portal.DAL.DataProviders;
using GalleTia.Portal.Common.Parameters;
using System.Collections;
using GalleTia.Portal.Common;
using GalleTia.Portal.DAL.Converters;
using TrafInsp;
using System.Data;
using System.IO;
using System.Xml;

namespace GalleTia.Portal.BLL.SMTP
{
    public class SMTPFilter : BaseBusinessObject
    {
        GalleTia.Portal.Common.Parameters.SMTPTraceFilterParams _filterParams;
        GalleTia.Portal.Common.DataRequester _dataRequester;

        List<SMTPFilterMessage> _smtpMessages;
        public List<SMTPFilterMessage> SMTPMessages
        {
            get
            {
                return _smtpMessages;
            }

            set
            {
                _smtpMessages = value;
            }
        }

        public SMTPFilter(SMTPTraceFilterParams filterParams, DataRequester dataRequester)
        {
            _filterParams = filterParams;
            _dataRequester = dataRequester;
        }

        /// <summary>
        /// Выбрать данные из источника
        /// </summary>
        /// <param name="sortExpression">Поля для сортировки данных</param>
        /// <param name="startRowIndex">Стартовая строка выборки</param>
        /// <param name="maximumRows">Количество выбираемых данных</param>
        /// <returns>Выбранные данные</returns>
        public override IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            // The sortExpression, startRowIndex and maximumRows arguments are not used. The
            // provider receives only the filter parameters, so the whole matching set is loaded.
            OutputParams op = GetData();

            if (op.IsDataAvailable)
            {  
                List<SMTPFilterMessage> lstData = new List<SMTPFilterMessage>();
                lstData = DataSetToGenericList(op.Dataset);

                DataRequester dt = _dataRequester;
                // Only DataRequester.WebForm gets display formatting. Any other requester receives
                // the column strings exactly as read from the DataSet.
                switch (dt)
                {
                    case DataRequester.WebForm:
                        return this.FormatDataForWebForm(lstData);
                    default:
                        return lstData;
                }
            }

            // Returns null rather than an empty list when the provider reports no data, so callers
            // must test for null.
            return null;
        }

        private OutputParams GetData()
        {
            GalleTia.Portal.DAL.DataProviders.SMTPFilter smtpDP = new GalleTia.Portal.DAL.DataProviders.SMTPFilter(_filterParams.StartDate, _filterParams.EndDate);

            OutputParams op = smtpDP.GetData(_filterParams);

            // These are copied onto the base object before returning, so a caller can read status
            // messages and availability after GetData, including when it returns null.
            Messages = op.Messages;
            IsDataAvailable = op.IsDataAvailable;

            // This line dereferences AdditionalParams, so a filter without it throws
            // NullReferenceException here, after the data have already been fetched.
            this.FillReportCaption(smtpDP, _filterParams.AdditionalParams.ReportName, _filterParams.StartDate, _filterParams.EndDate, null);

            return op;
        }

        private List<SMTPFilterMessage> DataSetToGenericList(DataSet ds)
        {
            List<SMTPFilterMessage> lstData = new List<SMTPFilterMessage>();
            SMTPFilterMessage smtpFiltMess;

            // Only the first table is read, so a DataSet with no tables throws here, and each
            // listed column must exist or the indexer throws. DBNull values become empty strings
            // through ToString, and FormatDataForWebForm then skips them.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                smtpFiltMess = new SMTPFilterMessage();

                smtpFiltMess.Time = dr["Time"].ToString();
                smtpFiltMess.ClientIP = dr["ClientIP"].ToString();
                smtpFiltMess.MessSize = dr["MessSize"].ToString();
                smtpFiltMess.MailFrom = dr["MailFrom"].ToString();
                smtpFiltMess.RcptTo = dr["RcptTo"].ToString();
                smtpFiltMess.Subject = dr["Subject"].ToString();
                smtpFiltMess.State = dr["State"].ToString();
                smtpFiltMess.Rule = dr["Rule"].ToString();
                smtpFiltMess.Reason = dr["Reason"].ToString();
                smtpFiltMess.ReasonInfo = dr["ReasonInfo"].ToString();

                lstData.Add(smtpFiltMess);
            }

            return lstData;
        }

        private List<SMTPFilterMessage> FormatDataForWebForm(List<SMTPFilterMessage> filterMessages)
        {
            // The admin interface for the current identity supplies the reason captions below.
            ITrafInspAdmin api = TIIdentity.Current.TIService();
            
            // Данные о причинах
            Hashtable htReason = new Hashtable();
            // The reply is cast to string, so a reply of another type throws InvalidCastException,
            // and a null reply makes StringReader throw.
            string strRasons = (string)api.APIGetServerConfig(ConfigRequestType.APIGetReasons, 0, 0);

            StringReader stReason = new StringReader(strRasons);
            // With XmlResolver set to null, the reader does not resolve external resources
            // referenced from the configuration text.
            XmlTextReader xmlRasons = new XmlTextReader(stReason);
            xmlRasons.XmlResolver = null;
            while (xmlRasons.Read())
            {
                // Every node named SMTPServBlock adds its Id to Caption pair to the table, and a
                // repeated Id makes Hashtable.Add throw.
                if (xmlRasons.Name == "SMTPServBlock")
                {
                    htReason.Add(xmlRasons.GetAttribute("Id"), xmlRasons.GetAttribute("Caption"));
                }
            }
            // END: данные о причинах

            foreach(SMTPFilterMessage filterMess in filterMessages)
            {
                if (!String.IsNullOrEmpty(filterMess.Time))
                {
                    // DateTime.Parse yields an unspecified kind, which ToLocalTime treats as UTC.
                    // The stored time is therefore shifted by the server's offset: at UTC+3 a
                    // stored 10:00 is shown as 13:00.
                    DateTime dt = DateTime.Parse(filterMess.Time).ToLocalTime();
                    filterMess.Time = DataConverter.DateTimeToString(dt);
                }

                if (!String.IsNullOrEmpty(filterMess.ClientIP))
                {
                    // The address is stored as a signed 32-bit number, and the cast reinterprets
                    // its bits in the default unchecked context. For example, -1 becomes
                    // 4294967295 before it is turned into text.
                    filterMess.ClientIP = DataConverter.IPAddrToStr((uint)Int32.Parse(filterMess.ClientIP));
                }

                if(!String.IsNullOrEmpty(filterMess.State))
                {
                    TSMTPCheckState stateKode = (TSMTPCheckState)Int32.Parse(filterMess.State);
                    // State codes not listed in this switch keep their numeric text.
                    switch (stateKode)
                    {
                        case TSMTPCheckState.smtpCheckConnect:
                            filterMess.State = "Connect";
                            break;
                        case TSMTPCheckState.smtpCheckHelo:
                            filterMess.State = "Helo";
                            break;
                        case TSMTPCheckState.smtpCheckMailFrom:
                            filterMess.State = "MailFrom";
                            break;
                        case TSMTPCheckState.smtpCheckRcptTo:
                            filterMess.State = "RcptTo";
                            break;
                        case TSMTPCheckState.smtpCheckHeaders:
                            filterMess.State = "Headers";
                            break;
                        case TSMTPCheckState.smtpCheckDataComplete:
                            filterMess.State = "DataComplete";
                            break;
                        case TSMTPCheckState.smtpCheckNone:
                            filterMess.State = "MAX";
                            break;
                    }
                }

                if(!String.IsNullOrEmpty(filterMess.Reason))
                {
                    // Each key's text is compared with the reason code. When none matches, the raw
                    // code stays in Reason.
                    foreach (DictionaryEntry de in htReason)
                    {
                        if (de.Key.ToString() == filterMess.Reason)
                        {
                            filterMess.Reason = de.Value.ToString();
                            break;
                        }
                    }
                }
                
            }
            // The list passed in is modified in place, and the same instance is returned.
            return filterMessages;
        }
    }
}
