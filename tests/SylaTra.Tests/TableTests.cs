/*
 * Tests of plain tables for both formats: creating, opening, moving, editing, deleting, packing
 * and zapping them, and restructuring them with DbfBuilder. Most tests fill a table through Fill
 * and then close and reopen it, so the asserts read what reached the files rather than what sits
 * in a buffer. Several tests patch raw bytes instead: they rely on the standard DBF header layout,
 * with the header length at offset 8, the record length at offset 10 and 32-byte field descriptors
 * after a 32-byte header. These tests set a field type, a time value or a null flag directly and
 * then check how the recordset reads it.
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
    /// Plain tables (issue 2): create, open, move, edit, pack and zap, restructure.
    /// </summary>
    public class TableTests : TempFolderTest
    {
        /// <summary>
        /// Five fields, one of each of the basic types; AGE has width 5 with one decimal, and NOTES
        /// is a memo, so creating the table also makes a memo file.
        /// </summary>
        static List<DbfFieldInfo> Struct()
        {
            return new List<DbfFieldInfo> {
                new DbfFieldInfo("NAME", DbfFieldType.Character, 20),
                new DbfFieldInfo("AGE", DbfFieldType.Numeric, 5, 1),
                new DbfFieldInfo("BORN", DbfFieldType.Date, 8),
                new DbfFieldInfo("ALIVE", DbfFieldType.Logical, 1),
                new DbfFieldInfo("NOTES", DbfFieldType.Memo, 10) };
        }

        /// <summary>
        /// The file name comes from the format and the record count, so Fill(false, "A", "B")
        /// writes cdx2.dbf. Two calls with the same format and count in one test would reuse the
        /// file.
        /// </summary>
        string Fill(bool ntx, params string[] names)
        {
            string file = Path.Combine(dir, (ntx ? "ntx" : "cdx") + names.Length + ".dbf");
            IDbfRecordset rs = ntx ? (IDbfRecordset)NtxRecordset.Create(file, Struct()) : DbfRecordset.Create(file, Struct());
            using (rs)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    rs.AddNew();
                    // Record i gets AGE i + 1, BORN 1 January 2000 plus i days, ALIVE for even i,
                    // and the memo "memo " plus the name. For "BORIS" at i = 1 that gives 2.0, 2
                    // January and false.
                    rs.Values = new object[] { names[i], (double)(i + 1), new DateTime(2000, 1, i + 1), i % 2 == 0, "memo " + names[i] };
                    rs.Update();
                }
            }
            return file;
        }

        [Fact]
        public void CreateWritesTableAndMemoFiles()
        {
            string cdx = Path.Combine(dir, "a.dbf"), ntx = Path.Combine(dir, "b.dbf");
            DbfRecordset.Create(cdx, Struct()).Close();
            NtxRecordset.Create(ntx, Struct()).Close();
            // The CDX format keeps memos in .fpt and the NTX format in .dbt.
            Assert.True(File.Exists(Path.ChangeExtension(cdx, ".fpt")));
            Assert.True(File.Exists(Path.ChangeExtension(ntx, ".dbt")));

            foreach (var type in new[] { DbfRecordsetType.DbfFptCdx, DbfRecordsetType.DbfDbtNtx })
            {
                // The file name uses the enum's number so the two formats write separate files.
                string file = Path.Combine(dir, "built" + (int)type + ".dbf");
                var builder = new DbfBuilder(file, type, DbfCodePage.cp866);
                builder.AppendField("NAME", DbfFieldType.Character, 10);
                builder.AppendField("NOTES", DbfFieldType.Memo);
                using (IDbfRecordset rs = builder.ApplyChanged())
                {
                    Assert.Equal(type, rs.RecordsetType);
                    Assert.Equal(2, rs.FieldCount);
                }
                Assert.True(File.Exists(Path.ChangeExtension(file, type == DbfRecordsetType.DbfFptCdx ? ".fpt" : ".dbt")));
            }
        }

        [Fact]
        public void OpenDbfReadsStructureAndValues()
        {
            foreach (bool ntx in new[] { false, true })
            {
                string file = Fill(ntx, "ANNA", "BORIS");
                string error;
                using (IDbfRecordset rs = DbfUtils.OpenDbf(file, false, false, out error))
                {
                    // OpenDbf picks the class from the file itself, not from a caller flag.
                    Assert.IsType(ntx ? typeof(NtxRecordset) : typeof(DbfRecordset), rs);
                    Assert.Equal(5, rs.FieldCount);
                    Assert.Equal(new[] { "NAME", "AGE", "BORN", "ALIVE", "NOTES" }, rs.Fields.Select(f => f.Name));
                    Assert.Equal(2, rs.RecordCount);
                    // The paths are compared in full form and without case, so a relative or
                    // differently cased FileName still passes.
                    Assert.Equal(Path.GetFullPath(file), Path.GetFullPath(rs.FileName), StringComparer.OrdinalIgnoreCase);
                    Assert.EndsWith(ntx ? ".dbt" : ".fpt", rs.MemoFileName, StringComparison.OrdinalIgnoreCase);
                    Assert.NotNull(rs.Encoding);
                    rs.MoveFirst();
                    // Index 0 and "NAME" are the same field; character values come back padded to
                    // the field width, hence TrimEnd.
                    Assert.Equal("ANNA", ((string)rs[0]).TrimEnd());
                    Assert.Equal(1.0, Convert.ToDouble(rs["AGE"]));
                    Assert.Equal(new DateTime(2000, 1, 1), rs["BORN"]);
                    Assert.Equal(true, rs["ALIVE"]);
                    Assert.Equal("ANNA", rs.Values[0]);
                    Assert.Equal("memo ANNA", rs.GetValueAsString("NOTES"));
                }
            }
        }

        [Fact]
        public void MovesAndDeletedRecords()
        {
            string file = Fill(false, "A", "B", "C", "D", "E");
            using (var rs = new DbfRecordset(file, true))
            {
                rs.MoveLast();
                // Positions count from 1, so the last of five records is 5.
                Assert.Equal(5, rs.AbsolutePosition);
                rs.MovePrevious();
                Assert.Equal("D", rs.GetValueAsString(0).TrimEnd());
                // Move takes an absolute record number: 2 is "B", whatever the current position.
                rs.Move(2);
                Assert.Equal("B", rs.GetValueAsString(0).TrimEnd());
                // MoveNext(2) steps two records from position 2, landing on 4.
                rs.MoveNext(2);
                Assert.Equal(4, rs.AbsolutePosition);
                rs.MoveFirst();
                // Stepping back from the first record sets Bof rather than wrapping around.
                rs.MovePrevious();
                Assert.True(rs.Bof);
                rs.Move(3);
                Assert.True(rs.Delete());
                Assert.True(rs.Deleted);
                // Deleted records stay visible until ShowDeletedRecord is turned off; after that
                // "C" is skipped.
                Assert.Equal(new[] { "A", "B", "C", "D", "E" }, Names(rs));
                rs.ShowDeletedRecord = false;
                Assert.Equal(new[] { "A", "B", "D", "E" }, Names(rs));
                rs.MoveLast();
                rs.MoveNext();
                Assert.True(rs.Eof);
            }
        }

        [Fact]
        public void EditsRoundTripThroughFiles()
        {
            foreach (bool ntx in new[] { false, true })
            {
                string file = Fill(ntx, "A", "B");
                string error;
                using (IDbfRecordset rs = DbfUtils.OpenDbf(file, false, false, out error))
                {
                    rs.Move(2);
                    rs.Edit();
                    rs.PutValue("NAME", "CHANGED");
                    rs[1] = 42.5;
                    // A 700-character memo checks that longer memo text survives the round trip
                    // through the memo file.
                    rs.PutValue("NOTES", new string('x', 700));
                    rs.Update();
                    rs.Move(1);
                    Assert.True(rs.Delete());
                    // Recall clears the mark; the second Delete leaves record 1 deleted for the
                    // reopen to see.
                    Assert.True(rs.Recall());
                    Assert.False(rs.Deleted);
                    rs.Delete();
                }
                using (IDbfRecordset rs = DbfUtils.OpenDbf(file, false, false, out error))
                {
                    // Without this, Move(1) would not reach the deleted record.
                    rs.ShowDeletedRecord = true;
                    rs.Move(2);
                    Assert.Equal("CHANGED", rs.GetValueAsString(0).TrimEnd());
                    Assert.Equal(42.5, Convert.ToDouble(rs[1]));
                    Assert.Equal(new string('x', 700), rs.GetValueAsString("NOTES"));
                    Assert.False(rs.Deleted);
                    rs.Move(1);
                    Assert.True(rs.Deleted);
                }
            }
        }

        [Fact]
        public void NonAsciiTextRoundTripsInTheTableCodePage()
        {
            // The Cyrillic text is stored in each code page and must decode back the same.
            foreach (var cp in new[] { DbfCodePage.cp866, DbfCodePage.windows_1251 })
            {
                string file = Path.Combine(dir, "cp" + (int)cp + ".dbf");
                using (var rs = DbfRecordset.Create(file, Struct(), cp))
                {
                    rs.AddNew();
                    rs["NAME"] = "Привет мир";
                    rs["NOTES"] = "Памятка ёЁ";
                    rs.Update();
                }
                using (var rs = new DbfRecordset(file))
                {
                    // The code page passed to Create is read back from the file on open.
                    Assert.Equal(cp, rs.CodePage);
                    rs.MoveFirst();
                    Assert.Equal("Привет мир", rs.GetValueAsString(0).TrimEnd());
                    Assert.Equal("Памятка ёЁ", rs["NOTES"]);
                }
            }
        }

        [Fact]
        public void PackAndZap()
        {
            foreach (bool rediscover in new[] { false, true })
            {
                string file = Fill(false, "A", "B", "C");
                using (var rs = new DbfRecordset(file, false, false, true))
                {
                    rs.Move(2);
                    rs.Delete();
                    // Both pack variants must drop the deleted "B" and leave "A" and "C" in order.
                    if (rediscover) rs.PackRediscoverExclusive(); else rs.Pack();
                    Assert.Equal(2, rs.RecordCount);
                    Assert.Equal(new[] { "A", "C" }, Names(rs));
                    if (rediscover) rs.ZapRediscoverExclusive(); else rs.Zap();
                    Assert.Equal(0, rs.RecordCount);
                    // After a zap the table is empty, so MoveFirst lands at once on Eof.
                    rs.MoveFirst();
                    Assert.True(rs.Eof);
                }
            }
        }

        [Fact]
        public void BuilderRestructuresAnOpenTable()
        {
            string file = Fill(false, "ANNA", "BORIS");
            using (var rs = new DbfRecordset(file, false, false))
            {
                var builder = new DbfBuilder(rs);
                // Inserting CODE at 0, dropping ALIVE and moving NOTES to 1 leads to the order
                // CODE, NOTES, NAME, AGE, BORN checked below.
                builder.InsertField(0, "CODE", DbfFieldType.Numeric, 4);
                builder.DeleteField("ALIVE");
                builder.MoveField("NOTES", 1);
                List<DbfCheckInfo> messages;
                Assert.Equal(CheckInfoType.None, builder.CheckStructure(out messages));

                // Width 2 is shorter than the stored names, so the check warns with
                // FieldDataTrancate. The width is restored before applying.
                builder.Fields.First(f => f.Name == "NAME").Len = 2;
                Assert.Equal(CheckInfoType.Worning, builder.CheckStructure(out messages));
                Assert.Contains(messages, m => m.Info == CheckInfo.FieldDataTrancate);
                builder.Fields.First(f => f.Name == "NAME").Len = 20;

                builder.AppendField("CODE", DbfFieldType.Character, 3);
                // A second CODE field is an error; the result is masked because CheckStructure may
                // combine several levels in one value.
                Assert.Equal(CheckInfoType.Error, builder.CheckStructure(out messages) & CheckInfoType.Error);
                // Removing the last field drops the duplicate again so the structure can be
                // applied.
                builder.DeleteField(builder.Fields.Count - 1);

                using (IDbfRecordset changed = builder.ApplyChanged())
                {
                    Assert.Equal(new[] { "CODE", "NOTES", "NAME", "AGE", "BORN" }, changed.Fields.Select(f => f.Name));
                    changed.MoveFirst();
                    // The memo text follows its field to the new position.
                    Assert.Equal("memo ANNA", changed["NOTES"]);
                    Assert.Equal("ANNA", changed.GetValueAsString("NAME").TrimEnd());
                    changed.MoveLast();
                    Assert.Equal(2.0, Convert.ToDouble(changed["AGE"]));
                }
            }
        }

        [Fact]
        public void RelativeNamesKeepTheMemoBesideTheTable()
        {
            string cwd = Directory.GetCurrentDirectory();
            // The current directory is switched so bare file names resolve into the temp folder.
            // The finally block restores it because the setting is process-wide.
            Directory.SetCurrentDirectory(dir);
            try
            {
                foreach (bool ntx in new[] { false, true })
                {
                    string file = ntx ? "rel_ntx.dbf" : "rel_cdx.dbf";
                    using (IDbfRecordset rs = ntx ? (IDbfRecordset)NtxRecordset.Create(file, Struct()) : DbfRecordset.Create(file, Struct()))
                    {
                        rs.AddNew();
                        rs["NOTES"] = "beside";
                        rs.Update();
                    }
                    string error;
                    using (IDbfRecordset rs = DbfUtils.OpenDbf(file, false, false, out error))
                    {
                        rs.MoveFirst();
                        Assert.Equal("beside", rs.GetValueAsString("NOTES"));
                    }
                    // With a relative table name the memo file must land in the same folder as the
                    // table.
                    Assert.True(File.Exists(Path.Combine(dir, ntx ? "rel_ntx.dbt" : "rel_cdx.fpt")));
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Fact]
        public void OpenDbfRejectsAFileThatIsNotATable()
        {
            string file = Path.Combine(dir, "text.dbf");
            File.WriteAllText(file, "hello, world");
            string error;
            Assert.Null(DbfUtils.OpenDbf(file, false, false, out error));
            // The error is expected to quote the first byte of the file in hex, here the 'h' of
            // "hello".
            Assert.Contains("0x68", error);

            // An unknown field type fails the open rather than leaving only the fields before it.
            file = Fill(false, "A", "B");
            // 32 skips the file header and another 32 skips the first field descriptor; byte 11 of
            // the second descriptor is its type. Setting it to 'X' gives AGE an unknown type.
            using (var fs = File.OpenWrite(file)) { fs.Position = 32 + 32 + 11; fs.WriteByte((byte)'X'); }
            using (IDbfRecordset rs = DbfUtils.OpenDbf(file, false, false, out error))
                Assert.Equal(0, rs.FieldCount);
        }

        [Fact]
        public void BinaryDatesTimesAndBigIntegersRoundTrip()
        {
            string file = Path.Combine(dir, "bin.dbf");
            var day = new DateTime(2024, 3, 15);
            // The narrow Date widths 3 and 4 are binary dates. BIG holds 5e9, beyond the 32-bit
            // range, and SMALL is a 2-byte integer.
            using (var rs = DbfRecordset.Create(file, new List<DbfFieldInfo> {
                new DbfFieldInfo("D3", DbfFieldType.Date, 3), new DbfFieldInfo("D4", DbfFieldType.Date, 4),
                new DbfFieldInfo("BIG", DbfFieldType.Integer, 8), new DbfFieldInfo("AT", DbfFieldType.DateTime, 4),
                new DbfFieldInfo("SMALL", DbfFieldType.Integer, 2) }))
            {
                rs.AddNew();
                rs["D3"] = day;
                rs["D4"] = day;
                rs["BIG"] = 5e9;
                rs["SMALL"] = -5;
                rs.Update();
            }
            // The 4-byte time field holds milliseconds since midnight at record offset 1 + 3 + 4 + 8.
            byte[] bytes = File.ReadAllBytes(file);
            // The header length at offset 8 is where the first record starts. Adding 16 skips the
            // deletion flag and the 3-, 4- and 8-byte fields to reach AT. 47107000 ms is 13 h
            // (46800000) + 5 min (300000) + 7 s (7000).
            BitConverter.GetBytes(47107000).CopyTo(bytes, BitConverter.ToUInt16(bytes, 8) + 16);
            File.WriteAllBytes(file, bytes);
            using (var rs = new DbfRecordset(file))
            {
                rs.MoveFirst();
                Assert.Equal(day, rs["D3"]);
                Assert.Equal(day, rs["D4"]);
                Assert.Equal(5000000000L, Convert.ToInt64(rs["BIG"]));
                rs.Edit();
                // The value reads back as a long, so adding one stays exact at 5000000001.
                rs["BIG"] = (long)rs["BIG"] + 1;
                rs.Update();
                Assert.Equal(5000000001L, rs["BIG"]);
                Assert.Equal(new TimeSpan(13, 5, 7), ((DateTime)rs["AT"]).TimeOfDay);
                Assert.Equal(-5, rs["SMALL"]);
            }
        }

        [Fact]
        public void NullFlagsAndAutoincrementFields()
        {
            string file = Path.Combine(dir, "flags.dbf");
            var fields = new List<DbfFieldInfo> { new DbfFieldInfo("NAME", DbfFieldType.Character, 10), new DbfFieldInfo("ID", DbfFieldType.Numeric, 5) };
            fields[0].Flags = DbfFieldFlags.Nullable;
            fields[1].Flags = DbfFieldFlags.Autoinc;
            DbfRecordset.Create(file, fields).Close();
            // The hidden flag field of the nullable NAME takes one byte after ID, at offset 16.
            byte[] header = File.ReadAllBytes(file);
            // The record length is 1 deletion byte + 10 + 5 + 1 flag byte = 17.
            Assert.Equal(17, BitConverter.ToUInt16(header, 10));
            // The third descriptor starts at 32 + 64; its byte 12 holds the field's offset in the
            // record, 1 + 10 + 5 = 16.
            Assert.Equal(16, BitConverter.ToUInt16(header, 32 + 64 + 12));
            double first;
            using (var rs = new DbfRecordset(file))
            {
                rs.AddNew();
                rs["NAME"] = "A";
                rs.Update();
                first = Convert.ToDouble(rs["ID"]);
                rs.Edit();
                rs["ID"] = 999;
                rs.Update();
                // The new record starts from the buffer of the one holding 999.
                rs.AddNew();
                rs["NAME"] = "B";
                rs.Update();
                // The next automatic ID is expected to be first + 1, not 1000, even though the
                // record buffer held 999.
                Assert.Equal(first + 1, Convert.ToDouble(rs["ID"]));
            }
            // Bit 0 of the flag byte is NAME's: set in the first record, NAME reads null there.
            header = File.ReadAllBytes(file);
            // Only the first record's flag byte is set; the second record must still read "B".
            header[BitConverter.ToUInt16(header, 8) + 16] = 1;
            File.WriteAllBytes(file, header);
            using (var rs = new DbfRecordset(file))
            {
                rs.MoveFirst();
                Assert.Null(rs["NAME"]);
                rs.MoveNext();
                Assert.Equal("B", Name(rs));
            }
        }
    }
}
