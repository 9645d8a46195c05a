/*
 * Enumerates the instructions compiled expressions run as: pushing a value, arithmetic, logic and
 * comparison operators, jumps, IIf markers, parameter counting, calls, field reads and writes,
 * assignment and return.
 */
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    internal enum PseudoCode
    {
        /// <summary>
        /// Error is zero, so an uninitialised instruction slot reads as Error rather than as Nop.
        /// </summary>
        Error = 0,
        Nop, //No operation
        PushObject,
        Plus,
        Minus,
        Mul,
        Div,
        UMinus,
        And,
        Or,
        Not,
        Equal,
        NotEqual,
        SoftEqual,
        Greate,
        GreateEqual,
        Less,
        LessEqual,
        IIf,
        IIfBegin,
        IIfComma,
        IIfEnd,
        Jump,
        JumpFalse,
        ParamsBegin,
        ParamsEnd,
        ParamsIncrease,
        ParamsCount,
        ParamsCount0,
        Call,
        GetField,
        SetField,
        True,
        False,
        Assign,
        Ret,
        Like,
        CreateDataBase
    }
}
