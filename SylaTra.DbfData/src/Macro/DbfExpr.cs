/*
 * Expression nodes form a binary tree through left and right, chain sibling expressions through
 * next, or instead wrap a single term, in which case printing defers entirely to that term.
 */
namespace SylaTra.DbfData.Macro
{
    class DbfExpr : DbfTerm
    {
        public DbfTerm      term;
        public DbfExpr      left,
                            right,
                            next;

        public DbfExpr(Tokens tk)
            : base(tk)
        {
        }
        public DbfExpr(Tokens tk, DbfWord wrd)
            : base(tk, wrd)
        {
        }
        public DbfExpr(Tokens tk, string val, DbfWord wrd)
            : base(tk, val, wrd)
        {
        }
        public DbfExpr(Tokens tk, DbfWord wrd, DbfExpr eleft, DbfExpr eright)
            : base(tk, wrd)
        {
            left = eleft;
            right = eright;
        }
        public DbfExpr(Tokens tk, DbfWord wrd, DbfExpr eright)
            : base(tk, wrd)
        {
            right = eright;
        }
        /// <summary>
        /// The wrapping constructors leave token, left and right unset, so ToString takes the term
        /// branch.
        /// </summary>
        public DbfExpr(DbfTerm term)
        {
            this.term = term;
        }
        public DbfExpr(DbfTermFunction term)
        {
            this.term = term;
        }

        /// <summary>
        /// True only for an EQUAL node whose left operand is an IDENT node; the right side is not
        /// checked.
        /// </summary>
        public bool IsAssignExpr()
        {
			if ((token == Tokens.EQUAL) && (left != null) && (left.token == Tokens.IDENT))
				return(true);
			return(false);
        }

        public override string ToString()
        {
            if(term != null)
                return (term.ToString());

            // A missing operand prints as this node's value, so a node with neither operand prints
            // its value on both sides of the token name.
            string s = (left != null ? left.ToString() : value) + " " + token.ToString() + " " + (right != null ? right.ToString() : value);

            // For numeric literals the built string is discarded and only the value is returned.
            switch (token)
            {
                case Tokens.INTEGER:
                case Tokens.DOUBLE:
                    s = value.ToString();
                    break;
            }
            return (s);
        }
    }
}
