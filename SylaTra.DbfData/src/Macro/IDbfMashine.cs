/*
 * Declares what the xBase interpreter asks of its host: reading and writing named values, finding
 * a file on the search path, the current record number and deleted flag, date-to-text conversion,
 * and calling a function by name with a list of arguments.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Collections.Generic;

namespace SylaTra.DbfData.Macro
{
    internal interface IDbfMashine
    {
        // Get arrribute value (Field of object or public or private variable)
        object GetValue(string name);

        // Set arrribute value (Field of object or public or private variable)
        void SetValue(string name, object value);

        // Seach file i Path
        string SeachFile(string file);

        // Wrapper of Recordset
        uint RecNo();

        // Wrapper of Recordset
        bool Deleted();

        // Convert Date to String
        string DTOC(DateTime dExpression);

        // Call function
        object CallFunction(string functionName, List<object> prms);
    }
}
