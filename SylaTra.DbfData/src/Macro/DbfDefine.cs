/*
 * Pairs a public name with a list of DbfWord items and a DbfExpr. The Words getter creates the
 * list on first read, so it never returns null.
 */
using SylaTra.DbfData;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    class DbfDefine
    {
        public string Name;
        List<DbfWord> _Words;
        internal DbfExpr Expr;
        public List<DbfWord> Words
        {
            get
            {
                if (_Words == null)
                    _Words = new List<DbfWord>();
                return _Words;
            }
        }
    }
}
