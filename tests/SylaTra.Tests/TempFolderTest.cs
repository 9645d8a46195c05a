/*
 * Gives each test instance a fresh folder under the system temp path, created in the constructor
 * and deleted with everything in it in Dispose. xUnit creates one instance per test and disposes
 * it afterwards, so tests never share files. The helpers read names through whatever order and
 * filter the recordset applies at the time, and FillPeople writes the five-person table the index
 * and sharing tests use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SylaTra.DbfData;

namespace SylaTra.Tests
{
    /// <summary>
    /// A temporary folder for the tables of one test, and the moves that list a table's names.
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format is 32 hex digits without hyphens, so each instance gets a
        /// distinct folder name.
        /// </summary>
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "sylatra-" + Guid.NewGuid().ToString("N"));

        protected TempFolderTest() { Directory.CreateDirectory(dir); }
        /// <summary>
        /// Errors while deleting are ignored, so cleanup never fails a test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        /// <summary>
        /// Character fields come back padded to their width, so the trailing spaces are trimmed.
        /// </summary>
        protected static string Name(IDbfRecordset rs) { return ((string)rs["NAME"]).TrimEnd(); }

        protected static List<string> Names(IDbfRecordset rs)
        {
            var list = new List<string>();
            // Walks from the first record to Eof, so the list follows the active index and skips
            // deleted records when the recordset hides them.
            for (rs.MoveFirst(); !rs.Eof; rs.MoveNext())
                list.Add(Name(rs));
            return list;
        }

        protected static List<string> NamesBack(IDbfRecordset rs)
        {
            var list = new List<string>();
            // Walks the same way backwards, from the last record until Bof.
            for (rs.MoveLast(); !rs.Bof; rs.MovePrevious())
                list.Add(Name(rs));
            return list;
        }

        /// <summary>
        /// NAME, AGE and BORN; the index tests fill it with five people whose ages are out of order.
        /// </summary>
        protected static List<DbfFieldInfo> PeopleStruct()
        {
            return new List<DbfFieldInfo> {
                new DbfFieldInfo("NAME", DbfFieldType.Character, 20),
                new DbfFieldInfo("AGE", DbfFieldType.Numeric, 5, 1),
                new DbfFieldInfo("BORN", DbfFieldType.Date, 8) };
        }

        /// <summary>
        /// Mixed case and unsorted ages let tests tell case-sensitive, name and age orders apart.
        /// </summary>
        protected static readonly string[] names = { "clara", "ANNA", "boris", "DORA", "ERIK" };
        protected static readonly double[] ages = { 30, 10, 20, -10, 5 };

        protected string FillPeople(bool ntx)
        {
            // Always t.dbf, so FillPeople can be called only once per test.
            string file = Path.Combine(dir, "t.dbf");
            using (IDbfRecordset rs = ntx ? (IDbfRecordset)NtxRecordset.Create(file, PeopleStruct()) : DbfRecordset.Create(file, PeopleStruct()))
                for (int i = 0; i < names.Length; i++)
                {
                    rs.AddNew();
                    // BORN is 1 January 2000 shifted by the age in days; DORA's -10 gives 22
                    // December 1999.
                    rs.Values = new object[] { names[i], ages[i], new DateTime(2000, 1, 1).AddDays(ages[i]) };
                    rs.Update();
                }
            return file;
        }
    }
}
