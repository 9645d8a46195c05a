/*
 * Turns macro source text into a DbfModule, which holds a list of statements plus the errors
 * collected while compiling. Every public entry point ends in _Compile, which asks
 * KeyWords._GetOneStatment for the next statement's words and hands each group to a pooled
 * DbfParser, with one DbfPreProcessor shared across the run. Compile with a single expression
 * string and CompileExpr throw DbfCompileError instead of returning errors, and CompileExpr also
 * demands exactly one expression statement. The file variants register the source with the
 * preprocessor before compiling and remove it afterwards.
 */
using System.IO;

namespace SylaTra.DbfData.Macro
{
    internal class DbfCompiler
    {
        /// <summary>
        /// seachPathes is handed to the preprocessor; errors are left in module.Errors for the
        /// caller to inspect rather than thrown.
        /// </summary>
        public static DbfModule Compile(ref string text, string seachPathes, int maxErrors)
        {
            DbfPreProcessor pp = new DbfPreProcessor();
            pp.SeachPathes = seachPathes;
            DbfModule module = _Compile(ref pp, ref text, maxErrors);
            return module;
        }

        /// <summary>
        /// With maxErrors 1 the loop stops at the first parser failure; any recorded error,
        /// including a tokenizer syntax error, is turned into an exception here.
        /// </summary>
        public static DbfModule Compile(string pExpr)
        {
            DbfModule module = DbfCompiler.Compile(ref pExpr, null, 1);
            if (module.Errors.Count != 0)
            {
                throw new DbfCompileError(pExpr, module.Errors);
            }

            return module;
        }

        public static DbfExpr CompileExpr(string text)
        {
            return CompileExpr(ref text);
        }

        /// <summary>
        /// Uses a fresh preprocessor with no search paths assigned.
        /// </summary>
        public static DbfExpr CompileExpr(ref string text)
        {
            int _maxErrors = 1;

            DbfPreProcessor pp = new DbfPreProcessor();

            DbfModule module = _Compile(ref pp, ref text, _maxErrors);
            // Text such as two expressions on separate lines produces two statements and is
            // rejected here.
            if (module.Statments.Count != 1)
            {
                MarcoErrors Errs = new MarcoErrors();
                Errs.Add("Syntactic error. Many lines.", null);
                throw new DbfCompileError(text, Errs);
            }

            // The single statement must be an expression command before it is cast to DbfStatment;
            // any other command is rejected with "No Expression.".
            if (module.Statments[0].Command == DbfCommands.Expression)
            {
                DbfStatment st = (DbfStatment)module.Statments[0];
                return st.Expr;
            }
            else
            {
                MarcoErrors Errs = new MarcoErrors();
                Errs.Add("No Expression.", null);
                throw new DbfCompileError(text, Errs);
            }
        }

        /// <summary>
        /// Line, Offset and LineOffset are passed by ref so that each _GetOneStatment call resumes
        /// where the previous one stopped.
        /// </summary>
        internal static DbfModule _Compile(ref DbfPreProcessor pp, ref string text, int maxErrors)
        {
            DbfModule fModule = new DbfModule();
            fModule.Statments = new System.Collections.Generic.List<DbfCommandStatment>();

            int Line = 1;
            int Offset = 0;

            int L = text.Length;
            int LineOffset = 0;

            DbfWordType WordType = DbfWordType.Unknown;
            DbfWordType LastWordType = DbfWordType.Unknown;

            int ErrorCounter = 0;
            // The loop ends at end of input or once maxErrors parser failures have accumulated;
            // tokenizer syntax errors are recorded but not counted, so with maxErrors 1
            // compilation runs on past them until the first failed parse.
            while (ErrorCounter < maxErrors && WordType != DbfWordType.Eof)
            {
                System.Collections.Generic.List<DbfWord> Words = new System.Collections.Generic.List<DbfWord>();
                WordType = KeyWords._GetOneStatment(ref text, ref LastWordType, ref Words, ref Line, ref Offset, ref LineOffset);


                switch (WordType)
                {
                    // For these tokenizer errors the rest of the line is skipped, and the words
                    // read so far are stored as a statement with an error attached to the last
                    // word.
                    case DbfWordType.Error2Slash:
                    case DbfWordType.ErrorFeedWithoutNewLine:
                    case DbfWordType.ErrorUnbalancedLiteral:
                        {
                            bool beginOfStatment = false;
                            int lastPos = 0;
                            KeyWords.SkipLine(ref text, ref Offset, ref lastPos, L, ref beginOfStatment);

                            DbfStatment st = new DbfStatment();
                            st.Module = fModule;
                            st.Words = Words;

                            fModule.Errors.Add("Syntax error " + WordType.ToString(), Words[Words.Count - 1]);
                            fModule.Statments.Add(st);
                        }
                        break;
                    default:
                        // Empty statements are dropped, and nothing is parsed when the
                        // preprocessor reports that parsing is not needed.
                        if (Words.Count > 0 && pp.NeedParse)
                        {
                            KeyWords.ValidateTokens(ref text, ref Words);

                            DbfParser parser = Macro.DbfParser.GetDbfParser();
                            // A failed compile still keeps whatever statement the parser produced.
                            if (!parser.Compile(pp, fModule, ref text, ref Words))
                                ErrorCounter++;

                            if (parser.Statment != null)
                            {
                                parser.Statment.Module = fModule;
                                fModule.Statments.Add(parser.Statment);
                            }

                            // The parser goes back to the pool only after its statement has been
                            // taken, so it must not be touched after this call.
                            DbfParser.ReturnDbfParser(parser);
                        }
                        break;
                }
            }
            return fModule;
        }
        /// <summary>
        /// Reuses the caller's preprocessor: the module info is added before compiling and removed
        /// afterwards.
        /// </summary>
        internal static DbfModule CompileFile(DbfPreProcessor pp, string file, int maxErrors)
        {
            // File.ReadAllText detects the encoding from a byte order mark and otherwise reads the
            // file as UTF-8.
            string text = File.ReadAllText(file);
            pp.AddDbfModuleInfo(file, text);

            DbfModule module = _Compile(ref pp, ref text, maxErrors);
            pp.RemoveDbfModuleInfo();
            return module;
        }

        public static DbfModule CompileFile(string file, string seachPathes, int maxErrors)
        {

            DbfPreProcessor pp = new DbfPreProcessor();
            pp.SeachPathes = seachPathes;
            string text = File.ReadAllText(file);
            pp.AddDbfModuleInfo(file, text);

            DbfModule module = _Compile(ref pp, ref text, maxErrors);
            pp.RemoveDbfModuleInfo();
            return module;

        }

    }

}
