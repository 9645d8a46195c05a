/*
 * Gives the parser's terminal symbols fixed numbers starting at 1, covering operators, brackets,
 * literals, identifiers and error tokens. The IMerge interface lets a value type combine itself
 * with the value before it.
 */
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    internal enum Tokens
    {
        /// <summary>
        /// The lower-case error, upper-case ERROR and TK_ERROR are three separate members with
        /// values 1, 12 and 54.
        /// </summary>
        error = 1,
        EOF = 2,
        FUNCTION_CALL = 3,
        AMPERSANT = 4,
        STRING_OR_ARRAY = 5,
        SEMICOLON = 6,
        EVAL = 7,
        PLUSPLUS = 8,
        MINUSMINUS = 9,
        ALIASOP = 10,
        CBMARKER = 11,
        ERROR = 12,
        IDENT = 13,
        DOTIDENT = 14,
        LP = 15,
        RP = 16,
        FLP = 17,
        FRP = 18,
        PLP = 19,
        PRP = 20,
        COMMA = 21,
        EXPRESION = 22,
        COLON = 23,
        PLUS = 24,
        MINUS = 25,
        MUL = 26,
        DIV = 27,
        UMINUS = 28,
        POUND = 29,
        UPLUS = 30,
        DOT = 31,
        SOBAKA = 32,
        INTEGER = 33,
        DOUBLE = 34,
        LITERAL = 35,
        AND = 36,
        OR = 37,
        TRUE = 38,
        FALSE = 39,
        QUESTION = 40,
        BACKSLASH = 41,
        HEX = 42,
        EQUAL = 43,
        LE = 44,
        GE = 45,
        LESS = 46,
        GREATE = 47,
        NOT = 48,
        NOTEQUAL = 49,
        LIKE = 50,
        /// <summary>
        /// maxParseToken sits between LIKE and WHITE, with value 51. WHITE, COMMENT, CrLf and the
        /// members after them are numbered above it.
        /// </summary>
        maxParseToken = 51,
        WHITE = 52,
        COMMENT = 53,
        TK_ERROR = 54,
        CrLf = 55,
        EOL = 56,
        ASSIGN = 57,
        SOFTEQUAL = 58,
        BACKS = 59
    }
}

namespace SylaTra.DbfData.Macro.ShiftReduce
{
    /// <summary>
    /// Merge takes the previous YYLTYPE and returns a YYLTYPE.
    /// </summary>
    internal interface IMerge<YYLTYPE>
    {
        YYLTYPE Merge(YYLTYPE last);
    }
}
