/*
 * Writes memo fields into a table with an .fpt file through DbfRecordset, and checks that a
 * zero-length text block reads as empty and that replacing some memos keeps the others. A second
 * test builds a table header byte by byte with two variable fields, copies in an .fpt made by the
 * library, and checks that each field keeps the last value written to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SylaTra.DbfData;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>
    /// Memo and variable fields written and read back in FPT files (issue 20).
    /// </summary>
    public class MemoTests : TempFolderTest
    {
        [Fact]
        public void ReplacingFptMemosKeepsTheOthers()
        {
            string file = Path.Combine(dir, "f.dbf");
            var memos = new[] { "first", new string('b', 100), "third" };
            using (var rs = DbfRecordset.Create(file, new List<DbfFieldInfo> { new DbfFieldInfo("NOTE", DbfFieldType.Memo, 4) }))
                foreach (string m in memos)
                {
                    rs.AddNew();
                    rs["NOTE"] = m;
                    rs.Update();
                }
            // A text block of length 0, as other programs may leave one, reads as empty text.
            using (var f = File.OpenWrite(Path.ChangeExtension(file, ".fpt")))
            {
                // The first memo's block starts right after the 512-byte .fpt header, and the 4
                // bytes after the block's type word are its length, zeroed here.
                f.Position = 512 + 4;
                f.Write(new byte[4], 0, 4);
            }
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.MoveFirst();
                Assert.Equal("", (string)rs["NOTE"]);
                // Record 1 gets more text than its zeroed block held, and record 3 far more than
                // "third", while record 2's 100 b's must survive both writes.
                memos[0] = new string('a', 80);
                memos[2] = new string('c', 300);
                foreach (int i in new[] { 0, 2 })
                {
                    rs.Move(i + 1);
                    rs["NOTE"] = memos[i];
                    rs.Update();
                }
                Assert.Equal(memos, Enumerable.Range(1, 3).Select(i => { rs.Move(i); return (string)rs["NOTE"]; }));
            }
        }

        [Fact]
        public void VariableFieldsTakeEachValue()
        {
            // A FoxPro 2 table of another program, with an FPT file and the variable fields I4 and V20.
            string src = Path.Combine(dir, "src.dbf");
            DbfRecordset.Create(src, new List<DbfFieldInfo> { new DbfFieldInfo("NOTE", DbfFieldType.Memo, 10) }).Close();
            string file = Path.Combine(dir, "v.dbf");
            // 0xF5 marks a FoxPro 2 table with a memo file. Bytes 4 to 7 give zero records, 97 is
            // the header length (32 for the header, 32 for each of the two fields, and 1 for the
            // end mark), and 25 is the record length (1 deletion flag plus 4 plus 20).
            var head = new List<byte> { 0xF5, 124, 1, 1, 0, 0, 0, 0, 97, 0, 25, 0 };
            head.AddRange(new byte[20]);
            foreach (var f in new[] { Tuple.Create("I4", 4), Tuple.Create("V20", 20) })
            {
                // Each field descriptor takes 32 bytes, with the name from byte 0, the type at
                // byte 11 and the length at byte 16.
                var d = new byte[32];
                Encoding.ASCII.GetBytes(f.Item1).CopyTo(d, 0);
                d[11] = (byte)'V';
                d[16] = (byte)f.Item2;
                head.AddRange(d);
            }
            head.Add(13);
            File.WriteAllBytes(file, head.ToArray());
            File.Copy(Path.ChangeExtension(src, ".fpt"), Path.ChangeExtension(file, ".fpt"));
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.AddNew();
                // Each field is written twice, the second time with a value of another type, and
                // the reads after Update must give those second values.
                rs["I4"] = 5;
                rs["V20"] = "ab";
                rs["I4"] = 6;
                rs["V20"] = 3e9;
                rs.Update();
                rs.MoveFirst();
                Assert.Equal(6, rs["I4"]);
                Assert.Equal(3e9, rs["V20"]);
            }
        }
    }
}
