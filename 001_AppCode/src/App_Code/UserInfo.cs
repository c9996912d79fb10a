/*
 * Turns numeric codes for billing type, block reason, user state, access type and session state
 * into display text from the tiportal resources. Each method is a static lookup with no shared
 * state. A code outside a method's known cases yields an empty string rather than an error.
 */
using System;
using TrafInsp;

/// <summary>
/// Summary description for PubFunc
/// </summary>
namespace TIPortal
{
    /// <summary>
    /// Holds only static methods, so callers use it without an instance.
    /// </summary>
    public class PubFunc
    {
        /// <summary>
        /// Codes 0 to 3 map to the matching UserDefault_TarifBillTypeInfo string; for example, 2
        /// gives UserDefault_TarifBillTypeInfo2, while 4 or -1 give "".
        /// </summary>
        public static string BillTypeAsStr(int BillTypeCode)
        {
            String res = "";
            switch (BillTypeCode)
            {
                case 0:
                    res = Resources.tiportal.UserDefault_TarifBillTypeInfo0;
                    break;
                case 1:
                    res = Resources.tiportal.UserDefault_TarifBillTypeInfo1;
                    break;
                case 2:
                    res = Resources.tiportal.UserDefault_TarifBillTypeInfo2;
                    break;
                case 3:
                    res = Resources.tiportal.UserDefault_TarifBillTypeInfo3;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Codes 0 to 19 each map to the UserDefault_BlockReasonInfo string with the same number,
        /// and any other code returns "".
        /// </summary>
        public static string BlockReasonAsStr(int BlockReasonCode)
        {
            String res = "";
            switch (BlockReasonCode)
            {
                case 0:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo0;
                    break;
                case 1:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo1;
                    break;
                case 2:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo2;
                    break;
                case 3:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo3;
                    break;
                case 4:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo4;
                    break;
                case 5:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo5;
                    break;
                case 6:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo6;
                    break;
                case 7:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo7;
                    break;
                case 8:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo8;
                    break;
                case 9:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo9;
                    break;
                case 10:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo10;
                    break;
                case 11:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo11;
                    break;
                case 12:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo12;
                    break;
                case 13:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo13;
                    break;
                case 14:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo14;
                    break;
                case 15:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo15;
                    break;
                case 16:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo16;
                    break;
                case 17:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo17;
                    break;
                case 18:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo18;
                    break;
                case 19:
                    res = Resources.tiportal.UserDefault_BlockReasonInfo19;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Codes 0 to 2 map to UserDefault_UserStateInfo0 to 2, and other codes return "".
        /// </summary>
        public static string UserStateAsStr(int UserStateCode)
        {
            String res = "";
            switch (UserStateCode)
            {
                case 0:
                    res = Resources.tiportal.UserDefault_UserStateInfo0;
                    break;
                case 1:
                    res = Resources.tiportal.UserDefault_UserStateInfo1;
                    break;
                case 2:
                    res = Resources.tiportal.UserDefault_UserStateInfo2;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Derives the state from a block reason rather than a state code, using the same three
        /// strings. Any nonzero reason gives UserStateInfo0. Reason 0 gives UserStateInfo1, or
        /// UserStateInfo2 when IsCredit is true, which matches UserStateAsStr(2).
        /// </summary>
        public static string UserStateAsStr(int UserBlockReasonCode, bool IsCredit)
        {
            String res = "";
            if (UserBlockReasonCode == 0)
            {
                if (!IsCredit)
                    res = Resources.tiportal.UserDefault_UserStateInfo1;
                else
                    res = Resources.tiportal.UserDefault_UserStateInfo2;
            }
            else
                res = Resources.tiportal.UserDefault_UserStateInfo0;
            return res;
        }

        /// <summary>
        /// Codes 0 to 2 map to UserDefault_UserAccessTypeInfo0 to 2, and anything else yields "".
        /// </summary>
        public static string UserAccessTypeAsStr(int UserAccessTypeCode)
        {
            String res = "";
            switch (UserAccessTypeCode)
            {
                case 0:
                    res = Resources.tiportal.UserDefault_UserAccessTypeInfo0;
                    break;
                case 1:
                    res = Resources.tiportal.UserDefault_UserAccessTypeInfo1;
                    break;
                case 2:
                    res = Resources.tiportal.UserDefault_UserAccessTypeInfo2;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Session states 0 to 2 use the Rep_SessStateInfo strings rather than the UserDefault set,
        /// and other values return "".
        /// </summary>
        public static string SessStateAsStr(int SessStateCode)
        {
            String res = "";
            switch (SessStateCode)
            {
                case 0:
                    res = Resources.tiportal.Rep_SessStateInfo0;
                    break;
                case 1:
                    res = Resources.tiportal.Rep_SessStateInfo1;
                    break;
                case 2:
                    res = Resources.tiportal.Rep_SessStateInfo2;
                    break;
            }
            return res;
        }
    }
}
