/*
 * Loads one page of content-rating log rows for a report and turns them into ContentRatingMessage
 * objects. The public GetData writes the paging values into the shared ContentRatingParams and
 * calls the private GetData. That method queries the DAL ContentRating provider, copies its status
 * onto the base object and fills the report caption. Each DataRow is then read into a
 * TempContentRatingMessage and converted, which picks a status icon. Web form requests also get
 * their times reformatted. The total row count is stored during GetData, so GetItemsCount is only
 * meaningful after GetData has run.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using GalleTia.Portal.DAL.DataProviders;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Common.Enums;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.CommonWeb;
using GalleTia.Portal.Common.CommonWeb.Exceptions;
using GalleTia.Portal.DAL.Converters;

namespace GalleTia.Portal.BLL.ContentRating
{
    /// <summary>
    /// Class to get data for ContentRatingLog report
    /// </summary>
    public class ContentRatingMain : BaseBusinessObject
    {
        /// <summary>
        /// Application-relative icon paths; the ~ prefix is resolved against the web application
        /// root when the path is rendered.
        /// </summary>
        private const string imageUrlGood = "~/Images/smtp_mail.gif";
        private const string imageUrlVirus = "~/Images/mail_virus.gif";
        private const string imageUrlFiltered = "~/Images/smtp_mail_block.gif";
        private const string imageUrlPartial = "~/Images/smtp_mail_part.gif";
        private const string imageUrlRejected = "~/Images/smtp_mail_block.gif";

        /// <summary>
        /// Holds the filter dates and the AdditionalParams that carry paging and report name;
        /// GetData writes into it, so it must not be null when GetData runs.
        /// </summary>
        private ContentRatingParams _contentRatingParams;

        /// <summary>
        /// Total row count reported by the data provider, not the size of the current page.
        /// </summary>
        private int _contentRatingMessagesCount;

        private List<ContentRatingMessage> _contentRatingMessages;

        private DataRequester _dataRequester;

        #region Properties

        public ContentRatingParams ContentRatingParams
        {
            get { return _contentRatingParams; }
            set { _contentRatingParams = value; }
        }


        public int ContentRatingMessagesCount
        {
            get { return _contentRatingMessagesCount; }
            set { _contentRatingMessagesCount = value; }
        }


        public List<ContentRatingMessage> ContentRatingMessages
        {
            get { return _contentRatingMessages; }
            set { _contentRatingMessages = value; }
        }

        #endregion

        /// <summary>
        /// Leaves the parameters unset; ContentRatingParams must be assigned before GetData is
        /// called or the first access to AdditionalParams throws.
        /// </summary>
        public ContentRatingMain()
        {

        }

        /// <summary>
        /// The requester decides whether GetData reformats times for display (WebForm) or returns
        /// the raw converted rows.
        /// </summary>
        public ContentRatingMain(ContentRatingParams contentRatingParams, DataRequester dataRequester)
        {
            _contentRatingParams = contentRatingParams;
            _dataRequester = dataRequester;
        }

        /// <summary>
        /// Returns the count saved by the last GetData call; before any call it is 0.
        /// </summary>
        public override int GetItemsCount()
        {
            return _contentRatingMessagesCount;
        }

        /// <summary>
        /// The paging values are passed to the provider through the shared params object, so the
        /// private GetData sees this page's range without extra arguments.
        /// </summary>
        public override IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            _contentRatingParams.AdditionalParams.StartRowIndex = startRowIndex;
            _contentRatingParams.AdditionalParams.MaximumRows = maximumRows;
            OutputParams outputParams = GetData();
            // Saved before the availability check so the pager gets the total even when this page
            // has no data.
            _contentRatingMessagesCount = outputParams.ItemsCount;
            // When no data is available the method returns an empty list rather than null, so
            // bound controls simply show no rows.
            if (outputParams.IsDataAvailable)
            {
                List<ContentRatingMessage> contentRatingMessages = new List<ContentRatingMessage>();
                contentRatingMessages = DataSetToGenericList(outputParams.Dataset);
                // Only WebForm changes the rows; Excel, Print and any other requester get the same
                // unformatted list.
                switch (_dataRequester)
                {
                    case DataRequester.WebForm:
                        {
                            return FormatDataForWebForm(contentRatingMessages);
                        }
                    case DataRequester.Excel:
                        {
                            return contentRatingMessages;
                        }
                    case DataRequester.Print:
                        {
                            return contentRatingMessages;
                        }
                    default:
                        {
                            return contentRatingMessages;
                        }
                }

            }
            return new List<ContentRatingMessage>();
        }

        /// <summary>
        /// Builds a DAL provider for the filter's date range, runs the query with the full params,
        /// then copies Messages and IsDataAvailable onto the base object so callers see the
        /// provider's status.
        /// </summary>
        private OutputParams GetData()
        {
            GalleTia.Portal.DAL.DataProviders.ContentRating contentRating = new GalleTia.Portal.DAL.DataProviders.ContentRating(_contentRatingParams.AdditionalParams, _contentRatingParams.FilterParams.DateStart, _contentRatingParams.FilterParams.DateEnd);
            OutputParams outputParams = contentRating.GetData(_contentRatingParams);

            Messages = outputParams.Messages;
            IsDataAvailable = outputParams.IsDataAvailable;

            // The caption is filled from the same provider instance and dates, so it describes the
            // period that was queried.
            FillReportCaption(contentRating, _contentRatingParams.AdditionalParams.ReportName, _contentRatingParams.FilterParams.DateStart, _contentRatingParams.FilterParams.DateEnd, null);

            return outputParams;          
        }

        /// <summary>
        /// Copies each text field across and derives the Image path from the blocked flag.
        /// </summary>
        private ContentRatingMessage ConvertToContentRatingMessage(TempContentRatingMessage tempContentRatingMessage)
        {
            ContentRatingMessage contentRatingMessage = new ContentRatingMessage();

            contentRatingMessage.GUID = tempContentRatingMessage.GUID;
            contentRatingMessage.Engine = tempContentRatingMessage.Engine;
            contentRatingMessage.Time = tempContentRatingMessage.Time;
            contentRatingMessage.UserName = tempContentRatingMessage.UserName;

            // Only the exact string "1" counts as blocked; "0", an empty string or any other value
            // gets the good icon.
            if (tempContentRatingMessage.IsBlocked != "1")
            {
                contentRatingMessage.Image = imageUrlGood;
            }
            else
            {
                contentRatingMessage.Image = imageUrlFiltered;
            }

            contentRatingMessage.Host = tempContentRatingMessage.Host;
            contentRatingMessage.Request = tempContentRatingMessage.Request;
            contentRatingMessage.ContentName = tempContentRatingMessage.ContentName;
            contentRatingMessage.IsBlocked = tempContentRatingMessage.IsBlocked;
            contentRatingMessage.FilterName = tempContentRatingMessage.FilterName;

            return contentRatingMessage;

        }
        /// <summary>
        /// Reads only the first table of the DataSet; each named column must exist or the indexer
        /// throws, and a DBNull value becomes an empty string through ToString.
        /// </summary>
        private List<ContentRatingMessage> DataSetToGenericList(DataSet ds)
        {
            List<ContentRatingMessage> messageList = new List<ContentRatingMessage>();
            TempContentRatingMessage tempContentRatingMessage;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                tempContentRatingMessage = new TempContentRatingMessage();
                // The column names here must match the aliases produced by the provider's query.
                tempContentRatingMessage.GUID = dr["_GUID_GUID"].ToString();
                tempContentRatingMessage.Engine = dr["Engine"].ToString();
                tempContentRatingMessage.Time = dr["Time"].ToString();
                tempContentRatingMessage.Request = dr["Request"].ToString();
                tempContentRatingMessage.Host = dr["Host"].ToString();
                tempContentRatingMessage.ContentName = dr["ContentName"].ToString();
                tempContentRatingMessage.UserName = dr["UserName"].ToString();
                tempContentRatingMessage.IsBlocked = dr["IsBlocked"].ToString();
                tempContentRatingMessage.FilterName = dr["FilterName"].ToString();
                messageList.Add(ConvertToContentRatingMessage(tempContentRatingMessage));
            }
            return messageList;
        }

        /// <summary>
        /// Rewrites the Time of each message in place and returns the same list instance.
        /// </summary>
        private List<ContentRatingMessage> FormatDataForWebForm(List<ContentRatingMessage> contentRatingMessages)
        {
            foreach (ContentRatingMessage contentRatingMessage in contentRatingMessages)
            {
                if (!String.IsNullOrEmpty(contentRatingMessage.Time))
                {
                    // DateTime.Parse throws on text it cannot read; a time with no zone
                    // information is treated as UTC by ToLocalTime, so for example "2000-01-01
                    // 10:00" is shifted by the server's offset.
                    DateTime dt = DateTime.Parse(contentRatingMessage.Time).ToLocalTime();
                    contentRatingMessage.Time = DataConverter.DateTimeToString(dt);
                }
            }
            return contentRatingMessages;
        }

        #region Structs

        /// <summary>
        /// Plain string holder used between reading a DataRow and building the public message
        /// object.
        /// </summary>
        private struct TempContentRatingMessage
        {
            public string GUID;
            public string Engine;
            public string Time;
            public string UserName;
            public string Request;
            public string Host;
            public string ContentName;
            public string IsBlocked;
            public string FilterName;
        }

        #endregion


    }
}
