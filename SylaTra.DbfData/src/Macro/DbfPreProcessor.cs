/*
 * Evaluates preprocessor directives for DBF macro code and serves as the machine that
 * DbfFunctions.Eval runs against. Named defines live in a dictionary and are looked up by name.
 * ReplaceDefines attaches them to word tokens, and GetValue evaluates their expressions. If and
 * EndIf keep a stack of booleans, and NeedParse reads its top to decide whether the current block
 * is parsed. A stack of module records, whose top is mirrored in CurrentModuleInto, follows which
 * file is being processed. There are no variables, records or user functions, so those members
 * throw or return fixed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SylaTra.DbfData.Macro
{
    internal sealed class DbfPreProcessor : IDbfMashine
    {
        #region Defines

        /// <summary>
        /// Names are unique: a second AddDefine with the same name returns null and keeps the first
        /// definition.
        /// </summary>
        Dictionary<string, DbfDefine> _Defines = new Dictionary<string, DbfDefine>();
        Stack<DbfModuleInfo> _StackFiles = new Stack<DbfModuleInfo>();

        private DbfDefine GetDefine(string name)
        {
            if (_Defines.ContainsKey(name))
            {
                return _Defines[name];
            }
            return null;
        }

        /// <summary>
        /// Returns null when the name already exists, so callers must check the result. The new
        /// define has no Expr set.
        /// </summary>
        internal DbfDefine AddDefine(string name)
        {
            if (!_Defines.ContainsKey(name))
            {
                DbfDefine define = new DbfDefine();
                define.Name = name;
                _Defines.Add(name, define);
                return define;
            }
            return null;

        }

        internal DbfDefine AddDefine(string name, DbfExpr expr)
        {
            if (!_Defines.ContainsKey(name))
            {
                DbfDefine define = new DbfDefine();
                define.Name = name;
                define.Expr = expr;
                _Defines.Add(name, define);
                return define;
            }
            return null;
        }
        public bool HasDefines
        {
            get { return _Defines.Count > 0; }
        }

        #endregion
        #region SeachPathes and modules info

        public bool DebugMode;
        ArrayList _ListSeachPathes;
        string _SeachPathes;
        /// <summary>
        /// Splitting on ';' keeps empty pieces, so "a; b;" gives "a", "b" and "". Assigning null
        /// leaves the list parsed earlier in place.
        /// </summary>
        public string SeachPathes
        {
            get { return _SeachPathes; }
            set
            {
                _SeachPathes = value;
                if (_SeachPathes != null)
                {
                    _ListSeachPathes = new ArrayList();
                    string[] separatePathes = _SeachPathes.Split(';');
                    for (int i = 0; i < separatePathes.Length; i++)
                    {
                        _ListSeachPathes.Add(separatePathes[i].Trim());
                    }
                }
            }
        }
        internal DbfModuleInfo CurrentModuleInto;


        internal void AddDbfModuleInfo(string file, string text)
        {
            DbfModuleInfo newInfo = new DbfModuleInfo();
            newInfo.FileName = file;
            newInfo.Text = text;
            _StackFiles.Push(newInfo);
            CurrentModuleInto = newInfo;
        }

        /// <summary>
        /// Must pair with AddDbfModuleInfo. Popping an empty Stack throws
        /// InvalidOperationException.
        /// </summary>
        internal void RemoveDbfModuleInfo()
        {
            _StackFiles.Pop();
            if (_StackFiles.Count > 0)
            {
                CurrentModuleInto = _StackFiles.Peek();
            }
            else
            {
                CurrentModuleInto = null;
            }
        }

        #endregion




        /// <summary>
        /// Only Word tokens are checked. Each token's text is cut from source by its offset and
        /// length, and words without a define are left untouched.
        /// </summary>
        private void ReplaceDefines(ref string source, ref List<DbfWord> words)
        {
            for (int i = 0; i < words.Count; i++)
            {
                if (words[i].Type == DbfWordType.Word)
                {
                    string name = source.Substring(words[i].Offset, words[i].Length);
                    DbfDefine define = GetDefine(name);
                    if (define != null)
                    {
                        words[i].Define = define;
                    }
                }
            }
        }

        /// <summary>
        /// Must pair with If, or NeedParse reads the wrong level.
        /// </summary>
        internal void EndIf()
        {
            _preprocLevel--;
        }

        internal bool NeedParse
        {
            get { return _preprocValues[_preprocLevel]; }
        }

        /// <summary>
        /// Level 0 stays true, so top-level code is always parsed. The six entries allow five
        /// nested If levels, and a sixth indexes past the array and throws.
        /// </summary>
        private int _preprocLevel = 0;
        private bool[] _preprocValues = new bool[]{true, true, true, true, true, true};


        /// <summary>
        /// The new level is the parent AND this condition. For example, an outer false with an
        /// inner true gives false, so the nested block is skipped. A non-bool result throws on the
        /// cast.
        /// </summary>
        internal void If(DbfExpr expr)
        {
            bool value = (bool)DbfFunctions.Eval(this, expr);
            _preprocLevel++;
            _preprocValues[_preprocLevel] = _preprocValues[_preprocLevel - 1] && value;
        }

        #region IDbfMashine Members

        public string SeachFile(string file)
        {
            return null;
        }

        /// <summary>
        /// The preprocessor holds no variables or record, so assignment fails and the record
        /// wrappers give record 0, not deleted.
        /// </summary>
        public void SetValue(string name, object value)
        {
            throw new DbfException(string.Format("Error set value {0}.", name));
        }
        public uint RecNo()
        {
            return 0;
        }
        public bool Deleted()
        {
            return false;
        }
        /// <summary>
        /// "d" is the current culture's short date pattern.
        /// </summary>
        public string DTOC(DateTime dExpression)
        {
            return dExpression.ToString("d");
        }
        /// <summary>
        /// An unknown name comes back as its own text. A define's expression is evaluated again on
        /// each call, with this object as the machine.
        /// </summary>
        public object GetValue(string name)
        {
            DbfDefine define;
            define = GetDefine(name);
            if (define == null)
            {
                return name;
            }
            return DbfFunctions.Eval(this, define.Expr);
        }

        #endregion

        /// <summary>
        /// Вызов пользовательской функции.
        /// </summary>
        /// <param name="functionName">имя функции.</param>
        /// <param name="prms">массив параметров</param>
        public object CallFunction(string functionName, List<object> prms)
        {
            // Calling any function during preprocessing fails with a DbfException.
            throw new DbfException(string.Format("Error call function {0}.", functionName));
        }
    }
}
