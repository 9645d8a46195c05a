/*
 * Represents one parsed term with its token, optional value and source word; Next links terms into
 * a singly linked list.
 */
using System.Drawing.Design;

namespace SylaTra.DbfData.Macro
{
    internal class DbfTerm
    {
        public Tokens token;
        public object value;
        public DbfWord word;
        public DbfTerm Next = null;

        public DbfTerm() { }
        public DbfTerm(Tokens tk)
        {
            token = tk;
        }
        public DbfTerm(Tokens tk, DbfWord wrd)
        {
            token = tk;
            word = wrd;
        }
        public DbfTerm(Tokens tk, string val, DbfWord wrd)
        {
            token = tk;
            word = wrd;
            value = val;
        }

        public void MakeDotList(DbfTerm term)
        {
            // Joins values with a dot: a term with value a, given a term with value b, ends with
            // a.b.
            value = value + "." + term.value;
        }
        public void MakeList(DbfTerm term)
        {
            // Walks from this term to the tail on every call and appends the given term there.
            DbfTerm list = this;
            while (list.Next != null)
            {
                list = list.Next;
            }
            list.Next = term;
        }
        public override string ToString()
        {
            return token.ToString() + " " + value;
        }
    }

}
