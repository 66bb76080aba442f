// Stand-in for COM ADO (ADODB): the enumerations its callers name, with ADO's values.
namespace ADODB
{
    public enum DataTypeEnum
    {
        adTinyInt = 16, adSmallInt = 2, adInteger = 3, adBigInt = 20,
        adUnsignedTinyInt = 17, adUnsignedSmallInt = 18, adUnsignedInt = 19, adUnsignedBigInt = 21,
        adSingle = 4, adDouble = 5, adCurrency = 6, adDecimal = 14, adNumeric = 131, adVarNumeric = 139,
        adBoolean = 11, adError = 10, adVariant = 12, adIUnknown = 13, adGUID = 72,
        adDate = 7, adDBDate = 133, adDBTime = 134, adDBTimeStamp = 135, adFileTime = 64,
        adBSTR = 8, adChar = 129, adVarChar = 200, adLongVarChar = 201, adWChar = 130, adVarWChar = 202, adLongVarWChar = 203,
        adBinary = 128, adVarBinary = 204, adLongVarBinary = 205, adArray = 0x2000,
    }

    /// <summary>
    /// This stub names only the static cursor. ADO also defines unspecified, forward-only, keyset
    /// and dynamic cursors.
    /// </summary>
    public enum CursorTypeEnum { adOpenStatic = 3 }

    public enum LockTypeEnum { adLockReadOnly = 1, adLockOptimistic = 3 }

    public enum ObjectStateEnum { adStateClosed = 0, adStateOpen = 1 }

    public enum CursorOptionEnum { adAddNew = 0x1000400, adDelete = 0x1000800, adUpdate = 0x1008000 }

    public enum FieldAttributeEnum { adFldUpdatable = 0x4, adFldRowID = 0x100 }
}
