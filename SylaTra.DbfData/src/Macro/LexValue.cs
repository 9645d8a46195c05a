/*
 * Bundles the possible payloads of one parser value: raw text in vstr, or one syntax node of
 * expression, statement, word, term or function-term type.
 */
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    internal struct LexValue
    {
        public string vstr;
        internal DbfExpr expr;
        internal DbfCommandStatment stmt;
        internal DbfWord word;
        internal DbfTerm term;
        internal DbfTermFunction termfunc;
    }
}
