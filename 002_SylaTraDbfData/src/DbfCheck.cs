using System;
using System.Windows.Forms;

namespace SylaTra.DbfData
{
    /// <summary>
    /// Error and Worning are bits 1 and 2; ErrorAndWorning (3) is their OR. The enum has no [Flags]
    /// attribute, so other combinations have no name.
    /// </summary>
    public enum CheckInfoType
    {
        None = 0,
        Error = 1,
        Worning = 2,
        ErrorAndWorning = 3,
    }
    /// <summary>
    /// Codes 2 to 5 concern table structure and 6 to 9 concern index tags; 0 is none and 1 an
    /// exception.
    /// </summary>
    public enum CheckInfo
    {
        None                            = 0,
        Exception                       = 1,

        //table structure
        FieldDataTrancate               = 2,
        FieldDataConvert                = 3,
        FieldDataClear                  = 4,
        FieldNameDuplicate              = 5,

        //tag
        IndexKeyExpressionEmpty         = 6,
        IndexKeyExpressionSyntaxError   = 7,
        IndexForExpressionSyntaxError   = 8,
        IndexForExpressionTypeError     = 9,
    }
}
