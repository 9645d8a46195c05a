/*
 * Defines the exception types the DBF library throws, four of which derive from DbfException and
 * carry the name of the table file involved. Several types override Message to build their text
 * from extra state. IndexCorruptedException puts table and index details after the base message,
 * DbfCompileError joins an expression with each macro error, and DbfBadArgumentException describes
 * an operator's operands. Every constructor is internal, so code outside the assembly can catch
 * these types but not create them.
 */
using System;
using SylaTra.DbfData.Macro;


namespace SylaTra.DbfData
{
    /// <summary>
    /// General class for Dbf Exceptions.
    /// </summary>
    public class DbfException : Exception
    {
        /// <summary>
        /// Starts empty rather than null, so DbfFileName returns "" when a constructor without a
        /// file name was used.
        /// </summary>
        private string _DbfFileName = "";

        internal DbfException() { }
        internal DbfException(string message) : base(message) { }
        internal DbfException(string message, string dbfFileName) : base(message)
        {
            _DbfFileName = dbfFileName;
        }

        /// <summary>
        /// Name of DBF file. 
        /// </summary>
        public string DbfFileName { get { return _DbfFileName; } internal set { _DbfFileName = value; } }
    }


    public class IndexCorruptedException : DbfException
    {
        private string _CdxFileName = "";
        private string _IndexName = "";
        private string _IndexExpresion = "";
        private string _ForExpresion = "";


        internal IndexCorruptedException() { }
        internal IndexCorruptedException(string message, string dbfFileName) : base(message, dbfFileName) { }
        internal IndexCorruptedException(string message, string dbfFileName, string cdxFileName, string indexName, string indexExpresion, string forExpresion)
            : base(message, dbfFileName)
        {
            _CdxFileName = cdxFileName;
            _IndexName = indexName;
            _IndexExpresion = indexExpresion;
            _ForExpresion = forExpresion;
        }


        /// <summary>
        /// Name of CDX file.
        /// </summary>
        public string CdxFileName { get { return _CdxFileName; } internal set { _CdxFileName = value; } }
        /// <summary>
        /// Name of error Index. 
        /// </summary>
        public string IndexName { get { return _IndexName; } internal set { _IndexName = value; } }
        /// <summary>
        /// Name of error Index expression.
        /// </summary>
        public string IndexExpresion { get { return _IndexExpresion; } internal set { _IndexExpresion = value; } }
        /// <summary>
        /// For expression of error Index.
        /// </summary>
        public string ForExpresion { get { return _ForExpresion; } internal set { _ForExpresion = value; } }
        /// <summary>
        /// Gets a message that describes the current exception. 
        /// The error message that explains the reason for the exception, or an empty string("") if no error message was specified.
        /// </summary>
        public override string Message
        {
            get
            {
                // The base message comes first, then one labelled line each for table, index, key
                // expression and for expression, joined by CR LF; for example base text "Index
                // corrupt." for table a.dbf gives "Index corrupt.\r\nTable: a.dbf\r\nIndex: ..."
                // and so on.
                return string.Format("{4}\r\nTable: {0}\r\nIndex: {1}\r\nExpresion:{2}\r\nForExpresion:{3}",
                    DbfFileName, IndexName, IndexExpresion, ForExpresion, base.Message);
            }
        }

    }
    /// <summary>
    /// Handles limited distribution exceptions
    /// </summary>
    public class TrialVersionException : DbfException
    {
        internal TrialVersionException() { }
        /// <summary>
        /// Gets a message that describes the current exception. 
        /// The error message that explains the reason for the exception, or an empty string("") if no error message was specified.
        /// </summary>
        public override string Message
        {
            get
            {
                // The text is the same however the exception was built; the format string has no
                // placeholders, so the literal comes back unchanged.
                return string.Format("Trial version is limited.");
            }
        }
    }
    /// <summary>
    /// Derives from NotImplementedException rather than DbfException, so a catch block for
    /// DbfException does not catch it.
    /// </summary>
    public class DbfNotImplementedException : NotImplementedException
    {
        internal DbfNotImplementedException() { }
        internal DbfNotImplementedException(string message) : base(message) { }
    }

    public class DbfCompileError : DbfException
    {
        private string _Message;
        /// <summary>
        /// The text is also kept in _Message because the overridden Message returns only that
        /// field.
        /// </summary>
        internal DbfCompileError(string message) : base(message) { _Message = message; }
        /// <summary>
        /// No message goes to the base class here; the text is built locally as a first line naming
        /// the expression, then one CR LF separated line per error, so two errors give three lines.
        /// </summary>
        internal DbfCompileError(string expr, MarcoErrors errors)
        {
            _Message = string.Format("Compilation error expression '{0}'", expr);
            foreach (MacroError err in errors)
            {
                _Message += string.Format("\r\n{0}", err.Message);
            }
        }
        public override string Message
        {
            get
            {
                return _Message;
            }
        }
    }


    /// <summary>
    /// Derives directly from Exception, so it is not caught as a DbfException.
    /// </summary>
    public class DbfBadArgumentException : Exception
    {
        private string _Message;
        internal DbfBadArgumentException()
        {
        }

        internal DbfBadArgumentException(string message) : base(message) { }
        /// <summary>
        /// Describes a failure of a single-operand operator: the operator on the first line, then
        /// the operand's value and runtime type, or "Value = null".
        /// </summary>
        internal DbfBadArgumentException(string Operator, object value)
            : base()
        {
            _Message = string.Format("Error in operator [{0}]\r\n", Operator);
            if (value == null)
                _Message += string.Format(" Value = null");
            else
                _Message += string.Format(" Value='{0}' Type='{1}'", value, value.GetType());
        }
        /// <summary>
        /// Same layout for two operands, with the left and right operand each on its own line.
        /// </summary>
        internal DbfBadArgumentException(string Operator, object leftValue, object rightValue)
            : base()
        {
            _Message = string.Format("Error in operator [{0}]\r\n", Operator);
            if (leftValue == null)
                _Message += string.Format(" LeftValue = null");
            else
                _Message += string.Format(" LeftValue='{0}' Type='{1}'", leftValue, leftValue.GetType());
            _Message += "\r\n";
            if (rightValue == null)
                _Message += string.Format(" RightValue = null");
            else
                _Message += string.Format(" RightValue='{0}' Type='{1}'", rightValue, rightValue.GetType());
        }


        /// <summary>
        /// _Message stays null for the parameterless and single-string constructors, and then the
        /// base message is used.
        /// </summary>
        public override string Message
        {
            get
            {
                if (_Message != null)
                    return _Message;
                return base.Message;
            }
        }


        /// <summary>
        /// When a custom text exists it is placed before the standard exception string, separated
        /// by CR LF.
        /// </summary>
        public override string ToString()
        {
            if (_Message == null)
                return base.ToString();
            return _Message + "\r\n" + base.ToString();
        }

    }
}
