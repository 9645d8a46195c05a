/*
 * Opens a table by reading only its first header byte and choosing a recordset class from it, and
 * supplies helpers for default field sizes, code-page marks, encodings, temporary file names and
 * converting a value between two field descriptions. OpenDbf closes its one-byte read before the
 * chosen recordset constructor opens the file by name again. ConvertCodePageMark and
 * ConvertDbfCodePage map the same sixteen header marks in opposite directions.
 * GetEncoding(DbfCodePage) goes through ConvertDbfCodePage to the byte overload. ConvertFieldValue
 * reports through its bool result whether the value it hands back can be used.
 */
using System;
using System.IO;
using System.Text;
using SylaTra.DbfData.Macro;

namespace SylaTra.DbfData
{
    /// <summary>
    /// Pairs an old and a new field description with a kind of change; the constructors and setters
    /// are internal, so only this assembly builds and fills instances while callers read them.
    /// </summary>
    public class InfoCheckStruct
    {
        internal InfoCheckStruct() { }
        internal InfoCheckStruct(InfoCheckStructType infoType, DbfFieldInfo oldField, DbfFieldInfo newField)
        {
            InfoType = infoType;
            OldField = oldField;
            NewField = newField;
        }
        public InfoCheckStructType InfoType { get; internal set; }
        public DbfFieldInfo OldField { get; internal set; }
        public DbfFieldInfo NewField { get; internal set; }
    }
    public static class DbfUtils
    {
        ///<summary>
        ///	Відкриває таблицю відповідного	типу	
        ///	</summary>
        public static IDbfRecordset OpenDbf(string DbfFileName, bool Shared, bool Readonly, out string ErrorMessage)
        {
            // No exception leaves this method: a missing file and an unknown type byte both end in
            // the catch below, which returns null and puts the exception text here.
            ErrorMessage = "";
            byte DbfFileType = 0;
            IDbfRecordset Table = null;
            try
            {
                // FileShare.ReadWrite lets the peek succeed while others have the file open; the
                // reader is disposed before the recordset constructor opens the same file again.
                using(BinaryReader br = new BinaryReader(File.Open(DbfFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
                    DbfFileType = br.ReadByte();
                    br.Close();
                }
                // Marks 0x03 and 0x83 go to NtxRecordset; the accepted marks in the switch below
                // go to DbfRecordset.
                if (DbfFileType == 0x03 || DbfFileType == 0x83)
                    Table = new NtxRecordset(DbfFileName, Shared, Readonly);
                else
                {
                    switch (DbfFileType)
                    {
                        case 0x02:
                        case 0x30://"Visual	FoxPro"
                        case 0x31://"Visual	FoxPro with	AutoIncrement	field"
                        case 0x32:
                        case 0x43:
                        case 0x63:
                        case 0x83:
                        case 0x8B:
                        case 0xCB:
                        case 0xF5:
                        case 0xFB:
                            Table = new DbfRecordset(DbfFileName, Shared, Readonly);
                            break;
                        default:
                            // The mark is shown in hex without padding, e.g. a first byte of 0x04
                            // gives "Invalid Type 0x4 of file: " followed by the name.
                            throw new DbfException(string.Format("Invalid Type 0x{0:X} of file: {1}", DbfFileType, DbfFileName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers must test the result for null and read ErrorMessage for the reason.
                Table = null;
                ErrorMessage = ex.Message;
            }
            return Table;
        }
        ///<summary>
        ///	Дефолтна довжина поля відповідного	типу
        ///	</summary>
        public static int GetFieldDefaultLen(DbfFieldType dbfType)
        {
            // Types without a case, such as Numeric, take the default of 4, the same as General,
            // Integer and Memo.
            switch (dbfType)
            {
                case DbfFieldType.Character:
                    return 10;
                case DbfFieldType.General:
                case DbfFieldType.Integer:
                case DbfFieldType.Memo:
                    return 4;
                case DbfFieldType.Double:
                case DbfFieldType.Date:
                case DbfFieldType.DateTime:
                    return 8;
                case DbfFieldType.Logical:
                    return 1;
                default:
                    return 4;
            }
        }
        public static int GetFieldDefaultDec(DbfFieldType dbfType)
        {
            // Every type gets zero decimals; the argument is not consulted.
            return 0;
        }
        //CodePageID  CodePage       Xbase Character Set                     Language Driver                         Operating system
        //0x01        cp437          US MS-DOS                               dBASE                                   MS-DOS
        //0x02        cp850          International MS-DOS                    dBASE                                   MS-DOS
        //0x03        cp1252         Windows ANSI                            dBASE                                   Windows
        internal static DbfCodePage ConvertCodePageMark(byte CodePageMark)
        {
            // Marks with no case here map to DbfCodePage.None, including 0x7C, 0x7D and 0x7E,
            // which the byte overload of GetEncoding does accept.
            switch (CodePageMark)
            {
                case 0x01: //IBM CP437
                    return DbfCodePage.IBM437;
                case 0x6A: //IBM CP737
                    return DbfCodePage.ibm737;
                case 0x02: //IBM CP 850
                    return DbfCodePage.ibm850;
                case 0x64: //IBM CP 852
                    return DbfCodePage.ibm852;
                case 0x6B: //IBM CP857
                    return DbfCodePage.ibm857;
                case 0x67: //IBM CP861
                    return DbfCodePage.ibm861;
                case 0x66: //IBM CP 865
                    return DbfCodePage.IBM865;
                case 0x65: //IBM CP 866
                    return DbfCodePage.cp866;
                case 0xC8: //win CP1250
                    return DbfCodePage.windows_1250;
                case 0xC9: //win CP1251
                    return DbfCodePage.windows_1251;
                case 0x03: //win CP1252
                    return DbfCodePage.windows_1252;
                case 0xCB: //win CP1253
                    return DbfCodePage.windows_1253;
                case 0xCA: //win CP1254
                    return DbfCodePage.windows_1254;
                case 0x04: //Mac
                    return DbfCodePage.macintosh;
                case 0x98: //Mac	OS Greek
                    return DbfCodePage.x_mac_greek;
                case 0x97: //Mac	OS	CE
                    return DbfCodePage.x_mac_ce;
                default:
                    return DbfCodePage.None;
            }
        }
        internal static byte ConvertDbfCodePage(DbfCodePage CodePage)
        {
            // Inverse of ConvertCodePageMark for the same sixteen pages; None and any other value
            // give 0x00.
            switch (CodePage)
            {
                case DbfCodePage.IBM437:
                    return 0x01;
                case DbfCodePage.ibm737:
                    return 0x6A;
                case DbfCodePage.ibm850:
                    return 0x02;
                case DbfCodePage.ibm852:
                    return 0x64;
                case DbfCodePage.ibm857:
                    return 0x6B;
                case DbfCodePage.ibm861:
                    return 0x67;
                case DbfCodePage.IBM865:
                    return 0x66;
                case DbfCodePage.cp866:
                    return 0x65;
                case DbfCodePage.windows_1250:
                    return 0xC8; //win CP1250
                case DbfCodePage.windows_1251:
                    return 0xC9; //win CP1251
                case DbfCodePage.windows_1252:
                    return 0x03; //win CP1252
                case DbfCodePage.windows_1253:
                    return 0xCB; //win CP1253
                case DbfCodePage.windows_1254:
                    return 0xCA; //win CP1254
                case DbfCodePage.macintosh:
                    return 0x04; //Mac
                case DbfCodePage.x_mac_greek:
                    return 0x98; //Mac	OS Greek
                case DbfCodePage.x_mac_ce:
                    return 0x97; //Mac	OS	CE
                default:
                    return 0x00;
            }
        }
        internal static Encoding GetEncoding(DbfCodePage CodePage)
        {
            // A page with no mark becomes 0x00 here, which the byte overload answers with
            // Encoding.Default.
            return GetEncoding(ConvertDbfCodePage(CodePage));
        }
        internal static Encoding GetEncoding(byte CodePageMark)
        {
            // Each known mark maps to a fixed code page number; 0x7C, 0x7D and 0x7E are accepted
            // only here, so they are reachable from a raw header byte but not from a DbfCodePage
            // value.
            switch (CodePageMark)
            {
                case 0x01: //IBM CP437
                    return Encoding.GetEncoding(437);
                case 0x6A: //IBM CP737
                    return Encoding.GetEncoding(737);
                case 0x02: //IBM CP 850
                    return Encoding.GetEncoding(850);
                case 0x64: //IBM CP 852
                    return Encoding.GetEncoding(852);
                case 0x6B: //IBM CP857
                    return Encoding.GetEncoding(857);
                case 0x67: //IBM CP861
                    return Encoding.GetEncoding(861);
                case 0x66: //IBM CP 865
                    return Encoding.GetEncoding(865);
                case 0x65: //IBM CP 866
                    return Encoding.GetEncoding(866);
                case 0x7C: //Thai CP874
                    return Encoding.GetEncoding(874);
                case 0xC8: //win CP1250
                    return Encoding.GetEncoding(1250);
                case 0xC9: //win CP1251
                    return Encoding.GetEncoding(1251);
                case 0x03: //win CP1252
                    return Encoding.GetEncoding(1252);
                case 0xCB: //win CP1253
                    return Encoding.GetEncoding(1253);
                case 0xCA: //win CP1254
                    return Encoding.GetEncoding(1254);
                case 0x7D: //win CP1255
                    return Encoding.GetEncoding(1255);
                case 0x7E: //win CP1256
                    return Encoding.GetEncoding(1256);
                case 0x04: //Mac
                    return Encoding.GetEncoding(10000);
                case 0x98: //Mac OS Greek
                    return Encoding.GetEncoding(10006);
                case 0x97: //Mac OS CE
                    return Encoding.GetEncoding(10029);
                default:
                    // Unknown marks, 0x00 among them, fall back to Encoding.Default instead of
                    // throwing.
                    return Encoding.Default;
            }
        }
        ///<summary>
        ///	Функціює ом'я файла з для тимчасового використання
        ///	</summary>
        internal static string GetTempFileName()
        {
            // A new GUID gives a unique name inside the system temp folder; only the name is
            // built, no file is created.
            return string.Format("{0}\\{1}", Path.GetTempPath(),Guid.NewGuid().ToString());
        }
        internal static string GetTempFileName(string extension)
        {
            // The extension goes after a dot, e.g. "ntx" yields the temp folder, a backslash, the
            // GUID and ".ntx".
            return string.Format("{0}.{1}", GetTempFileName(), extension);
        }
        /// <summary>
        /// Converts a value read under srcField so it can be stored under distField; true means
        /// newValue is usable, false means the pair is refused and newValue is only a placeholder.
        /// Pairs that no branch handles reach the end and come back unchanged with true.
        /// </summary>
        internal static bool ConvertFieldValue(object value, DbfFieldInfo srcField, DbfFieldInfo distField, out object newValue)
        {
            // Null, and an exact match of type, length and decimals, pass straight through; a
            // change such as Numeric 10,2 to Numeric 12,2 still goes on to the branches below.
            if(value == null || (srcField.Type == distField.Type && srcField.Len == distField.Len && srcField.Dec == distField.Dec)){
                newValue = value;
                return true;
            }

            // No source type converts into a General field.
            if (distField.Type == DbfFieldType.General)
            {
                newValue = null;
                return false;
            }
            if (srcField.Type == DbfFieldType.Character)
            {
                // The cast expects a Character source to hold a string; a value of any other type
                // throws InvalidCastException.
                string str = (string)value;
                if (distField.Type == DbfFieldType.Integer)
                {
                    int int32Value;
                    // The TryParse result is not checked, so text that does not parse, e.g. "abc",
                    // yields 0 with true.
                    Int32.TryParse((string)value, out int32Value);
                    newValue = int32Value;
                    return true;
                }
                else if (distField.Type == DbfFieldType.Double || distField.Type == DbfFieldType.Numeric && distField.Dec != 0)
                {
                    double doubleValue;
                    // Because && binds tighter than ||, this branch takes Double targets and
                    // Numeric targets with nonzero Dec, e.g. N(10,2); NumberStyles.Number with
                    // DbfFunctions.NumberFormat allows signs, a decimal point and group
                    // separators.
                    Double.TryParse((string)value, System.Globalization.NumberStyles.Number , DbfFunctions.NumberFormat, out doubleValue);
                    newValue = doubleValue;
                    return true;
                }
                else if (distField.Type == DbfFieldType.Numeric)
                {
                    // Only Numeric targets with Dec 0 reach this test: Len up to 8 gives an int,
                    // e.g. N(8,0), while N(9,0) and wider give a double.
                    if (distField.Dec == 0 && distField.Len < 9)
                    {
                        int int32Value;
                        Int32.TryParse((string)value, out int32Value);
                        newValue = int32Value;
                        return true;
                    }
                    else
                    {
                        double doubleValue;
                        Double.TryParse((string)value, System.Globalization.NumberStyles.Number, DbfFunctions.NumberFormat, out doubleValue);
                        newValue = doubleValue;
                        return true;
                    }
                }
                else if (distField.Type == DbfFieldType.Date)
                {
                    DateTime dateTimeValue;
                    // DateTime.TryParse reads the text with the current culture; unparsable text
                    // yields DateTime.MinValue with true.
                    DateTime.TryParse((string)value, out dateTimeValue);
                    newValue = dateTimeValue;
                    return true;
                }
                else if (distField.Type == DbfFieldType.Logical)
                {
                    // Only a leading T or t means true; empty text and anything else, such as "Y",
                    // give false.
                    newValue = str.Length > 0 ? str[0] == 'T' || str[0] == 't' : false;
                    return true;
                }
               
            }
            else if (srcField.Type == DbfFieldType.Numeric)
            {
                // With decimals the text keeps the source's decimal count; otherwise it is the
                // plain Convert.ToString text.
                if (distField.Type == DbfFieldType.Character)
                {
                    if (srcField.Dec > 0)
                    {
                        // E.g. Dec 2 builds "{0:F2}", so 3.5 becomes "3.50" with the current
                        // culture's decimal separator.
                        string numFormat = "{0:F" + srcField.Dec.ToString() + "}";
                        newValue = string.Format(numFormat, value);
                    }
                    else
                        newValue = Convert.ToString(value);
                    return true;
                }
                else if (distField.Type == DbfFieldType.Date)
                {
                    // Numeric to Date is refused; the value comes back untouched with false.
                    newValue = value;
                    return false;
                }
            }
            else if (srcField.Type == DbfFieldType.Date)
            {
                if (distField.Type == DbfFieldType.Character)
                {
                    // Convert.ToString formats the date with the current culture, so the text
                    // depends on the machine's settings.
                    newValue = Convert.ToString(value);
                    return true;
                }
                else if (distField.Type == DbfFieldType.Double || distField.Type == DbfFieldType.Integer)
                {
                    // Dates cannot become numbers; 0 is only a placeholder beside false.
                    newValue = 0;
                    return false;
                }
            }
            else if (srcField.Type == DbfFieldType.Double)
            {
                if (distField.Type == DbfFieldType.Date)
                {
                    newValue = value;
                    return false;
                }
                else if (distField.Type == DbfFieldType.Character)
                {
                    // No fixed decimal count applies here, unlike the Numeric branch above.
                    newValue = Convert.ToString(value);
                    return true;
                }
            }
            else if (srcField.Type == DbfFieldType.Logical)
            {
                // Logical to Integer is refused, with the value handed back as it came.
                if (distField.Type == DbfFieldType.Integer)
                {
                    newValue = value;
                    return false;
                }
                else if (distField.Type == DbfFieldType.Character)
                {
                    // The value must be a boxed bool; the single letter it becomes is the one the
                    // Character-to-Logical branch above reads back as true or false.
                    newValue = ((bool)value) ? "T" : "F";
                    return true;
                }
            }
            else if (srcField.Type == DbfFieldType.Integer)
            {
                if (distField.Type == DbfFieldType.Character)
                {
                    newValue = Convert.ToString(value);
                    return true;
                }
                else if (distField.Type == DbfFieldType.Date)
                {
                    newValue = value;
                    return false;
                }
                else if (distField.Type == DbfFieldType.Logical)
                {
                    // Integer to Date and Integer to Logical are both refused.
                    newValue = value;
                    return false;
                }
            }
            else if (distField.Type == DbfFieldType.Character)
            {
                // Reached only by source types not tested above, such as Memo, which become text
                // through Convert.ToString.
                newValue = Convert.ToString(value);
                return true;
            }

            // Every pair no branch handles, such as Integer to Double or Character to Memo,
            // returns the value unchanged with true.
            newValue = value;
            return true;
        }
    }
}
