/*
 * Classifies the pieces the lexer splits source text into, including comments, blanks, line ends,
 * three string forms, numbers and error cases. A second enum tags tokens as literals, keywords,
 * terms, identifiers or output.
 */
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    internal enum DbfWordType
    {
        Unknown = 0,
        ErrorFeedWithoutNewLine,
        Error2Slash,
        ErrorUnbalancedLiteral,
        Comment,
        Word,
        Term,
        Blank,
        Eol,
        String1,
        String2,
        String3,
        Numeric,
        Text,
        PreProcessor,
        Eof
    }

    /// <summary>
    /// Non is the first member, so it is the default value of an uninitialised DbfTokenType.
    /// </summary>
    internal enum DbfTokenType
    {
        Non,
        Literal,
        Literal2,
        KeyWord,
        Term,
        Ident,
        OutPut,
        String,
        LString
    }
}
