/*
 * Lists the keyword and operator kinds the macro lexer distinguishes, from control words such as
 * If, Do, While and Case to operators, brackets and literal truth values.
 */
using System;
using SylaTra.DbfData.Macro.ShiftReduce;

namespace SylaTra.DbfData.Macro
{
    internal enum DbfTokens
    {
        /// <summary>
        /// Non is zero, so an uninitialised DbfTokens means no token. Every later member is
        /// numbered by its place in the list, so inserting a member renumbers every member after
        /// it.
        /// </summary>
        Non = 0,
        BlankSpace,
        Ident,
        Parameters,
        Local,
        If,
        EnfIf,
        Set,
        Talk,
        Off,
        Greate,
        GreateEqual,
        Less,
        LessEqual,
        And,
        Or,
        Private,
        All,
        OutPut,
        OutPut2,
        Return,
        On,
        Error,
        Case,
        Function,
        Procedure,
        LP,
        RP,
        Comma,
        SignLike,
        Plus,
        Minus,
        Assign,
        Else,
        To,
        Not,
        Do,
        True,
        Flase,
        Iif,
        Fields,
        Cursor,
        Coverage,
        Escape,
        Store,
        EvalExpr,
        Define,
        Window,
        While,
        EndDo,
        EndCase,
        OtherWise,
        Select,
        From,
        Where,
        Into,
        Array,
        For,
        EndFor,
        EndFunction,
        Locate,
        Mult,
        Sub,
        Sabaka,
        Public,
        Close,
        Databases
    }
}
