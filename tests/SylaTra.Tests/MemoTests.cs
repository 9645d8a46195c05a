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
                f.Position = 512 + 4;
                f.Write(new byte[4], 0, 4);
            }
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.MoveFirst();
                Assert.Equal("", (string)rs["NOTE"]);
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
    }
}
