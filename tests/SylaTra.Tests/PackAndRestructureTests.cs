/*
 * Covers Pack and its copying of memos, the RediscoverExclusive forms of Reindex, Pack and Zap,
 * restructuring through DbfBuilder, text stored by byte length and the removal of temporary index
 * files. FillMemos and Struct build a two-field table with memos of very different lengths, which
 * the tests pack or restructure and then read back. The Serial collection keeps these tests from
 * running beside others, because the last test compares the set of .cdx files in the shared temp
 * folder before and after. DbfRecordset tables here keep memos in .fpt files and NtxRecordset
 * tables in .dbt files, as the file checks show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SylaTra.DbfData;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>
    /// Temp files are counted in the shared temp folder, so no other test runs beside these.
    /// </summary>
    [CollectionDefinition("Serial", DisableParallelization = true)]
    public class SerialCollection
    {
    }

    /// <summary>
    /// Pack with memos, the RediscoverExclusive forms, restructuring NTX tables, text in bytes and
    /// the temporary index on Dispose (issue 10).
    /// </summary>
    [Collection("Serial")]
    public class PackAndRestructureTests : TempFolderTest
    {
        /// <summary>
        /// Memo texts of 2, 100, 5, 500 and 2 characters put short and long memos side by side; the
        /// 500-character one is the memo the pack test deletes.
        /// </summary>
        static readonly string[] memos = { "m1", new string('b', 100), "third", new string('d', 500), "e5" };

        /// <summary>
        /// memoLen is the width of the memo field in the record, tried at 4 and 10 below.
        /// </summary>
        static List<DbfFieldInfo> Struct(int memoLen)
        {
            return new List<DbfFieldInfo> {
                new DbfFieldInfo("NAME", DbfFieldType.Character, 20),
                new DbfFieldInfo("NOTE", DbfFieldType.Memo, memoLen) };
        }

        /// <summary>
        /// Writes one record per memo, named N0 to N4, into m4.dbf or m10.dbf, so the two widths
        /// never share a file.
        /// </summary>
        string FillMemos(bool ntx, int memoLen)
        {
            string file = Path.Combine(dir, "m" + memoLen + ".dbf");
            using (IDbfRecordset rs = ntx ? (IDbfRecordset)NtxRecordset.Create(file, Struct(memoLen)) : DbfRecordset.Create(file, Struct(memoLen)))
                for (int i = 0; i < memos.Length; i++)
                {
                    rs.AddNew();
                    rs.Values = new object[] { "N" + i, memos[i] };
                    rs.Update();
                }
            return file;
        }

        [Fact]
        public void PackKeepsEachMemoAndShrinksTheMemoFile()
        {
            // Every mix of memo width and Pack form runs on a fresh table, which is deleted at the
            // end of each pass.
            foreach (int memoLen in new[] { 4, 10 })
                foreach (bool rediscover in new[] { false, true })
                {
                    string file = FillMemos(false, memoLen);
                    string fpt = Path.ChangeExtension(file, ".fpt");
                    long before = new FileInfo(fpt).Length;
                    using (var rs = new DbfRecordset(file, rediscover, false))
                    {
                        // Record 4 holds the 500-character memo, and removing it is what lets the
                        // memo file shrink.
                        rs.Move(4);
                        rs.Delete();
                        if (rediscover) rs.PackRediscoverExclusive(); else rs.Pack();
                        Assert.Equal(4, rs.RecordCount);
                        var left = new List<string>();
                        // The remaining memos must come back in their old order, each still with
                        // its own record.
                        for (rs.MoveFirst(); !rs.Eof; rs.MoveNext())
                            left.Add((string)rs["NOTE"]);
                        Assert.Equal(new[] { memos[0], memos[1], memos[2], memos[4] }, left);
                    }
                    Assert.True(new FileInfo(fpt).Length < before);
                    File.Delete(file);
                }
            // A memo block whose size runs past the end of the file fails the pack, though the
            // record's next memo field copies well.
            string two = Path.Combine(dir, "two.dbf");
            // Two memo fields on one record, both four wide, so the damage below hits only the
            // first.
            using (var rs = DbfRecordset.Create(two, new List<DbfFieldInfo> {
                new DbfFieldInfo("NOTE", DbfFieldType.Memo, 4), new DbfFieldInfo("NOTE2", DbfFieldType.Memo, 4) }))
            {
                rs.AddNew();
                rs.Values = new object[] { "first", "second" };
                rs.Update();
            }
            using (var f = File.OpenWrite(Path.ChangeExtension(two, ".fpt")))
            {
                // Offset 512 + 4 lies inside the header of the first memo block, where its size is
                // kept.
                f.Position = 512 + 4;
                f.Write(new byte[] { 0, 1, 0, 0 }, 0, 4);
            }
            // Pack throws DbfException even though NOTE2 on the same record could be read.
            using (var rs = new DbfRecordset(two, false, false))
                Assert.Throws<DbfException>(() => rs.Pack());
        }

        [Fact]
        public void RediscoverExclusiveFormsWorkOnAnExclusiveOpen()
        {
            using (var rs = new DbfRecordset(FillPeople(false), false, false))
            {
                // UPPER(NAME) gives an order that ignores case: ANNA, boris, clara, DORA, ERIK.
                rs.CreateIndex("BYNAME", "UPPER(NAME)", null);
                rs.ReindexRediscoverExclusive();
                rs.Index = "BYNAME";
                Assert.Equal(new[] { "ANNA", "boris", "clara", "DORA", "ERIK" }, Names(rs));
            }
            // FillPeople writes t.dbf each time, so the first table is deleted before the second
            // call creates it again.
            File.Delete(Path.Combine(dir, "t.dbf"));
            using (var rs = new NtxRecordset(FillPeople(true), false, false))
            {
                rs.CreateIndex("BYNAME", "UPPER(NAME)", null);
                rs.ReindexRediscoverExclusive();
                Assert.Equal(5, rs.RecordCount);
                // Zap through its RediscoverExclusive form empties the table.
                rs.ZapRediscoverExclusive();
                Assert.Equal(0, rs.RecordCount);
            }
        }

        [Fact]
        public void RestructuringAnNtxTableKeepsMemosFieldsAndIndexes()
        {
            string file = Path.Combine(dir, "n.dbf");
            var fields = new List<DbfFieldInfo> {
                new DbfFieldInfo("CODE", DbfFieldType.Character, 5),
                new DbfFieldInfo("CITY", DbfFieldType.Character, 10),
                new DbfFieldInfo("NOTE", DbfFieldType.Memo, 10) };
            using (var rs = NtxRecordset.Create(file, fields))
            {
                foreach (string code in new[] { "10", "100", "55", "7", "9" })
                {
                    rs.AddNew();
                    rs.Values = new object[] { code, "C" + code, "memo " + code };
                    rs.Update();
                }
                // "n" matches the table's name, so this index is n.ntx, the table's own.
                rs.CreateIndex("n", "CODE", null);
                rs.CreateIndex("CODEX", "CODE", null);
                rs.CreateIndex("CITYX", "CITY", null);
                rs["NOTE"] = rs["NOTE"];
                // The temporary index on CITY must not be carried into the builder's list.
                rs.CreateAndUseTmpIndex("CITY");

                // A builder made from an open recordset starts from its fields and its lasting
                // indexes.
                var builder = new DbfBuilder(rs);
                Assert.Equal(new[] { "N", "CODEX", "CITYX" }, builder.Indexes.Select(t => t.Name));
                // CODE turns from Character into Numeric, so "7" and "100" now sort as numbers.
                builder.Fields[0].Type = DbfFieldType.Numeric;
                builder.DeleteIndex("CITYX");
                builder.DeleteField("CITY");
                // ApplyChanged restructures the table in place and returns the same recordset
                // object.
                Assert.Same(rs, builder.ApplyChanged());

                Assert.Equal(new[] { "CODE", "NOTE" }, rs.Fields.Select(f => f.Name));
                Assert.Equal(new[] { "N", "CODEX" }, rs.Indexes.Select(t => t.Name));
                rs.Index = "CODEX";
                // Seek(9) works on the converted numeric key, and the memo of that record has
                // followed it.
                Assert.True(rs.Seek(9));
                Assert.Equal("memo 9", rs.GetValueAsString(1));
                var codes = new List<double>();
                for (rs.MoveFirst(); !rs.Eof; rs.MoveNext())
                    codes.Add(Convert.ToDouble(rs[0]));
                // In character order the codes were "10", "100", "55", "7", "9"; after the
                // conversion the keys are rebuilt in numeric order.
                Assert.Equal(new double[] { 7, 9, 10, 55, 100 }, codes);
            }
            // CITYX.ntx is gone with its tag; any .bak files are left out of the comparison.
            Assert.Equal(new[] { "CODEX.ntx", "n.dbf", "n.dbt", "n.ntx" },
                Directory.GetFiles(dir).Select(Path.GetFileName).Where(f => !f.EndsWith(".bak")).OrderBy(f => f, StringComparer.Ordinal));
            // GetDataTable reads the rebuilt table through a filter; DataTable column lookup
            // ignores case, so "Note" finds NOTE.
            Assert.Equal("memo 100", NtxRecordset.GetDataTable(file, "CODE = 100", null).Rows[0]["Note"]);
        }

        [Fact]
        public void RestructuringDoesNotKeepTheTemporaryIndex()
        {
            using (var rs = new DbfRecordset(FillPeople(false), false, false))
            {
                rs.CreateIndex("BYAGE", "AGE", null);
                // The temporary index is current when the builder runs, yet only BYAGE survives
                // the restructure.
                rs.CreateAndUseTmpIndex("UPPER(NAME)");
                var builder = new DbfBuilder(rs);
                builder.AppendField("EXTRA", DbfFieldType.Numeric, 5);
                builder.ApplyChanged();
                Assert.Equal(new[] { "BYAGE" }, rs.Indexes.Select(t => t.Name));
            }
        }

        [Fact]
        public void ABuilderAppliedTwiceKeepsTheValues()
        {
            // The builder first creates the table and is then applied again to alter it while it
            // is open.
            var builder = new DbfBuilder(Path.Combine(dir, "b.dbf"));
            PeopleStruct().ForEach(f => builder.AppendField(f));
            using (IDbfRecordset rs = builder.ApplyChanged())
            {
                rs.AddNew();
                rs.Values = new object[] { "ANNA", 10, new DateTime(2000, 1, 1) };
                rs.Update();
                builder.AppendField("EXTRA", DbfFieldType.Numeric, 5);
                // The second ApplyChanged restructures the open table and keeps the record written
                // between the two calls.
                Assert.Same(rs, builder.ApplyChanged());
                rs.MoveFirst();
                Assert.Equal("ANNA", Name(rs));
                Assert.Equal(10, Convert.ToDouble(rs["AGE"]));
            }
        }

        [Fact]
        public void TextIsMeasuredInBytes()
        {
            // Both passes use u.dbf, so every file in dir is deleted after each pass and the
            // second Create starts clean.
            string file = Path.Combine(dir, "u.dbf");
            var fields = new List<DbfFieldInfo> {
                new DbfFieldInfo("NAME", DbfFieldType.Character, 30),
                new DbfFieldInfo("NOTE", DbfFieldType.Memo, 10) };
            foreach (bool ntx in new[] { false, true })
            {
                using (IDbfRecordset rs = ntx ? (IDbfRecordset)NtxRecordset.Create(file, fields) : DbfRecordset.Create(file, fields, DbfCodePage.None))
                {
                    rs.AddNew();
                    // These Cyrillic strings can take more bytes than characters, and both the
                    // field width and the memo length have to be counted in bytes for the values
                    // to come back whole.
                    rs.Values = new object[] { "Привіт Світ", "Довгий мемо: Щука" };
                    rs.Update();
                    rs.MoveFirst();
                    // Character fields come back padded to their width, hence TrimEnd; the memo
                    // returns exactly as written.
                    Assert.Equal("Привіт Світ", rs.GetValueAsString(0).TrimEnd());
                    Assert.Equal("Довгий мемо: Щука", rs.GetValueAsString(1));
                }
                foreach (string f in Directory.GetFiles(dir)) File.Delete(f);
            }
        }

        [Fact]
        public void DisposeDeletesTheTemporaryIndex()
        {
            string temp = Path.GetTempPath();
            foreach (bool ntx in new[] { false, true })
            {
                string file = FillPeople(ntx);
                // For both recordset types the temporary index is a .cdx file in the system temp
                // folder.
                var before = Directory.GetFiles(temp, "*.cdx");
                using (IDbfRecordset rs = ntx ? (IDbfRecordset)new NtxRecordset(file, false, false) : new DbfRecordset(file, false, false))
                {
                    rs.CreateAndUseTmpIndex("UPPER(NAME)");
                    // The count must change while the temporary index is open, and after Dispose
                    // the list must match the earlier one exactly.
                    Assert.NotEqual(before.Length, Directory.GetFiles(temp, "*.cdx").Length);
                }
                Assert.Equal(before, Directory.GetFiles(temp, "*.cdx"));
                File.Delete(file);
            }
        }
    }
}
