/*
 * Flag enums for the Wait command's NOWAIT and CLEAR options; zero means the option was not given.
 */
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    internal enum WaitNoWait
    {
        Undefined = 0,
        NoWait
    }

    internal enum WaitClear
    {
        Undefined = 0,
        Clear,
        NoClear
    }
}
