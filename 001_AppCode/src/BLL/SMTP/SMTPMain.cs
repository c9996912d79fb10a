/*
 * Turns one page of SMTP log rows into SMTPMessage objects for a data-bound report. GetData(sort,
 * start, max) writes the paging into the shared parameters and asks the DAL provider for the rows.
 * It then stores the total count for GetItemsCount, puts the messages and the availability flag on
 * the base object, and sets the report caption. Each row becomes a message whose fields and status
 * icon depend on which logs hold the letter. Only the web form requester gets times converted to
 * local text and IP numbers turned into strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;

namespace GalleTia.Portal.BLL.SMTP
{
    /// <summary>
    /// Class to get data for the report on SMTP letters
    /// </summary>
    public class SMTPMain : BaseBusinessObject
    {
        private const string imageUrlGood = "~/Images/smtp_mail.gif";
        private const string imageUrlVirus = "~/Images/mail_virus.gif";
        private const string imageUrlFiltered = "~/Images/smtp_mail_block.gif";
        private const string imageUrlPartial = "~/Images/smtp_mail_part.gif";
        private const string imageUrlRejected = "~/Images/smtp_mail_block.gif";

        /// <summary>
        /// Its paging fields are overwritten on each GetData call.
        /// </summary>
        private SMTPParams _smtpParams;

        private DataRequester _dataRequester;

        public SMTPMain(SMTPParams smtpParams, DataRequester dataRequester)
        {
            _smtpParams = smtpParams;
            _dataRequester = dataRequester;
        }

        /// <summary>
        /// Returns the count saved by the latest GetData call, so it is meaningful only after that
        /// call.
        /// </summary>
        public override int GetItemsCount()
        {
            return itemCounts;
        }

        /// <summary>
        /// Returns the letters of one page as a List of SMTPMessage (empty when there are none).
        /// The sort is taken from the SortParams of the parameters.
        /// </summary>
        public override IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            _smtpParams.AdditionalParams.StartRowIndex = startRowIndex;
            _smtpParams.AdditionalParams.MaximumRows = maximumRows;
            // The total count is stored whether or not any rows are available.
            OutputParams outputParams = GetData();
            itemCounts = outputParams.ItemsCount;

            List<SMTPMessage> smtpMessages = new List<SMTPMessage>();
            if (outputParams.IsDataAvailable)
            {
                smtpMessages = DataSetToGenericList(outputParams.Dataset);
                switch (_dataRequester)
                {
                    case DataRequester.WebForm:
                        {
                            return FormatDataForWebForm(smtpMessages);
                        }
                    default:
                        {
                            // the print and Excel formatters convert the time and the IP address themselves
                            return smtpMessages;
                        }
                }
            }
            // No data gives an empty list, never null.
            return smtpMessages;
        }

        private OutputParams GetData()
        {
            DateTime startDate = _smtpParams.FilterParams.DateStart;
            DateTime endDate = _smtpParams.FilterParams.DateEnd;

            // The provider is built with the paging parameters and the filter period; the full
            // parameter object is passed again to its GetData.
            GalleTia.Portal.DAL.DataProviders.SMTP smtp = new GalleTia.Portal.DAL.DataProviders.SMTP(_smtpParams.AdditionalParams, startDate, endDate);
            OutputParams outputParams = smtp.GetData(_smtpParams);

            Messages = outputParams.Messages;
            IsDataAvailable = outputParams.IsDataAvailable;

            // The caption uses the report name and the same period as the query.
            FillReportCaption(smtp, _smtpParams.AdditionalParams.ReportName, startDate, endDate, null);

            return outputParams;
        }

        /// <summary>
        /// A letter is described by the log of the sent letters if it was sent (to some of its
        /// recipients at least), otherwise by the log of the filtered ones.
        /// </summary>
        private SMTPMessage ConvertToSMTPMessage(DataRow row)
        {
            SMTPMessage message = new SMTPMessage();

            // A non-empty value marks the letter as present in that log; DBNull.ToString gives an
            // empty string, so a missing value counts as absent.
            bool sent = !String.IsNullOrEmpty(row["messsend"].ToString());
            bool filtered = !String.IsNullOrEmpty(row["messflt"].ToString());
            bool virus = !String.IsNullOrEmpty(row["avstate"].ToString());

            message.MessID = row["messid"].ToString();
            message.Time = row["time"].ToString();
            message.ClientIP = row["clientip"].ToString();

            // Sent letters, and letters found in neither log, take their fields from the Send
            // columns; only a letter that is filtered and not sent uses the Flt columns.
            string prefix = sent || !filtered ? "Send" : "Flt";
            message.Sender = row[prefix + "From"].ToString();
            message.Recipient = row[prefix + "To"].ToString();
            message.Subject = row[prefix + "Subj"].ToString();
            message.Size = row[prefix + "Size"].ToString();

            // The checks run in order, so a virus mark wins over everything else. Sent and
            // filtered without a virus gives the partial icon; neither sent nor filtered gives the
            // rejected one.
            if (virus)
            {
                message.Image = imageUrlVirus;
                message.Status = global::Resources.tiportal.Rep_Letters_VirusInfo;
            }
            else if (filtered && sent)
            {
                message.Image = imageUrlPartial;
                message.Status = global::Resources.tiportal.Rep_Letters_PartialBlock;
            }
            else if (filtered)
            {
                message.Image = imageUrlFiltered;
                message.Status = global::Resources.tiportal.Rep_Letters_BlockReason;
            }
            else if (sent)
            {
                message.Image = imageUrlGood;
                message.Status = global::Resources.tiportal.AdminLetter_SendedLetters;
            }
            else
            {
                message.Image = imageUrlRejected;
                message.Status = global::Resources.tiportal.Rep_Letters_RejectedBySMTPServer;
            }

            return message;
        }

        private List<SMTPMessage> DataSetToGenericList(DataSet ds)
        {
            List<SMTPMessage> messageList = new List<SMTPMessage>();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                messageList.Add(ConvertToSMTPMessage(dr));
            }
            return messageList;
        }

        private List<SMTPMessage> FormatDataForWebForm(List<SMTPMessage> smtpMessages)
        {
            foreach (SMTPMessage message in smtpMessages)
            {
                if (!String.IsNullOrEmpty(message.Time))
                {
                    // DateTime.Parse uses the current culture, and a value parsed without a zone
                    // has an unspecified kind, which ToLocalTime treats as UTC.
                    DateTime dt = DateTime.Parse(message.Time).ToLocalTime();
                    message.Time = DataConverter.DateTimeToString(dt);
                }

                if (!String.IsNullOrEmpty(message.ClientIP))
                {
                    // The column holds a signed int; the cast keeps its bits in the default
                    // unchecked context, so -1062731519 becomes 3232235777 before it is converted
                    // to text.
                    message.ClientIP = DataConverter.IPAddrToStr((UInt32)int.Parse(message.ClientIP));
                }
            }
            return smtpMessages;
        }
    }
}
