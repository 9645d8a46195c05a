/*
 * Scanner contract for the shift-reduce parser: yylex returns token codes, while yylval and yylloc
 * carry each token's value and location.
 */
namespace SylaTra.DbfData.Macro.ShiftReduce
{
	internal abstract class IScanner<YYSTYPE, YYLTYPE> where YYLTYPE : IMerge<YYLTYPE>
	{
		public YYSTYPE yylval;

		public abstract YYLTYPE yylloc { get; set; }

		public abstract int yylex();

		public virtual void yyerror(string format, params object[] args)
		{
		}
	}
}
