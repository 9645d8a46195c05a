/*
 * Splits macro source text into words and then gives each word a token. GetWord scans one word at
 * a given offset and reports its type and length. It uses BeginOfStatment to recognise comments,
 * text lines and preprocessor marks, which count only at the start of a line. _GetOneLineStatment
 * collects the non-blank words of one line, and _GetOneStatment joins lines continued by a
 * trailing semicolon. ValidateTokens then maps numbers, literals, operators and words to Tokens,
 * merging two-character operators along the way; the keyword table is static and built on first
 * lookup.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Collections.Generic;

namespace SylaTra.DbfData.Macro
{
	internal  class KeyWords
	{
		static public List<string> IDENTDS = new List<string> ();
		/// <summary>
		/// Adds a name only once; the shared static list is not locked.
		/// </summary>
		static public void AddIdent (string name )
		{
			int i = IDENTDS.IndexOf (name);
			if ( i == -1 )
				IDENTDS.Add (name);
		}
		static private Dictionary<string, Tokens> keywords = new Dictionary<string, Tokens>(); 
		static private bool needInit = true;
		static public bool IsKeyWord(string name)
		{
			// The lock covers only the one-time table build; lookups after it run outside the
			// lock.
			lock ( keywords )
			{
				if ( needInit )
				{
					InitKeyWords ();
					needInit = false;
				}
			}
			// Lookup is case-sensitive against uppercase keys, so ValidateTokens uppercases words
			// before calling GetToken.
			return keywords.ContainsKey(name);            
		}
		static internal Tokens GetToken(string name)
		{
			if ( IsKeyWord(name) )
				return keywords [name];
			return Tokens.IDENT;
		}
		static private void InitKeyWords ()
		{
			// Dotted forms such as .T. and .AND. come from GetWord as whole words, so they are
			// matched here like plain keywords.
			keywords.Add(".F.", Tokens.FALSE);
			keywords.Add(".T.", Tokens.TRUE);
			keywords.Add(".NOT.", Tokens.NOT);
			keywords.Add(".AND.", Tokens.AND);
			keywords.Add(".OR.", Tokens.OR);
			keywords.Add("AND", Tokens.AND);
			keywords.Add("ERROR", Tokens.ERROR);
			keywords.Add("EVAL", Tokens.EVAL);
			keywords.Add("FALSE", Tokens.FALSE);
			keywords.Add("LIKE", Tokens.LIKE);
			keywords.Add("NOT", Tokens.NOT);
			keywords.Add("OR", Tokens.OR);
			keywords.Add("TRUE", Tokens.TRUE);
		}
		/// <summary>
		/// Terminators end a word, so the word loop in GetWord stops at a line break; '_' is
		/// absent and stays part of a word.
		/// </summary>
		static public bool IsTerm(char c)
		{                        
			switch (c)
			{
				case '!':
				case '"':
				case '#':
				case '$':
				case '%':
				case '&':
				case '\'':
				case '(':
				case ')':
				case '*':
				case '+':
				case ',':
				case '-':
				case '.':
				case '/':
				case ':':
				case ';':
				case '<':
				case '=':
				case '>':
				case '?':
				case '@':
				case '[':
				case '\\':
				case ']':
				case '^':
				case '`':
				case '{':
				case '|':
				case '}':
				case '~':
				case '\r':
				case '\n':
				case '\t':
				case ' ':
				case '\u000B':
					return true;
				default:
					return false;
			}
		}
		static public bool IsBlank(char c)
		{
			switch (c)
			{
				case ' ':case '\t':case '\r':case '\n':case '\u000B':
					return true;
				default:
					return false;
			}
		}
		internal static DbfWordType SkipLine(ref string s,ref int i ,ref int len,int slen,ref bool BeginOfStatment)
		{
			// Moves to the next line break without consuming it, then lets SkipEndOfLine take the
			// break itself.
			while ( i<slen )
			{
				if ( s[i] == '\r' || s[i] == '\n' )
					break;
				i++;
				len++;
			}
			return SkipEndOfLine(ref s, ref i, ref len,slen, ref BeginOfStatment);
		}
		static private DbfWordType SkipEndOfLine(ref string s,ref int i ,ref int len,int slen,ref bool BeginOfStatment)
		{
			// Any line break, valid or not, marks the start of a new statement.
			BeginOfStatment = true;
				if ( i<slen && s[i] == '\r' )
				{
					i++;
					len++;
					if ( i<slen && s[i] == '\n' )
					{
						i++;
						len++;
						return DbfWordType.Eol;
					}
					// A carriage return not followed by a line feed, or one at the end of the
					// text, is reported as an error.
					return DbfWordType.ErrorFeedWithoutNewLine;
				}
				else if ( i<slen && s[i] == '\n' )
				{
					i++;
					len++;
					return DbfWordType.Eol;
				}
			// Reached when no break is at i, such as at the end of the text.
			return DbfWordType.ErrorFeedWithoutNewLine;
		}
		/// <summary>
		/// i is passed by value, so the caller advances its own offset by the returned len.
		/// </summary>
		internal static DbfWordType GetWord(ref string s,int i,ref int len, ref bool BeginOfStatment,DbfWord prevWord)
		{
			if ( s==null || i>=s.Length)
			{
				BeginOfStatment = true;
				return DbfWordType.Eof;
			}

			len = 0;
			int slen = s.Length;
			#region Blanks
			// Only spaces and tabs group into a Blank; a vertical tab is a terminator and comes
			// back as a one-character Term.
			if ( s[i] == ' ' || s[i] == '\t' )
				while ( i<slen && (s[i]==' ' || s[i]=='\t') )
				{
					i++;
					len++;
				}
			if ( len >0 )
				return DbfWordType.Blank;
			#endregion
			else if ( s[i] == '\r' || s[i] == '\n' )
			{
				return SkipEndOfLine(ref s, ref i, ref len,slen, ref BeginOfStatment);
			}
			#region Comment `*...`
			else if ( BeginOfStatment && s[i] == '*' )
			{
				// A star opens a comment only as the first word of a line; elsewhere it reaches
				// the terminator case as an operator. The line break is left for the next call.
				while ( i<slen )
				{
					if ( s[i] == '\r' || s[i] == '\n' )
						break;
					i++;
					len++;
				}
				return DbfWordType.Comment;
			}
			#endregion
			#region Text `\...`
			else if ( s[i] == '\\' )
			{
				// At the start of a line the rest of the line is Text; elsewhere the backslash is
				// a one-character Term.
				if ( BeginOfStatment )
				{
					while ( i<slen )
					{
						if ( s[i] == '\r' || s[i] == '\n' )
							break;
						i++;
						len++;
					}
					return DbfWordType.Text;
				}
				i++;
				len++;
				BeginOfStatment = false;
				return DbfWordType.Term;
			}
			#endregion
			#region PreProcessor `# ...`
			else if ( s[i] == '#' )
			{
				// A pound sign away from the line start is not handled here and later becomes an
				// ordinary Term.
				if ( BeginOfStatment )
				{
					i++;len++;
					BeginOfStatment = false;
					return DbfWordType.PreProcessor;
				}
			}
			#endregion
			BeginOfStatment = false;
			#region DosComent `&&`
			if ( s[i] == '&' && i+1 <slen && s[i+1] == '&' )
			{
				while ( i<slen )
				{
					if ( s[i] == '\r' || s[i] == '\n' )
						break;
					i++;
					len++;
				}
				return DbfWordType.Comment;
			}
			#endregion
			#region Failed `//`
			else if ( s[i] == '/' && i+1 <slen && s[i+1] == '/' )
			{
				// Returned with len 0; _GetOneLineStatment stops on it.
				return DbfWordType.Error2Slash;
			}
			#endregion
			#region bpacket`[` 
			// A bracket right after a word is a subscript: A[1] gives A, [, 1, ]. A blank in
			// between does not change this, because prevWord skips blanks.
			if ( s[i] == '[' && prevWord != null && prevWord.Type == DbfWordType.Word )
			{
				i++;
				len++;
				return DbfWordType.Term;
			}
			#endregion
			#region Literal `'` `"` `[`...`]`
			if ( s[i] == '\'' || s[i] == '"' || s[i] == '[' )
			{
				char term = s[i];
				// A literal opened by [ is closed by ], so [abc] is a String3 of length 5.
				if ( term == '[' )term = ']';
				i++;
				len++;
				// The scan does not stop at line breaks, so an unclosed quote runs to the end of
				// the text before ErrorUnbalancedLiteral is returned.
				while ( i<slen && s[i]!=term )
				{
					i++;len++;
				}
				if ( i<slen && s[i]==term )
				{
					i++;len++;
					if ( term == '\'' )
						return DbfWordType.String1;
					else if ( term == '"' )
						return DbfWordType.String2;
					else
						return DbfWordType.String3;
				}
				return DbfWordType.ErrorUnbalancedLiteral;
			}
			#endregion
			#region `.` nnn `.` -- Numbers
			else if ( s[i] == '.' && i+1 <slen &&  char.IsNumber(s[i+1]) )
			{//Numeric
				// A leading dot followed by digits, such as .25, is a number.
				i++;
				len++;
				while ( i<slen && char.IsNumber(s[i]) )
				{
					i++;
					len++;
				}
				return DbfWordType.Numeric;
			}
			#endregion
			#region `.` xxx `.` -- logical constants `.NOT.` `.T.` `.F.` 
			else if ( s[i] == '.' )
			{
				string test = s[i]+"";
				i++;
				len++;
				// Gathers characters up to the next terminator; only a closing dot, as in .T. or
				// .AND., makes a Word.
				while ( i<slen && !(IsTerm(s[i]) || s[i]=='\r' || s[i]=='\n' ) )
				{
					test += s[i];
					i++;
					len++;
				}
				if ( i<slen && s[i] == '.' )
				{
					test += s[i];
					i++;
					len++;
					return DbfWordType.Word;
				}
				else 
				{
					// Otherwise only the dot is returned, as in A.B, and the text after it is
					// scanned again.
					len = 1;
					return DbfWordType.Term;
				}
			}
			#endregion
			#region `==`
			else if ( s[i] == '=' && i+1 < slen && s[i+1]=='=' )
			{
				// Only ==, => and =< are paired here; >=, <=, <>, != and := reach
				// ValidateTermToken as two terms and are merged there.
				i+=2;
				len +=2;
				return DbfWordType.Term;
			}
			#endregion
			#region if `=>` ==`>=` 
			else if ( s[i] == '=' && i+1 < slen && s[i+1]=='>' )
			{
				i+=2;
				len +=2;
				return DbfWordType.Term;
			}
			#endregion
			#region if `=<` == `<=` 
			else if ( s[i] == '=' && i+1 < slen && s[i+1]=='<' )
			{
				i+=2;
				len +=2;
				return DbfWordType.Term;
			}
			#endregion
			#region `\\`
			else if ( s[i] == '\\' && i+1 < slen && s[i+1]=='\\' )
			{
				i+=2;
				len +=2;
				return DbfWordType.Term;
			}
			#endregion
			#region Terms ' ^; // % - + / *  , ( ) > < . : = # $ & ! ? |  ^ ` } { ~
			else if ( IsTerm(s[i]) )
			{
				i ++;
                len ++;
				return DbfWordType.Term;
			}
			#endregion
			// test for hex digit
			else if ( s[i] == '0' && s.Length > i+1 )
				if (s[i+1] == 'x' || s[i+1] == 'X')
				{
					// 0x followed by hex digits, e.g. 0x1F with len 4; a 0 without x falls through
					// to the decimal scan.
					i += 2;
					len += 2;
					while ( i<slen && Uri.IsHexDigit(s[i]))
					{
						i++;
						len ++;
					}
					return DbfWordType.Numeric;
				}
			#region Numbers
			// test for usual digit
			if ( char.IsNumber(s[i]) )
			{
				while ( i<slen && (char.IsNumber(s[i]) || s[i] == '.' ))
				{
					// A dot not followed by a digit ends the number, so 12.AND. gives 12 and then
					// .AND.; a dot that is the very last character is kept.
					if ( s[i] == '.' && i+1 < slen && (!char.IsDigit(s[i+1])) )
						return DbfWordType.Numeric;
					i++;
					len ++;
				}
				return DbfWordType.Numeric;
			}
			#endregion
			#region Tokens
			// Any run of non-terminators, such as letters, digits and underscores after a
			// non-digit start, is a Word.
			while ( i<slen && !IsTerm(s[i]))
			{
				i++;
				len ++;
			}
			return DbfWordType.Word;
			#endregion
		}
		#region Semicolon
		internal static DbfWordType _GetOneStatment(ref string text,ref DbfWordType first, ref List<DbfWord> list, ref int line, ref int offset, ref int lineOffset)
		{
			DbfWordType ret = DbfWordType.Unknown;
			while ( true )
			{
				// ret keeps the result of the first line read, while an error from any line ends
				// the statement at once.
				DbfWordType wt = _GetOneLineStatment(ref text, ref first, ref list, ref line, ref offset, ref lineOffset);
				if ( ret == DbfWordType.Unknown )
					ret = wt;
				if ( wt ==  DbfWordType.Error2Slash || wt == DbfWordType.ErrorFeedWithoutNewLine || wt == DbfWordType.ErrorUnbalancedLiteral )
				{
					return wt;
				}
				if ( list.Count <= 0 )
					break;
				DbfWord last = list[list.Count-1];
				string v = text.Substring(last.Offset,last.Length);
				// A trailing semicolon continues the statement: it is removed and the next line's
				// words are appended, so "A = 1 ;" followed by "+ 2" gives A = 1 + 2.
				if ( v != ";" )
					break;
				else
				{
					list.RemoveAt(list.Count-1);
				}
			}
			return ret;
		}
		#endregion
		static private DbfWordType _GetOneLineStatment(ref string text,ref DbfWordType first, ref List<DbfWord> list, ref int line, ref int offset, ref int lineOffset)
		{
			int len = -1;
			first = DbfWordType.Unknown;
			DbfWordType wt;
			DbfWord prevWord = null;
			// Each call starts a fresh line, so star comments, text lines and preprocessor marks
			// are recognised only at its start.
			bool BeginOfStatment = true;
			while ( (wt = GetWord(ref text, offset, ref len, ref BeginOfStatment, prevWord)) != DbfWordType.Eof )
			{
				DbfWord word = new DbfWord(wt, line, offset, len);
				// Blanks, comments and line breaks are dropped, but error words are kept so
				// HasError finds them at the end of the list.
				if (word.Type != DbfWordType.Blank && word.Type != DbfWordType.Comment && word.Type != DbfWordType.Eol)
				{
					prevWord = word;
					if (first == DbfWordType.Unknown)
						first = word.Type;
					list.Add(word);
				}
				offset += len;

				if ( word.Type == DbfWordType.Eol )
				{
					word.LineOffset = word.Offset - lineOffset;
					// lineOffset moves just past the break, so the LineOffset of later words is
					// their column in the next line.
					lineOffset = word.Offset + word.Length;
					line ++;
					return DbfWordType.Eol;
				}
				word.LineOffset = word.Offset - lineOffset;
				if ( word.Type ==  DbfWordType.Error2Slash || word.Type == DbfWordType.ErrorFeedWithoutNewLine || word.Type == DbfWordType.ErrorUnbalancedLiteral)
				{
					return word.Type;
				}
			}
			return DbfWordType.Eof;
		}
		internal static bool HasError(ref List<DbfWord> list)
		{
			// The list must not be empty; only its last word is checked, since an error word ends
			// the line scan.
			return IsErrorWord(list[list.Count-1]);
		}
		public static bool IsErrorWord(DbfWordType tp)
		{
            switch ( tp )
			{
				case DbfWordType.Error2Slash:
				case DbfWordType.ErrorFeedWithoutNewLine:
				case DbfWordType.ErrorUnbalancedLiteral:
					return true;
			}
			return false;
		}
		internal static bool IsErrorWord(DbfWord word)
		{
			switch ( word.Type )
			{
				case DbfWordType.Error2Slash:
				case DbfWordType.ErrorFeedWithoutNewLine:
				case DbfWordType.ErrorUnbalancedLiteral:
					return true;
			}
			return false;
		}
		private static void ConcatWords(ref List<DbfWord> list,ref int i)
		{
			DbfWord word1 = list[i];
			DbfWord word2 = list[i+1];
			// The first word is stretched to the end of the second: < at 10 and = at 11 become one
			// word of length 2. Any gap between the two is included.
			word1.Length = word2.Offset-word1.Offset+word2.Length ;
			list.RemoveAt(i+1);
		}
		private static Tokens ValidateTermToken (ref string text,ref List<DbfWord> list,ref int i)
		{
			DbfWord word = list[i];
			string term = text.Substring(word.Offset,word.Length);
			int count = list.Count;
			// Single-character terms map directly; >, <, ! and : look one word ahead and merge
			// with a following = (or > after <) into a two-character operator.
			switch ( term )
			{
				case "+":
					return Tokens.PLUS;
				case "*":
					return Tokens.MUL;
				case "-":
					return Tokens.MINUS;
				case "/":
					return Tokens.DIV;
				case "(":
					return Tokens.LP;
				case ")":
					return Tokens.RP;
				case "[":
					return Tokens.PLP;
				case "]":
					return Tokens.PRP;
				case ">":
				{
					if (i+1 < count && list[i+1].Type == DbfWordType.Term)
					{
						string t = text.Substring(list[i+1].Offset,list[i+1].Length);
						if (t == "=")
						{
							ConcatWords(ref list,ref i);
							return Tokens.GE;
						}
					}
					return Tokens.GREATE;
				}
				case "<":
				{
					if (i+1 < count && list[i+1].Type == DbfWordType.Term)
					{
						string t = text.Substring(list[i+1].Offset,list[i+1].Length);
						if (t == "=")
						{
							ConcatWords(ref list,ref i);
							return Tokens.LE;
						}
						if (t == ">")
						{
							ConcatWords(ref list,ref i);
							return Tokens.NOTEQUAL;
						}
					}
					return Tokens.LESS;
				}
				case "=":
					return Tokens.EQUAL;
				case "#":
					return Tokens.NOTEQUAL;
				case ",":
					return Tokens.COMMA;
				case "!":
				{
					if (i+1 < count && list[i+1].Type == DbfWordType.Term)
					{
						string t = text.Substring(list[i+1].Offset,list[i+1].Length);
						if (t == "=")
						{
							ConcatWords(ref list,ref i);
							return Tokens.NOTEQUAL;
						}
					}
					return Tokens.NOT;
				}
				case ";":
					return Tokens.SEMICOLON;
				case ".":
					return Tokens.DOT;
				case "==":
					return Tokens.SOFTEQUAL;
				case "?":
					return Tokens.QUESTION;
				case ":":
				{
					if (i+1 < count && list[i+1].Type == DbfWordType.Term)
					{
						string t = text.Substring(list[i+1].Offset,list[i+1].Length);
						if (t == "=")
						{
							ConcatWords(ref list,ref i);
							return Tokens.ASSIGN;
						}
					}
					return Tokens.COLON;
				}
				case "&":
					return Tokens.AMPERSANT;
				case "$":
					return Tokens.BACKS;
				case "=>":
					return Tokens.GE;
				case "=<":
					return Tokens.LE;
				case "@":
					return Tokens.SOBAKA;
				case "{":
					return Tokens.FLP;
				case "}":
					return Tokens.FRP;
			}
			// Terms with no mapping, such as % or a backslash, reach this throw.
			throw new DbfException(string.Format("Bad term {0}.", term ));
		}
		private static bool StatmentContans(ref List<DbfWord> list,Tokens token)
		{
			for ( int i = 0; i<list.Count ; i++ )
				if ( list[i].Token == token )
					return true;
			return false;
		}
		private static int FindReversToken(ref List<DbfWord> list,int index,Tokens token)
		{
			// Returns the last index holding the token, or -1; the search covers the whole list.
			for ( int i = list.Count-1; i>= 0 ; i-- )
				if ( list[i].Token == token )
					return i;
			return -1;
		}
		internal static void ValidateTokens(ref string text,ref List<DbfWord> list)
		{
			// list.Count is read again on each pass because merging terms removes entries.
			for (int i=0;i<list.Count;i++)
			{
				DbfWord word = list[i];
				// A pound mark counts as POUND only when it is the first word of the statement.
				if (word.Type == DbfWordType.PreProcessor && i == 0)
				{
					word.Token = Tokens.POUND;
					continue;
				}
				string term = text.Substring(word.Offset,word.Length);
				switch ( word.Type )
				{
					case DbfWordType.Numeric:
					{
						term = text.Substring(word.Offset,word.Length);
						if (term.Length >2)
						{
							// Hex needs more than two characters, so 0x alone falls through, fails
							// both parses and throws.
							if ( term[0] == '0' && char.ToLower(term[1]) == 'x' )
							{
								word.Token = Tokens.HEX;
								continue;
							}
						}
						if ( term.IndexOf('.') != -1 )
						{
							word.Token = Tokens.DOUBLE;
							continue;
						}
						int i1 ;
						// Values too large for int, such as 9999999999, fall through to double.
						if ( int.TryParse(term,out i1))
						{
							word.Token = Tokens.INTEGER;
							continue;
						}
						double i2 ;
						if ( double.TryParse(term,out i2))
						{
							word.Token = Tokens.DOUBLE;
							continue;
						}
						throw new DbfException("Error " + term);
					}
					case DbfWordType.String1://'
					{
						word.Token = Tokens.LITERAL;
						continue;
					}
					case DbfWordType.String2://"
					{
						word.Token = Tokens.LITERAL;
						continue;
					}
					case DbfWordType.String3://[
					{
						word.Token = Tokens.STRING_OR_ARRAY;
						continue;
					}
					case DbfWordType.Term:
					{
						// ValidateTermToken may merge list[i+1] into this word, so the next pass
						// already starts past the merged term.
						word.Token = ValidateTermToken(ref text,ref list,ref i);
						if ( i>0 && word.Token == Tokens.DOT )
						{
							// A word before a dot becomes IDENT even if it is a keyword, as A does
							// in A.B.
							if ( list[i-1].Type == DbfWordType.Word )
								list[i-1].Token = Tokens.IDENT;
						}
						continue;
					}
				}
				term = text.Substring(word.Offset,word.Length);
				// Words that reach here become IDENT after a dot; otherwise their uppercased text
				// is looked up, so "and" and ".t." match AND and TRUE.
				if (i>0 && list[i-1].Token == Tokens.DOT)
				{
					word.Token = Tokens.IDENT;
				}
				else if (i+1 > list.Count &&  list[i+1].Token == Tokens.DOT)
				{
					word.Token = Tokens.IDENT;
				}
				else
					word.Token = GetToken(term.ToUpper());
			}
		}
	}
}
