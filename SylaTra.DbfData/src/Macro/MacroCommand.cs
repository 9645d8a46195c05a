/*
 * Models parsed statements. The base pairs a command kind with its words, module and token, and
 * the derived statement adds an expression and an included module.
 */
using System.Collections.Generic;
using System.Drawing.Design;

namespace SylaTra.DbfData.Macro
{
    internal class DbfCommandStatment
    {
        public List<DbfWord> Words;
        public DbfModule Module;

        internal DbfCommands Command = DbfCommands.Unknown;
        public Tokens Token = Tokens.ERROR;

        internal DbfCommandStatment(DbfCommands command)
        {
            Command = command;
        }

        public override string ToString()
        {
            return Command.ToString();
        }
    }

    internal class DbfStatment : DbfCommandStatment
    {
        public DbfExpr Expr;
        public DbfModule IncludedModule = null;

        public DbfStatment()
            : base(DbfCommands.Expression)
        {
            // A bare statement keeps token ERROR, one built from an expression is marked
            // EXPRESION, and the internal constructors keep the base token ERROR.
            Token = Tokens.ERROR;
        }

        public DbfStatment(DbfExpr expr)
            : base(DbfCommands.Expression)
        {            
            Token = Tokens.EXPRESION;
            Expr = expr;
        }

        internal DbfStatment(DbfCommands command, DbfExpr expr)
            : base(command)
        {
            Expr = expr;
        }

        internal DbfStatment(DbfCommands command, DbfTerm term)
            : base(command)
        {
            // A single term is wrapped in a new expression, so this form still has an Expr.
            Expr = new DbfExpr(term);
        }

        public override string ToString()
        {
            string str = base.ToString() + " " + Token.ToString();
            return str;
        }
    }

    
    
}
