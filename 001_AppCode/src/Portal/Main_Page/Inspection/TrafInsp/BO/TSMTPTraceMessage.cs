/*
 * Loads SMTP trace rows for a date range through a data provider and returns them as
 * SMTPTraceMessage objects. Loading also copies the provider's messages and data-available flag
 * onto this object and fills the report caption. Rows from the first table of the DataSet become
 * string-valued objects. For WebForm requesters the list is then rewritten for display, with local
 * time, a dotted IP and a named action. Other requesters receive the raw strings, and null is
 * returned when no data is available.
 */
using System;
using System.Data;
using System.Collections.Generic;
using GalleTia.Portal.Common.Parameters;

namespace GalleTia.Portal.BLL.SMTP
{
	// ------------------
	// SMTPTrace
	// ------------------
	public class SMTPTrace : BaseBusinessObject
	{
		// ---
		// Private fields

        GalleTia.Portal.Common.Parameters.SMTPTraceFilterParams _traceParams;
        /// <summary>
        /// Decides whether GetData reformats the rows for a web form or returns them raw.
        /// </summary>
        GalleTia.Portal.Common.DataRequester _dataRequester;
		
		// ---
		// Constructor
        public SMTPTrace(GalleTia.Portal.Common.Parameters.SMTPTraceFilterParams traceParams, GalleTia.Portal.Common.DataRequester dataRequester)
        {
            _traceParams = traceParams;
            _dataRequester = dataRequester;
        }


		// ---
		// Public properties

        private List<SMTPTraceMessage> _smtpMessages;
        public List<SMTPTraceMessage> SMTPMessages
        {
            get { return _smtpMessages; }
            set { _smtpMessages = value; }
        }

        /// <summary>
        /// Each call queries the provider again through the private GetData, which also updates
        /// Messages and IsDataAvailable on this object.
        /// </summary>
        public override System.Collections.IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            GalleTia.Portal.Common.Parameters.OutputParams outputParams;
            outputParams = GetData();

            if (outputParams.IsDataAvailable)
            {
                List<SMTPTraceMessage> messages = new List<SMTPTraceMessage>();
                messages = DataSetToGenericList(outputParams.Dataset);

                switch (_dataRequester)
                {
                    case GalleTia.Portal.Common.DataRequester.WebForm: { return FormatDataForWebForm(messages);}
                    default: { return messages; }
                }
            }

            return null;
        }

        private GalleTia.Portal.Common.Parameters.OutputParams GetData()
        {
            // The provider is built with the start and end dates and then receives the whole
            // filter parameter set.
            GalleTia.Portal.DAL.DataProviders.SMTPTrace dataProvider = new GalleTia.Portal.DAL.DataProviders.SMTPTrace(_traceParams.StartDate, _traceParams.EndDate);
            GalleTia.Portal.Common.Parameters.OutputParams outputParams;
            
            outputParams = dataProvider.GetData(_traceParams);
            Messages = outputParams.Messages;
            IsDataAvailable = outputParams.IsDataAvailable;
            // The caption is made from the report name in the additional parameters and the same
            // date range.
            FillReportCaption(dataProvider, _traceParams.AdditionalParams.ReportName, _traceParams.StartDate, _traceParams.EndDate);

            return outputParams;
        }

        private List<SMTPTraceMessage> DataSetToGenericList(DataSet ds)
        {
            List<SMTPTraceMessage> resultList = new List<SMTPTraceMessage>();
            // Only the first table is read. Columns are looked up by name, so a missing column
            // throws, and a database null becomes an empty string through ToString.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                SMTPTraceMessage traceMessage = new SMTPTraceMessage();
                traceMessage.Time = row["Time"].ToString();
                traceMessage.ClientIP = row["ClientIP"].ToString();
                traceMessage.SMTPRecv = row["SMTPRecv"].ToString();
                traceMessage.SMTPSend = row["SMTPSend"].ToString();
                traceMessage.Rx = row["Rx"].ToString();
                traceMessage.Tx = row["Tx"].ToString();
                traceMessage.Rule = row["Rule"].ToString();
                traceMessage.Action = row["Action"].ToString();
                traceMessage.Weigh = row["Weigh"].ToString();
                traceMessage.Tag = row["Tag"].ToString();
                resultList.Add(traceMessage);
            }
            return resultList;
        }

        private List<SMTPTraceMessage> FormatDataForWebForm(List<SMTPTraceMessage> traceMessages)
        {
            DateTime tempTime;
            TrafInsp.TSMTPCheckAction tempAction;

            foreach (SMTPTraceMessage singleTraceMessage in traceMessages)
            {
                if (!String.IsNullOrEmpty(singleTraceMessage.Time))
                {
                    // The time text is parsed with the current culture and converted to local time
                    // before formatting.
                    tempTime = DateTime.Parse(singleTraceMessage.Time).ToLocalTime();
                    singleTraceMessage.Time = GalleTia.Portal.DAL.Converters.DataConverter.DateTimeToString(tempTime);
                }
                if (!String.IsNullOrEmpty(singleTraceMessage.ClientIP))
                {
                    // The stored value is parsed as a signed int and then cast to uint, so
                    // negative values map to high addresses; for example, -1 becomes 4294967295.
                    singleTraceMessage.ClientIP = GalleTia.Portal.DAL.Converters.DataConverter.IPAddrToStr((uint)int.Parse(singleTraceMessage.ClientIP));
                }

                if (!String.IsNullOrEmpty(singleTraceMessage.Action))
                {
                    // Codes that match no case below keep their numeric text.
                    tempAction = (TrafInsp.TSMTPCheckAction)int.Parse(singleTraceMessage.Action);

                    switch (tempAction)
                    {
                        case TrafInsp.TSMTPCheckAction.CheckNone: { singleTraceMessage.Action = "None"; break; }
                        case TrafInsp.TSMTPCheckAction.CheckBlock: { singleTraceMessage.Action = "Block"; break; }
                        case TrafInsp.TSMTPCheckAction.CheckAccept: { singleTraceMessage.Action = "Accept"; break; }
                        case TrafInsp.TSMTPCheckAction.CheckSkipNext: { singleTraceMessage.Action = "SkipNext"; break; }
                        case TrafInsp.TSMTPCheckAction.CheckMAX: { singleTraceMessage.Action = "MAX"; break; }
                    }
                }
            }
            // The same list is modified in place and returned.
            return traceMessages;
        }
	}
}
