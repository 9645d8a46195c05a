/*
 * Splits macro source text into tokens, one per call to GetToken, which starts at position i,
 * builds the token text in word, sets token and tktype, and moves i past what it consumed.
 * Letters, digits and dots gather into a word until a space, punctuation or quote ends it; the
 * finished word is then looked up in KeyWords or becomes an Ident. Punctuation met while a word is
 * pending only ends that word, so it comes out on the next call. The file also holds data classes
 * for a foreign key pair and for code items with an execution level.
 */
using System;
using System.Collections.Generic;

namespace SylaTra.DbfData.Macro {
    internal class DbfTokener {
        private static bool _token(String s, ref int i, ref string word, ref DbfTokens token, ref DbfTokenType tktype,
                            DbfTokens set_token, DbfTokenType set_tktype) {

            // A pending word is ended here and i stays on the punctuation character, e.g. "a,"
            // returns "a" first and the comma on the next call.
            if (word != null)
            {
                return parse_ident(word, ref token, ref tktype);
            }
            tktype = set_tktype;
            token = set_token;
            word += s[i++];
            return true;
        }
        private static bool _tokenOne(String s, ref int i, ref string word, ref DbfTokens token, ref DbfTokenType tktype,
                            DbfTokens set_token, DbfTokenType set_tktype) {
            // Unlike _token, no pending word is checked; the caller has already handled that case.
            tktype = set_tktype;
            token = set_token;
            word += s[i++];
            return true;
        }
        public static bool GetToken(String s, int len, ref int i, ref string word, ref DbfTokens token, ref DbfTokenType tktype){
            // Each call starts from an empty word and Non token and type, so nothing carries over
            // from the previous token.
            token = DbfTokens.Non;
            tktype = DbfTokenType.Non;
            word = null;
            char ch, quote;

            while(i < len) {
                ch = s[i];
                switch(ch){
                    case ' ':
                        if(word != null)
                            return parse_ident(word, ref token, ref tktype);
                        // A run of spaces becomes one BlankSpace token whose text is that run,
                        // e.g. three spaces give a three-character word.
                        while(i < len && s[i] == ' ')
                            word += s[i++];
                        tktype = DbfTokenType.Term;
                        token = DbfTokens.BlankSpace;
                        return true;
                    case ',': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.Comma, DbfTokenType.KeyWord);
                    case '(': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.LP, DbfTokenType.KeyWord);
                    case ')': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.RP, DbfTokenType.KeyWord);
                    case '$': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.SignLike, DbfTokenType.KeyWord);
                    case '=': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.Assign, DbfTokenType.KeyWord);
                    case '-': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.Minus, DbfTokenType.KeyWord);
                    case '+': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.Plus, DbfTokenType.KeyWord);
                    case '!': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.Not, DbfTokenType.KeyWord);
                    case '&': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.EvalExpr, DbfTokenType.KeyWord);
                    case '*': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.Mult, DbfTokenType.KeyWord);
                    case '/': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.Sub, DbfTokenType.KeyWord);
                    case '@': return _token(s, ref i, ref word, ref token, ref tktype, DbfTokens.Sabaka, DbfTokenType.KeyWord);
                    case '%': case ':': case ';': case '?': case '[': case ']': case '^': case '{': case '}': case '~':
                    case '#':
                        if(word != null)
                            return parse_ident(word, ref token, ref tktype);
                        // These characters come out as one-character Term tokens with token left
                        // as Non, so callers tell them apart by word.
                        tktype = DbfTokenType.Term;
                        word += s[i++];
                        return true;
                    case '<': case '>':
                        if(word != null)
                            return parse_ident(word, ref token, ref tktype);
                            // A following '=' builds a two-character word that parse_ident finds
                            // in KeyWords as ">=" or "<=", consuming both characters; "<>" comes
                            // out as two separate one-character tokens.
                            if(i + 1 < len && s[i + 1]=='='){
                                word += s[i++];
                                word += s[i++];
                                return parse_ident(word, ref token, ref tktype);
                            }
                        return _tokenOne(s, ref i, ref word, ref token, ref tktype, s[i]=='>' ? DbfTokens.Greate : DbfTokens.Less, DbfTokenType.KeyWord);
                    case '"': case '\'':
                        // The quote is saved before the pending-word check, so for text such as
                        // abc'x' the first call returns abc and the next call reads the string.
                        quote = s[i];
                        if(word != null)
                            return parse_ident(word, ref token, ref tktype);
                        word += s[i++];
                        while(i < len && quote != s[i])
                            word += s[i++];
                        // A string with no closing quote, e.g. 'abc at the end of the text, throws
                        // DbfException.
                        if(i >= len || s[i] != quote)
                            throw new DbfException("Error ");
                        word += s[i++];
                        // The token text keeps both quotes; single quotes give String and double
                        // quotes LString, with token left as Non.
                        tktype = quote == '\'' ? DbfTokenType.String : DbfTokenType.LString;
                        return true;
                    default:
                        // Letters, digits, dots and any other character without a case are
                        // appended and the loop continues, which is how ".T." reaches parse_ident
                        // whole.
                        word += s[i++];
                        break;
                }
            }
            // At the end of the text a pending word is classified; with nothing gathered the
            // result is false, which signals no more tokens.
            return word == null ? false : parse_ident(word, ref token, ref tktype);
        }
        private static bool parse_ident(string word,ref DbfTokens token, ref DbfTokenType tktype){
            // Matching is exact and case-sensitive, so "IF" becomes a keyword while "if" stays an
            // Ident; for an Ident tktype keeps the value the caller had set.
            token = DbfTokens.Ident;
            for(int i = 0; i < KeyWords.Length; i += 2)
                if((string)KeyWords[i] == word){
                    token = (DbfTokens)KeyWords[i + 1];
                    tktype = DbfTokenType.KeyWord;
                    return true;
                }
            return true;
        }
        /// <summary>
        /// Flat list of alternating spelling and token pairs read two at a time by parse_ident;
        /// several spellings may share one token, as the three parameter forms do.
        /// </summary>
        static Object[] KeyWords = new Object[]{
            "PARAMETERS"      , DbfTokens.Parameters,
            "LPARAMETERS"     , DbfTokens.Parameters,
            "PARAMETER"       , DbfTokens.Parameters,
            "LOCAL"           , DbfTokens.Local,
            "IF"              , DbfTokens.If,
            "ENDIF"           , DbfTokens.EnfIf,
            "SET"             , DbfTokens.Set,
            "TALK"            , DbfTokens.Talk,
            "OFF"             , DbfTokens.Off,
            ">="              , DbfTokens.GreateEqual,
            "<="              , DbfTokens.LessEqual,
            "AND"             , DbfTokens.And,
            "OR"              , DbfTokens.Or,
            "PRIVATE"         , DbfTokens.Private,
            "ALL"             , DbfTokens.All,
            "RETURN"          , DbfTokens.Return,
            "ON"              , DbfTokens.On,
            "ERROR"           , DbfTokens.Error,
            "CASE"            , DbfTokens.Case,
            "FUNCTION"        , DbfTokens.Function,
            "PROCEDURE"       , DbfTokens.Procedure,
            "ELSE"            , DbfTokens.Else,
            "TO"              , DbfTokens.To,
            "NOT"             , DbfTokens.Not,
            "DO"              , DbfTokens.Do,
            ".T."             , DbfTokens.True,
            ".F."             , DbfTokens.Flase,
            "IIF"             , DbfTokens.Iif,
            "FIELDS"          , DbfTokens.Fields,
            "CURSOR"          , DbfTokens.Cursor,
            "COVERAGE"        , DbfTokens.Coverage,
            "ESCAPE"          , DbfTokens.Escape,
            "STORE"           , DbfTokens.Store,
            "DEFINE"          , DbfTokens.Define,
            "WINDOW"          , DbfTokens.Window,
            "WHILE"           , DbfTokens.While,
            "ENDDO"           , DbfTokens.EndDo,
            "OTHERWISE"       , DbfTokens.OtherWise,
            "ENDCASE"         , DbfTokens.EndCase,
            "SELECT"          , DbfTokens.Select,
            "FROM"            , DbfTokens.From,
            "WHERE"           , DbfTokens.Where,
            "INTO"            , DbfTokens.Into,
            "ARRAY"           , DbfTokens.Array,
            "FOR"             , DbfTokens.For,
            "ENDFOR"          , DbfTokens.EndFor,
            "ENDFUNC"         , DbfTokens.EndFunction,
            "LOCATE"          , DbfTokens.Locate,
            "PUBLIC"          , DbfTokens.Public,
            "DATABASES"       , DbfTokens.Databases,
        };

    }

    /// <summary>
    /// Pairs a References term with a Tag term, both kept as given.
    /// </summary>
    internal class DbfForeignKey {
        public DbfTerm References;
        public DbfTerm Tag;
        public DbfForeignKey(DbfTerm references, DbfTerm tag) {
            References = references;
            Tag = tag;
        }
    }
    /// <summary>
    /// One entry of a code list: an operation, its operand and the level at which it runs.
    /// </summary>
    internal class CodeItem {
        /// <summary>
        /// код операции
        /// </summary>
        public PseudoCode op;
        public Object value;
        /// <summary>
        /// уровень выполнения если -1 то выполняетяся всегда
        /// </summary>
        public int level = -1;
    }

    internal class CodeItems : List<CodeItem> { }
}
