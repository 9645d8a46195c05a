/*
 * Hands the parser a list of words that have already been tokenized, instead of scanning
 * characters. SetSource must run before yylex; it stores the source text and word list and resets
 * the position. Each yylex call passes the next word's token and source text through yylval, then
 * returns EOF after the last word. On a parse error, yyerror adds the current word to the module's
 * error list when there is a module, and otherwise throws with the word's position.
 */
using System;
using System.Collections.Generic;
using SylaTra.DbfData.Macro.ShiftReduce;

namespace SylaTra.DbfData.Macro
{
	internal abstract class ScanBase : IScanner<LexValue, LexLocation>
	{
		private LexLocation __yylloc;

		public override LexLocation yylloc
		{
			get
			{
				return __yylloc;
			}
			set
			{
				__yylloc = value;
			}
		}
	}


  internal class XBaseScanner : ScanBase
	{
    private DbfModule Module;
    private List<DbfWord> Words;
    private int currentWord;
    private string Text;

    public DbfWord errorWord;

    public XBaseScanner(DbfModule module)
		{
			Module = module;
		}

    private void SetLocation()
    {
    }

    internal void SetSource(ref string text, ref List<DbfWord> words)
		{
      Words = words;
      currentWord = 0;
      Text = text;
		}

    public override Int32 yylex()
		{
      if (currentWord == Words.Count)
        return (Int32)Tokens.EOF;

      DbfWord word = Words[currentWord];
      yylval.vstr = "";
      // A word with a negative Offset has no text in the source, so vstr stays empty for it.
      if( word.Offset >= 0 )
        yylval.vstr = Text.Substring(word.Offset, word.Length);

      yylval.word = word;
      currentWord++;
      return (Int32)word.Token;
		}

    public override void yyerror(string s, params object[] a)
		{ 
      errorWord = yylval.word;
			if (Module != null)
			{
				Module.Errors.Add(s, errorWord);
				return;
			}
      // With no module to collect errors, the message gives the word's line, start within the line
      // and length, plus its source text when it has an offset.
      string msg = s + "\r\n line: " + errorWord.Line + " start: " + errorWord.LineOffset + " len: " + errorWord.Length;
      if( errorWord.Offset >= 0 )
        msg += "\r\n\r\nSource:" + Text.Substring(errorWord.Offset, errorWord.Length);
      throw new DbfException(msg);
		}
	}

	internal class DbfWord
	{
		public Int32 Line;
		public Int32 LineOffset;
		public Int32 Offset;
		public Int32 Length;
		public DbfDefine Define;

		public Tokens Token = Tokens.ERROR;
		public DbfWordType Type;

		public DbfWord(DbfWordType type, Int32 line, Int32 offset, Int32 len)
		{
			Line = line;
			Type = type;
			Offset = offset;
			Length = len;
		}

		public override string ToString()
		{
			return Type + " " + Token + " : " + Length + " line: " + Line + " : " + LineOffset;
		}
	}
}
