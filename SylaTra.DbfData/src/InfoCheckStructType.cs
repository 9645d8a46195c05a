/*
 * Kinds of change a structure check can report or apply.
 */
using SylaTra.DbfData;

namespace SylaTra.DbfData
{
    public enum InfoCheckStructType
    {
        DeleteField = 0,
        DeleteIndex,
        Trancate,
        ConvertToString
    }
}
