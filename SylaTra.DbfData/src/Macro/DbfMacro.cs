/*
 * Holds pieces the macro parser uses. A function parameter node pairs an identifier term with an
 * expression and links to the next parameter, an error keeps its message and the word it concerns,
 * and an error list gathers them.
 */
using System.Collections.Generic;
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Drawing.Design;

namespace SylaTra.DbfData.Macro
{    
    internal class DbfFunctionParameter
    {
        public DbfTerm Ident;
        public DbfExpr AsExpr;

        public DbfFunctionParameter Next = null;

        public DbfFunctionParameter() { }
        public DbfFunctionParameter(DbfTerm ident, DbfExpr asExpr)
        {
            Ident = ident;
            AsExpr = asExpr;
        }

    }

    public class MacroError
    {
        internal DbfWord Word;
        public string Message;

        internal MacroError(string message, DbfWord word)
        {
            Message = message;
            Word = word;
        }
        public override string ToString()
        {
            return base.ToString();
        }
    }

    public class MarcoErrors : List<MacroError>
    {
        internal void Add(string message, DbfWord word)
        {
            MacroError newError = new MacroError(message, word);
            base.Add(newError);
        }

        public override string ToString()
        {
            if (this.Count > 0)
            {
                string errors = "";
                for (int i = 0; i < Count; i++)
                {
                    MacroError err = this[i];
                    // Messages are joined with CRLF between them, with none before the first.
                    errors += (i == 0 ? "" : "\r\n") + err.Message;
                }
                return errors;
            }
            // An empty list falls back to the type name from the base ToString.
            return base.ToString();
        }

    }
}
