/// <summary>
/// Типизированный набор имен виртуальных счетчиков
/// </summary>
public class VirtualCounter
{
    /// <summary>
    /// No state is created; the class only serves as a holder for the constants below.
    /// </summary>
    public VirtualCounter()
    {
    }

    #region Константы типов и элементов

    /// <summary>
    /// String names used alongside the counter identifiers below.
    /// </summary>
    public const string TypeList = "TypeList";
    public const string AttributeName = "VirtCntGuid";

    /// <summary>
    /// Fixed identifiers for the aggregate entries, kept as braced GUID strings.
    /// </summary>
    public const string AllClientGuid = "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}";
    public const string AllSelectedClientGuid = "{CE0486A1-B216-4773-BA98-AC9CD3C31091}";
    public const string AllGroupGuid = "{04148472-37F5-4B8C-AE21-DC56C255D862}";
    public const string AllSelectedGroupGuid = "{C2560834-EC5D-431D-B711-04A09AB39BCB}";
    public const string AllControlCounterGuid = "{B0F9BE88-FC7D-44DA-9503-53EE977E5447}";
    public const string AllSelectedExternalCounterGuid = "{B783E85C-0B57-4014-A6F8-69BD9BE40A11}";
    public const string AllSelectedExternalInfoGuid = "{99F18193-2C82-4A96-979B-78329F05006E}";

    /// <summary>
    /// Type codes are stored as strings. Codes "0" to "2" are the single-item kinds, and "3" to "9"
    /// are the aggregate kinds whose members use one of those three codes.
    /// </summary>
    public const string ClientCounter = "0";
    public const string GroupCounter = "1";
    public const string ExternalCounter = "2";
    public const string AllClientCounter = "3";
    public const string AllSelectedClientCounter = "4";
    public const string AllGroupCounter = "5";
    public const string AllSelectedGroupCounter = "6";
    public const string AllControlCounter = "7";
    public const string AllSelectedExternalCounter = "8";
    public const string AllSelectedExternalInfoCounter = "9";
    #endregion // Константы типов и элементов
}
/*
AllClient ============ 3
      Client  ======== 0
AllSelectedClient ==== 4
      SelectedClient == 0
AllGroup ============= 5
      Group ========== 1 
AllSelectedGroup ===== 6
      SelectedGroup == 1
AllControlCounter ==== 7
      ControlCounter = 0
AllSelectedExternalCounter == 8
      SelectedExternal == 2 
AllSelectedExternalInfoCounter == 9
      SelectedExternalInfo == 0
*/
