/*
 * Small option enums for columns and keys. In each, the zero member is the value a field takes
 * when nothing sets it, except PrimaryKeyType, where zero is Primary and Undefined comes last.
 */
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    internal enum DbfNullable
    {
        Undefine = 0,
        Null,
        NotNull
    }

    internal enum DbfOptimaze
    {
        Empty = 0,
        NoOptimaze
    }

    internal enum FieldNoCpTrans
    {
        Undefined = 0,
        NoCodePageTrans
    }

    internal enum PrimaryKeyType
    {
        Primary = 0,
        Unique,
        UniqueCollate,
        Undefined
    }
}
