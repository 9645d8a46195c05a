/*
 * Holds a file name and a text string as two public fields.
 */
using System;

namespace SylaTra.DbfData.Macro
{
    class DbfModuleInfo
    {
        public String FileName;
        public String Text;
    }
}
