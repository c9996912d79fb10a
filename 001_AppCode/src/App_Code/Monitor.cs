/*
 * Builds an XML snapshot of per-user monitoring data for the user or users chosen in two drop-down
 * lists, and returns it either as XML text or as a DataSet. A page first passes its group list,
 * user list and column list box to Data through SetDDL. GetXml or GetData then run CreateXml,
 * which refreshes both drop-downs when the group or user lists have changed, fetches each chosen
 * user's state and attribute arrays, and has AppendAttr write one attribute per visible column
 * onto a Person element. Column positions come from ColumnsList.GetHeader, whose fixed order is
 * the index AppendAttr branches on, so the two must be kept in step. The finished document is also
 * read into a DataSet that the instance keeps.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.IO;

namespace TIMonitor
{
    /// <summary>
    /// One instance keeps the output document, the DataSet and the column list across its calls,
    /// together with the controls handed over by SetDDL.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Filled from the finished XML by ReadXml at the end of CreateXml; GetData returns this
        /// same object.
        /// </summary>
        System.Data.DataSet ds;
        /// <summary>
        /// Output document with a Persons root and one Person element per shown user; GetXml
        /// returns its OuterXml.
        /// </summary>
        System.Xml.XmlDocument xmlDoc;
        /// <summary>
        /// Scratch document that AppendAttr reloads from a user's advanced-attribute XML and that
        /// GetAttr searches.
        /// </summary>
        System.Xml.XmlDocument xmlDocAttr;
        /// <summary>
        /// The Person element being filled; CreateXml sets it before calling AppendAttr for that
        /// user, and each branch of AppendAttr appends its attribute here.
        /// </summary>
        System.Xml.XmlNode xmlNodePerson;
        /// <summary>
        /// Column definitions added by ColumnsList.GetHeader; an item's position is the column
        /// index AppendAttr uses, and its Value becomes the XML attribute name.
        /// </summary>
        System.Web.UI.WebControls.ListItemCollection licHeader;
        /// <summary>
        /// These three controls are set only through SetDDL; CreateXml returns false while the user
        /// list is still null.
        /// </summary>
        System.Web.UI.WebControls.DropDownList ddlUserList;
        System.Web.UI.WebControls.DropDownList ddlGroupList;
        System.Web.UI.WebControls.ListBox lbVC;

        /// <summary>
        /// Bracket pairs that wrap some amounts: angle brackets around price and credit when
        /// UserAttr[7] is true, square brackets around traffic above the limit.
        /// </summary>
        private string strABracketL = @"<";
        private string strABracketR = @">";
        private string strSBracketL = @"[";
        private string strSBracketR = @"]";

        /// <summary>
        /// The drop-downs stay null until SetDDL is called, so GetData called before it returns an
        /// empty table and GetXml returns an empty document.
        /// </summary>
        public Data()
        {
            xmlDoc = new System.Xml.XmlDocument();
            xmlDocAttr = new System.Xml.XmlDocument();
            // With no resolver, LoadXml on the user attribute XML in AppendAttr does not fetch
            // external DTDs or entities.
            xmlDocAttr.XmlResolver = null;

            licHeader = new System.Web.UI.WebControls.ListItemCollection();

            // create dataset to verify resulting data //
            ds = new System.Data.DataSet();
        }

        /// <summary>
        /// Must be called before GetXml or GetData; CreateXml reads both drop-downs and may refill
        /// them in place, and the items of lbVC decide which columns are written and in what order.
        /// </summary>
        public void SetDDL(System.Web.UI.WebControls.DropDownList ddlUserList, System.Web.UI.WebControls.DropDownList ddlGroupList, System.Web.UI.WebControls.ListBox lbVC)
        {
            this.ddlGroupList = ddlGroupList;
            this.ddlUserList = ddlUserList;
            this.lbVC = lbVC;
        }

        /// <summary>
        /// Runs CreateXml without callback mode and returns the DataSet that the instance keeps.
        /// </summary>
        public DataSet GetData()
        {
            return FillData(-1, 0);
        }

        //this is the object data source method, that returns dataset; it  contains all columns
        private DataSet FillData(int maximumRows, int startRowIndex)
        {
            // When CreateXml fails, an empty table is added so the returned DataSet still has a
            // table to bind.
            if (!CreateXml(false))
            {
                DataTable t = new DataTable();
                ds.Tables.Add(t);
            }

            return ds;
        }

        /// <summary>
        /// The result of CreateXml is ignored; after a failure the text is empty or only a Persons
        /// root, depending on where CreateXml stopped. In callback mode the root also carries the
        /// bChange flag.
        /// </summary>
        public string GetXml(bool IsCallback)
        {
            CreateXml(IsCallback);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Compares two item lists position by position on Text and Value. A null new list counts
        /// as different, and licOld must not be null. The same items in a different order also
        /// count as different.
        /// </summary>
        private bool EquvalsList(System.Web.UI.WebControls.ListItemCollection lic, System.Web.UI.WebControls.ListItemCollection licOld)
        {
            if (lic == null)
                return false;

            if (lic.Count != licOld.Count)
                return false;

            for (int i = 0;i < lic.Count;i++)
                if (lic[i].Text != licOld[i].Text || lic[i].Value != licOld[i].Value)
                    return false;

            return true;
        }

        /// <summary>
        /// Appends one attribute for column nColl to xmlNodePerson, named by licHeader[nColl].Value
        /// and built from fixed slots of UserState and UserAttr. The casts unbox, so each slot must
        /// hold exactly the type it is cast to. Any index outside 0 to 32 reloads xmlDocAttr from
        /// UserAttr[19], and only 33 and 34 then write an attribute.
        /// </summary>
        private void AppendAttr(object[] UserState, object[] UserAttr, int nColl)
        {
            System.Xml.XmlAttribute newXmlAttr;
            string sValue = "";
            double doubleValue = 0;

            // Unboxed for every column, so UserAttr[7] must hold a bool even when the column being
            // written ignores it.
            bool IsCossacIcons = (bool)UserAttr[7];
            if (nColl == 0) //group
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[0].Value);
                newXmlAttr.Value = (string)UserState[0];
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 1) // login
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[1].Value);
                newXmlAttr.Value = (string)UserState[2];
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 2) // state
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[2].Value);
                int nSessBlockReason = (int)UserState[11];
                int nSessState = (int)UserState[4];
                // A state other than 2 shows the state text followed by the block reason in
                // parentheses, and state 2 shows only the reason.
                if (nSessState != 2) // closed
                    sValue = TIPortal.PubFunc.SessStateAsStr(nSessState) + " (" + TIPortal.PubFunc.BlockReasonAsStr(nSessBlockReason) + ")";
                else
                    sValue = TIPortal.PubFunc.BlockReasonAsStr(nSessBlockReason);
                // Block reason 0 also appends the short "from" label and the date and time from
                // UserState[13].
                if (nSessBlockReason == 0)
                {
                    DateTime a = (DateTime)UserState[13];
                    sValue += " " + Resources.tiportal.Form_FromDateShort + " " + a.ToShortDateString() + " " + a.ToShortTimeString();
                }
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 3) // autorization
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[3].Value);
                // Checked in order: a non-zero IP gives the IP label, then a non-zero MAC gives
                // the MAC label, then a non-empty name gives the name label, or the NTLM label
                // when UserAttr[3] is empty. If none match, the value is empty.
                if ((string)UserAttr[0] != "0.0.0.0")
                    sValue = Resources.tiportal.Rep_AutorizIP;
                else if ((string)UserAttr[1] != "000000000000")
                    sValue = Resources.tiportal.Rep_AutorizMAC;
                else if ((string)UserAttr[2] != "")
                {
                    sValue = Resources.tiportal.Rep_AutorizName;
                    if ((string)UserAttr[3] == "") sValue = Resources.tiportal.Rep_AutorizNTLM;
                }
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 4) // start session
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[4].Value);
                DateTime a = (DateTime)UserState[13];
                sValue = a.ToShortDateString() + " " + a.ToShortTimeString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 5) // login ip
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[5].Value);
                sValue = UserState[24].ToString();
                // An all-zero address is written as an empty value.
                if (sValue == "0.0.0.0") sValue = "";
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 6) // days of prevsess
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[6].Value);
                int daysnoconnect = (int)UserAttr[20];
                sValue = daysnoconnect.ToString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 7) // pricestate
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[7].Value);
                sValue = "";
                doubleValue = (double)UserState[6];
                // A zero price leaves the value empty; otherwise the formatted amount is written,
                // wrapped as <amount> when the flag is set.
                if (doubleValue != 0)
                {
                    if (IsCossacIcons)
                        sValue = strABracketL + doubleValue.ToString(Resources.tiportal.CurFormatString) + strABracketR;
                    else
                        sValue = doubleValue.ToString(Resources.tiportal.CurFormatString);
                }
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 8) //creditsumma
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[8].Value);
                doubleValue = (double)UserState[5];
                // Unlike price, credit is written even when zero, followed by the text in
                // UserState[28].
                if (IsCossacIcons)
                    sValue = strABracketL + doubleValue.ToString(Resources.tiportal.CurFormatString) + strABracketR + " " + (string)UserState[28];
                else
                    sValue = doubleValue.ToString(Resources.tiportal.CurFormatString) + " " + (string)UserState[28];
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 9) //prepaysumma
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[9].Value);
                doubleValue = (double)UserState[8];
                sValue = "";
                if (doubleValue != 0)
                    sValue = doubleValue.ToString(Resources.tiportal.CurFormatString) + " " + (string)UserState[28];
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 10) //traffic
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[10].Value);
                doubleValue = (double)UserState[16];
                double pricesum = (double)UserState[6], prepaylimit = (double)UserState[30];
                //real limit from server contains bytes, convert to megabytes
                prepaylimit = prepaylimit / (1024 * 1024);
                sValue = "";
                // Example: a limit of 10485760 bytes becomes 10, and with a price sum of 15 the
                // value is the excess 5, formatted, in square brackets, followed by the megabyte
                // label. Otherwise UserState[16] is shown when it is non-zero.
                if (prepaylimit < pricesum)
                {
                    doubleValue = pricesum - prepaylimit;
                    sValue = strSBracketL + doubleValue.ToString(Resources.tiportal.CurFormatString) + strSBracketR + " " + Resources.tiportal.Form_MbText;
                }
                else if (doubleValue != 0)
                    sValue = doubleValue.ToString(Resources.tiportal.CurFormatString) + " " + Resources.tiportal.Form_MbText;
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 11) //summa
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[11].Value);
                doubleValue = (double)UserState[17];
                sValue = "";
                if (doubleValue != 0)
                    sValue = doubleValue.ToString(Resources.tiportal.CurFormatString) + " " + (string)UserState[28];
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 12) //timesumma
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[12].Value);
                doubleValue = (double)UserState[14];
                sValue = "";
                // A zero value leaves the attribute appended with no value; UserState[15] selects
                // the days label when true and the hours label when false.
                if (doubleValue != 0)
                {
                    if (!(bool)UserState[15])
                        sValue = Resources.tiportal.Tarif_Hours;
                    else
                        sValue = Resources.tiportal.Tarif_Days;
                    newXmlAttr.Value = doubleValue.ToString(Resources.tiportal.CurFormatString) + " " + sValue;
                }
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 13) //PriceTime
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[13].Value);
                doubleValue = (double)UserState[7];
                sValue = "";
                // The value reads amount, then the UserState[28] text, then a label chosen by
                // UserState[15]; a zero amount leaves the attribute appended with no value.
                if (doubleValue != 0)
                {
                    sValue = (string)UserState[28] + " ";
                    if (!(bool)UserState[15])
                        sValue += Resources.tiportal.UserDefault_PriceTimeTab1_0;
                    else
                        sValue += Resources.tiportal.UserDefault_PriceTimeTab1_1;
                    newXmlAttr.Value = doubleValue.ToString(Resources.tiportal.CurFormatString) + " " + sValue;
                }
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 14) //balans
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[14].Value);
                doubleValue = (double)UserState[18];
                sValue = "";
                if (doubleValue != 0)
                    sValue = doubleValue.ToString(Resources.tiportal.CurFormatString) + " " + (string)UserState[28];
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 15) //balanstime
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[15].Value);
                doubleValue = (double)UserState[19];
                sValue = "";
                if (doubleValue != 0)
                    sValue = doubleValue.ToString(Resources.tiportal.CurFormatString) + " " + (string)UserState[28];
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 16) //speed
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[16].Value);
                int nRxSpeed = (int)UserState[33];
                int nTxSpeed = (int)UserState[34];
                sValue = "";
                // Both figures are integer-divided by 128 before formatting, so 1000 and 300
                // become 7 and 2. When both are zero, the value is empty.
                if (nRxSpeed != 0 || nTxSpeed != 0)
                {
                    nRxSpeed /= 128;
                    nTxSpeed /= 128;
                    sValue = nRxSpeed.ToString(Resources.tiportal.CurFormatString) + "/" + nTxSpeed.ToString(Resources.tiportal.CurFormatString);
                }
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 17) //speedpack
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[17].Value);
                int nRxSpeed = (int)UserState[35];
                int nTxSpeed = (int)UserState[36];
                sValue = "";
                if (nRxSpeed != 0 || nTxSpeed != 0)
                {
                    // Pack speeds are written raw, with no division, and only when at least one of
                    // them is non-zero.
                    sValue = nRxSpeed.ToString() + "/" + nTxSpeed.ToString(); ;
                }
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 18) //RxBytes
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[18].Value);
                doubleValue = (double)UserState[20];
                sValue = "";
                // Byte counts are written with default formatting, zero included.
                sValue = doubleValue.ToString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 19) //TxBytes
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[19].Value);
                doubleValue = (double)UserState[21];
                sValue = "";
                sValue = doubleValue.ToString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 20) //RxPackets
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[20].Value);
                // Packet counts come from UserAttr, not UserState, and are always written.
                int nval = (int)UserAttr[4];
                sValue = nval.ToString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 21) //TxPackets
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[21].Value);
                int nval = (int)UserAttr[5];
                sValue = nval.ToString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 22) //RxCacheBytes
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[22].Value);
                doubleValue = (double)UserState[22];
                // The value becomes the raw cache byte count, a slash, then the cache share of all
                // received bytes: 300 cache bytes and 700 in UserState[29] give
                // 300*100/(300+700)=30, so the value reads 300/30%.
                newXmlAttr.Value = doubleValue.ToString();
                if (doubleValue != 0)
                {
                    double totalBytes = (double)UserState[29];
                    doubleValue = doubleValue * 100 / (doubleValue + totalBytes);
                }
                else doubleValue = 0;
                newXmlAttr.Value += "/" + doubleValue.ToString(Resources.tiportal.CurFormatString) + "%";
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 23) // RxMailBytes
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[23].Value);
                doubleValue = (double)UserAttr[8];
                sValue = "";
                // Mail byte counts leave the value empty when they are zero.
                if (doubleValue != 0)
                    sValue = doubleValue.ToString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 24) // TxMailBytes
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[24].Value);
                doubleValue = (double)UserAttr[9];
                sValue = "";
                if (doubleValue != 0)
                    sValue = doubleValue.ToString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 25) // CMailMessages
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[25].Value);
                int nval = (int)UserAttr[10];
                sValue = "";
                if (nval != 0)
                    sValue = nval.ToString();
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 26) // AgentVer
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[26].Value);
                sValue = (string)UserAttr[11];
                newXmlAttr.Value = sValue;
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 27) // LastLogonTime
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[27].Value);
                newXmlAttr.Value = "";
                // A null entry leaves the value empty; otherwise the unboxed date is written as
                // short date and short time in the current thread culture.
                if (UserAttr[12] != null)
                {
                    DateTime a = (DateTime)UserAttr[12];
                    newXmlAttr.Value = a.ToShortDateString() + " " + a.ToShortTimeString();
                }
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 28) // LastLogoffTime
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[28].Value);
                newXmlAttr.Value = "";
                if (UserAttr[13] != null)
                {
                    DateTime a = (DateTime)UserAttr[13];
                    newXmlAttr.Value = a.ToShortDateString() + " " + a.ToShortTimeString();
                }
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 29) // LastTrafActive
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[29].Value);
                newXmlAttr.Value = "";
                if (UserAttr[14] != null)
                {
                    DateTime a = (DateTime)UserAttr[14];
                    newXmlAttr.Value = a.ToShortDateString() + " " + a.ToShortTimeString();
                }
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 30) // MessPopup
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[30].Value);
                newXmlAttr.Value = (string)UserAttr[15];
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 31) // LastPopupTime
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[31].Value);
                newXmlAttr.Value = "";
                if (UserAttr[16] != null)
                {
                    DateTime a = (DateTime)UserAttr[16];
                    newXmlAttr.Value = a.ToShortDateString() + " " + a.ToShortTimeString();
                }
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else if (nColl == 32) // AccessDate
            {
                newXmlAttr = xmlDoc.CreateAttribute(licHeader[32].Value);
                newXmlAttr.Value = "";
                DateTime todateValue = (DateTime)UserAttr[18];
                DateTime fromdateValue = (DateTime)UserAttr[17];
                // Dates with year 1899 or earlier count as unset. Both set gives "from - to", only
                // the start gives the from label and date, only the end gives the to label and
                // date, and neither leaves the value empty.
                if (fromdateValue.Year > 1899 && todateValue.Year > 1899)
                {
                    newXmlAttr.Value = fromdateValue.ToShortDateString() + " - " + todateValue.ToShortDateString();
                }                    
                else if (fromdateValue.Year > 1899)
                {
                    newXmlAttr.Value = Resources.tiportal.Form_FromDateShort + " " + fromdateValue.ToShortDateString();
                }
                else if (todateValue.Year > 1899)
                {
                    newXmlAttr.Value = Resources.tiportal.Form_ToDateShort2 + " " + todateValue.ToShortDateString();
                }
                
                xmlNodePerson.Attributes.Append(newXmlAttr);
            }
            else
            {
                // The root's children are cleared before LoadXml, and UserAttr[19] is parsed again
                // for every column that reaches this branch; it must be well-formed XML or LoadXml
                // throws.
                string sAdvAttr = (string)UserAttr[19];
                System.Xml.XmlNode doc = xmlDocAttr.DocumentElement;
                // remove all childs from document root 
                if (doc != null)
                    doc.RemoveAll();
                xmlDocAttr.LoadXml(sAdvAttr);
                if (nColl == 33) // AdvAttr 1
                {
                    newXmlAttr = xmlDoc.CreateAttribute(licHeader[33].Value);
                    // Each advanced column looks up a fixed GUID through GetAttr, so no match
                    // writes an empty value.
                    newXmlAttr.Value = GetAttr("{BDF6B4C9-AEBD-42B9-A392-5EDF7DED486B}");
                    xmlNodePerson.Attributes.Append(newXmlAttr);
                }
                else if (nColl == 34) // AdvAttr 2
                {
                    newXmlAttr = xmlDoc.CreateAttribute(licHeader[34].Value);
                    newXmlAttr.Value = GetAttr("{D659B33D-351A-4EBD-87D2-5A64689A8E1B}");
                    xmlNodePerson.Attributes.Append(newXmlAttr);
                }
            }
        }

        //this is main method //
        private bool CreateXml(bool IsCallback)
        {
            // Returns false without building rows when there is no document, when SetDDL has not
            // supplied the user list, when either new list is null, or when a changed group list
            // is empty.
            if (xmlDoc == null)
            {
                return false;
            }
            if (ddlUserList == null) return false;
            TrafInsp.TIIdentity TIIdentity = TrafInsp.TIIdentity.Current;
            TIIdentity.TIService();

            // Every Person element is appended under this root, and in callback mode the bChange
            // flag is placed on it.
            System.Xml.XmlNode newChild = xmlDoc.CreateNode(System.Xml.XmlNodeType.Element, "Persons", null);
            xmlDoc.AppendChild(newChild);
            //get items
            System.Web.UI.WebControls.ListItemCollection lic = TIPortal.GroupUI.GetGroupList();
            System.Web.UI.WebControls.ListItemCollection licOld = ddlGroupList.Items;
            // Fresh lists from GroupUI are compared with what the drop-downs hold now; the user
            // list is fetched for the group that was selected before any refresh.
            bool IsChangeGroupList = !EquvalsList(lic, licOld);
            System.Web.UI.WebControls.ListItem currentGroupItem;

            System.Web.UI.WebControls.ListItemCollection licUser = TIPortal.GroupUI.GetUserList(ddlGroupList.SelectedValue);
            System.Web.UI.WebControls.ListItemCollection licOldUser = ddlUserList.Items;
            bool IsChangeUserList = !EquvalsList(licUser, licOldUser);
            System.Web.UI.WebControls.ListItem currentUserItem;

            // This null check runs after the comparisons, which already treat a null new list as
            // changed.
            if (lic == null || licUser == null) return false;

            string grSelectedValue = ddlGroupList.SelectedValue;

            // A changed group list is refilled, and the old selection is kept if its value still
            // exists. Otherwise the first group is selected, its users are fetched and the user
            // list is forced to refresh. An empty new group list stops here before anything is
            // refilled.
            if (IsChangeGroupList)
            {
                if (lic.Count == 0) return false;

                TIPortal.GroupUI.FillddList(ddlGroupList, lic);
                currentGroupItem = lic.FindByValue(grSelectedValue);
                if (currentGroupItem != null)
                    ddlGroupList.SelectedIndex = ddlGroupList.Items.IndexOf(currentGroupItem);
                else
                {
                    ddlGroupList.SelectedIndex = 0;
                    grSelectedValue = ddlGroupList.SelectedValue;
                    licUser = TIPortal.GroupUI.GetUserList(grSelectedValue);
                    IsChangeUserList = true;
                }
            }
            // The user selection is restored by value when it is still present; otherwise the
            // first user is selected.
            if (IsChangeUserList)
            {
                string usrSelectedValue = ddlUserList.SelectedValue;
                TIPortal.GroupUI.FillddList(ddlUserList, licUser);
                currentUserItem = licUser.FindByValue(usrSelectedValue);
                if (currentUserItem != null)
                    ddlUserList.SelectedIndex = ddlUserList.Items.IndexOf(currentUserItem);
                else
                    ddlUserList.SelectedIndex = 0;
            }
            if (IsCallback)
            {
                System.Xml.XmlAttribute newXmlAttr = xmlDoc.CreateAttribute("bChange");
                // bChange is "1" when either drop-down was refilled, so a callback client can tell
                // its lists are stale.
                if (IsChangeGroupList || IsChangeUserList)
                    newXmlAttr.Value = "1";
                else
                    newXmlAttr.Value = "0";
                newChild.Attributes.Append(newXmlAttr);
            }

            // Index 0 means all users: the loop runs from 0 to Count-1. Any other index shows just
            // that user; for example, with 5 items and index 3 the loop runs from 3 to 3 only.
            int i = ddlUserList.Items.Count;
            if (ddlUserList.SelectedIndex != 0)
                i = ddlUserList.SelectedIndex + 1;

            // GetHeader adds the column definitions to licHeader. IndexOf below returns the first
            // item equal in Text and Value, which is that column's position.
            ColumnsList.GetHeader(licHeader);
            object[] UserState;
            object[] UserAttr;
            System.Web.UI.WebControls.ListItemCollection licVC = lbVC.Items;
            for (int j = ddlUserList.SelectedIndex;j < i;j++)
            {
                UserState = null;
                UserAttr = null;
                // Items with an empty Value are skipped and produce no Person element.
                if (ddlUserList.Items[j].Value != "")
                {
                    // GetUserState fills the two arrays that AppendAttr reads by fixed index.
                    TIIdentity.TIService().GetUserState(ddlUserList.Items[j].Value, out UserState, out UserAttr);
                    // xmlNodePerson must be set before AppendAttr runs, because every column
                    // writes to it.
                    xmlNodePerson = xmlDoc.CreateNode(System.Xml.XmlNodeType.Element, "Person", null);
                    newChild.AppendChild(xmlNodePerson);
                    // Columns follow lbVC order. A list box item that matches no header gives
                    // index -1, which reaches AppendAttr's final branch and writes nothing.
                    for(int k=0;k<licVC.Count;k++)
                        AppendAttr(UserState, UserAttr, licHeader.IndexOf(licVC[k]));
                }
            }
            StringReader sr;
            // The whole document is parsed into ds, whose tables are inferred from the Persons and
            // Person elements and their attributes.
            sr = new System.IO.StringReader(xmlDoc.OuterXml);
            ds.ReadXml(sr);
            return true;
        }

        /// <summary>
        /// Searches the root of xmlDocAttr for UserAttrItem children first, then AdvAttr children,
        /// and returns the inner text of the first one whose GUID attribute equals strGuid. It
        /// returns an empty string when nothing matches, and relies on AppendAttr having loaded
        /// xmlDocAttr first.
        /// </summary>
        private string GetAttr(string strGuid)
        {
            string[] nodes = new string[2] { "UserAttrItem", "AdvAttr" };
            System.Xml.XmlNode parentNode = xmlDocAttr.DocumentElement;
            for (int j = 0; j < nodes.Length; j++)
            {
                System.Xml.XmlNodeList node_children = parentNode.SelectNodes(nodes[j]);
                foreach (System.Xml.XmlNode node_child in node_children)
                {
                    System.Xml.XmlNode temp = node_child.Attributes.GetNamedItem("GUID");
                    if (temp != null && temp.Value == strGuid)
                        return node_child.InnerText;
                }
            }
            return "";
        }
   }

    public class ColumnsList
    {
        /// <summary>
        /// Appends 35 items in a fixed order whose positions are the nColl values AppendAttr
        /// handles, 0 to 34. Text is the localized header and Value is the key used as the XML
        /// attribute name. A null collection is ignored.
        /// </summary>
        public static void GetHeader(System.Web.UI.WebControls.ListItemCollection licHeader)
        {
            if (licHeader != null)
            {
                string kl_Name = "Name";
                string kl_Group = "Group";
                string kl_State = "State";
                string kl_Autorization = "Autorization";
                string kl_LogonIP = "LogonIP";
                string kl_StartSess = "StartSess";
                string kl_DaysOfPrevSess = "DaysOfPrevSess";
                string kl_Perioc = "TraffEx";
                string kl_CreditSumma = "Price";
                string kl_PrepaySumma = "Cash";
                string kl_Traffic = "Traffic";
                string kl_TotalSumma = "Summa";
                string kl_TimeWork = "TimeWork";
                string kl_TotalPriceTime = "PriceTime";
                string kl_TotalTimeSumma = "TimeSumma";
                string kl_Balans = "Balans";
                string kl_Speed = "Speed";
                string kl_SpeedPack = "SpeedPack";
                string kl_RxBytes = "RxBytes";
                string kl_TxBytes = "TxBytes";
                string kl_RxPackets = "RxPackets";
                string kl_TxPackets = "TxPackets";
                string kl_RxCacheBytes = "RxCacheBytes";
                string kl_RxMailBytes = "RxMailBytes";
                string kl_TxMailBytes = "TxMailBytes";
                string kl_CMailMessages = "CMailMessages";
                string kl_AgentVer = "AgentVer";
                string kl_LastLogonTime = "LastLogonTime";
                string kl_LastLogoffTime = "LastLogoffTime";
                string kl_LastTrafActive = "LastTrafActive";
                string kl_MessPopup = "MessPopup";
                string kl_MsgSendTime = "MsgSendTime";
                string kl_AccessTime = "AccessDate";
                string kl_Attr1 = "Attr1";
                string kl_Attr2 = "Attr2";

                // Inserting or reordering an entry shifts every later index and breaks its match
                // with AppendAttr's branches.
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderName, kl_Name));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderGroup, kl_Group));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderState, kl_State));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderAutoriz, kl_Autorization));                
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderStartSess, kl_StartSess));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderClientIP, kl_LogonIP));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderDaysOfPrevSess, kl_DaysOfPrevSess));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderTraffEx, kl_Perioc));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderPrice, kl_CreditSumma));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderCash, kl_PrepaySumma));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderTraff, kl_Traffic));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderSumma, kl_TotalSumma));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderTimeWork, kl_TimeWork));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderPriceTime, kl_TotalPriceTime));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderTimeSumma, kl_TotalTimeSumma));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderBalans, kl_Balans));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderSpeed, kl_Speed));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderSpeedPack, kl_SpeedPack));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderRxBytes, kl_RxBytes));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderTxBytes, kl_TxBytes));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderRxPackets, kl_RxPackets));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderTxPackets, kl_TxPackets));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderRxCacheBytes, kl_RxCacheBytes));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderRxMailBytes, kl_RxMailBytes));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderTxMailBytes, kl_TxMailBytes));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderCMailMessages, kl_CMailMessages));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderAgentVer, kl_AgentVer));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderLastLogonTime, kl_LastLogonTime));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderLastLogoffTime, kl_LastLogoffTime));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderLastTrafActive, kl_LastTrafActive));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderMessPopup, kl_MessPopup));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderMsgSendTime, kl_MsgSendTime));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderAccessDate, kl_AccessTime));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderAttr1, kl_Attr1));
                licHeader.Add(new System.Web.UI.WebControls.ListItem(Resources.tiportal.AdminMonitor_HeaderAttr2, kl_Attr2));
            }            
        }
    }    
}
