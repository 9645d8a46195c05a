using System;
using SylaTra.DbfData.Macro;

namespace SylaTra.DbfData
{
    /// <summary>
    /// Checks xBase expressions for callers outside the library.
    /// </summary>
    public static class DbfEval
    {
        /// <summary>
        /// Never throws: syntax errors, and any exception the lexer raises, come back in the
        /// module's Errors.
        /// </summary>
        public static DbfModule Compile(string expression)
        {
            try
            {
                return DbfCompiler.Compile(ref expression, null, 1);
            }
            catch (Exception e)
            {
                DbfModule module = new DbfModule();
                module.Errors.Add(e.Message, null);
                return module;
            }
        }
    }
}
