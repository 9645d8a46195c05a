/*
 * Exercises the NTX side of the DBF library end to end: each test builds the people table through
 * FillPeople, opens it in an NtxRecordset and checks the order in which names come back through
 * the Names, NamesBack and Name helpers. Indexes are created, dropped and reopened from their .ntx
 * files, so several tests close the recordset and open a new one to prove the order lives on disk.
 * Records are edited, deleted, packed and zapped while indexes are open, and the keys are read
 * back afterwards. One test scans the shared temp folder for the temporary index file, and the
 * last one builds a tree several pages deep.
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
    /// NTX index driver (issue 5): one order a .ntx file, order, seek, keys following the data.
    /// </summary>
    public class NtxTests : TempFolderTest
    {
        [Fact]
        public void CreateIndexWritesNtxFilesThatOpenAgain()
        {
            // The same five people feed every test here, and their order in each index is what the
            // assertions spell out.
            string file = FillPeople(true);
            // ToString reports the tag in upper case and an empty For when none was given, so
            // "byName" and a null filter both show up normalised.
            var expected = new[] {
                "Name='BYNAME' Expression='NAME' For='' Ascend=True",
                "Name='BYAGE' Expression='AGE' For='AGE>0' Ascend=False",
                "Name='BYBORN' Expression='BORN' For='' Ascend=True",
                "Name='BYROUND' Expression='AGE/3' For='' Ascend=True" };
            using (var rs = new NtxRecordset(file, false, false))
            {
                // The tag is given in lower case: the index reports BYNAME, yet the file on disk
                // keeps the spelling byName.ntx, as checked below.
                rs.CreateIndex("byName", "NAME", null);
                rs.CreateIndex("BYAGE", "AGE", "AGE>0", false);
                rs.CreateIndex("BYBORN", "BORN", "", true);
                // For these five rows the AGE/3 order (DORA, ERIK, ANNA, boris, clara) is the same
                // as plain ascending AGE.
                rs.CreateIndex("BYROUND", "AGE/3", null, 6, 0);
                Assert.Equal(expected, rs.Indexes.Select(t => t.ToString()));
                // BYROUND, created last, is current; for these rows BYBORN would give the same
                // order.
                Assert.Equal(new[] { "DORA", "ERIK", "ANNA", "boris", "clara" }, Names(rs));
            }
            foreach (string tag in new[] { "byName", "BYAGE", "BYBORN", "BYROUND" })
                Assert.True(File.Exists(Path.Combine(dir, tag + ".ntx")));
            // BYAGE holds four keys, because its filter drops one of the five people, and they fit
            // in a single page: one header page plus one root page makes 2048 bytes.
            byte[] ntx = File.ReadAllBytes(Path.Combine(dir, "BYAGE.ntx"));
            Assert.Equal(2 * 1024, ntx.Length);
            Assert.Equal(6, BitConverter.ToUInt16(ntx, 0));           // signature
            Assert.Equal(1024u, BitConverter.ToUInt32(ntx, 4));       // root page offset
            // Five is the width of the AGE key here; the 8 are the bytes each item carries besides
            // the key.
            Assert.Equal(5 + 8, BitConverter.ToUInt16(ntx, 12));      // item size
            Assert.Equal(1, ntx[280]);                                // descending
            Assert.Equal(4, BitConverter.ToUInt16(ntx, 1024));        // keys in the root page
            // A fresh open knows nothing of the tag files created above, so each must be added
            // back.
            using (var rs = new NtxRecordset(file, false, false))
            {
                Assert.Empty(rs.Indexes);
                // AddIndexFile takes a bare tag, a name with its .ntx extension or a full path.
                foreach (string tag in new[] { "byName", "BYAGE.ntx", Path.Combine(dir, "BYBORN.ntx"), "BYROUND" })
                    rs.AddIndexFile(tag);
                Assert.Equal(expected, rs.Indexes.Select(t => t.ToString()));
                // The first file added is current after all four are added; ordinal order puts
                // upper case before lower case, hence ANNA, DORA, ERIK before boris.
                Assert.Equal("BYNAME", rs.Index);
                Assert.Equal(new[] { "ANNA", "DORA", "ERIK", "boris", "clara" }, Names(rs));
            }
        }

        [Fact]
        public void IndexAndSetIndexMoveInKeyOrder()
        {
            using (var rs = new NtxRecordset(FillPeople(true), false, false))
            {
                rs.CreateIndex("BYNAME", "NAME", null);
                rs.CreateIndex("BYAGE", "AGE", "AGE>0", false);
                rs.CreateIndex("BYBORN", "BORN", null);
                // Index takes a tag name; NamesBack walks from the last key, giving BYNAME
                // reversed.
                rs.Index = "BYNAME";
                Assert.Equal("BYNAME", rs.Index);
                Assert.Equal(new[] { "clara", "boris", "ERIK", "DORA", "ANNA" }, NamesBack(rs));
                // SetIndex counts from 1: 2 is BYAGE, descending with AGE>0, so the person whose
                // age fails the filter is left out.
                rs.SetIndex(2);
                Assert.Equal(new[] { "clara", "boris", "ANNA", "ERIK" }, Names(rs));
                rs.SetIndex(3);
                Assert.Equal(new[] { "DORA", "ERIK", "ANNA", "boris", "clara" }, Names(rs));
                // An empty tag drops the order, and the walk falls back to record order.
                rs.Index = "";
                Assert.Equal(names, Names(rs));
            }
        }

        [Fact]
        public void SeekFoundAndNotFound()
        {
            using (var rs = new NtxRecordset(FillPeople(true), false, false))
            {
                rs.CreateIndex("BYNAME", "NAME", null);
                rs.CreateIndex("BYAGE", "AGE", null);
                rs.CreateIndex("BYBORN", "BORN", null, false);
                rs.Index = "BYNAME";
                // Seek matches a prefix: "bor" lands on boris, record 3.
                Assert.True(rs.Seek("bor"));
                Assert.Equal(3, rs.AbsolutePosition);
                // The comparison is case sensitive: "BOR" finds nothing, and a failed seek leaves
                // the recordset at Eof with Found false.
                Assert.False(rs.Seek("BOR"));
                Assert.False(rs.Found);
                Assert.True(rs.Eof);
                rs.Index = "BYAGE";
                // Numeric keys seek by value; the negative age belongs to record 4, and no one is
                // aged 11.
                Assert.True(rs.Seek(-10));
                Assert.Equal(4, rs.AbsolutePosition);
                Assert.False(rs.Seek(11));
                rs.Index = "BYBORN";
                // Date keys accept a DateTime or a string; "200001" matches as a prefix because
                // DBF date keys are kept in YYYYMMDD form.
                Assert.True(rs.Seek(new DateTime(2000, 1, 11)));
                Assert.Equal(2, rs.AbsolutePosition);
                Assert.True(rs.Seek("200001"));
            }
        }

        [Fact]
        public void KeysFollowTheData()
        {
            string file = FillPeople(true);
            using (var rs = new NtxRecordset(file, false, false))
            {
                // LIVE keeps only undeleted records, so its key count drops on Delete and rises
                // again on Recall.
                rs.CreateIndex("LIVE", "NAME", "!DELETED()");
                // BYNAME, created last, is current for the seeks and edits that follow.
                rs.CreateIndex("BYNAME", "NAME", null);
                rs.AddNew();
                rs.PutValue("NAME", "BEA");
                rs.Update();
                // Renaming DORA to ALF must move its key and not only change the record: ALF now
                // sorts first.
                rs.Seek("DORA");
                rs.PutValue("NAME", "ALF");
                rs.Update();
                Assert.Equal(new[] { "ALF", "ANNA", "BEA", "ERIK", "boris", "clara" }, Names(rs));
                rs.Seek("BEA");
                rs.Delete();
                rs.Index = "LIVE";
                // Six records with BEA deleted leave five keys in LIVE.
                Assert.Equal(5, rs.OrdKeyCount);
                rs.Index = "BYNAME";
                rs.Seek("BEA");
                rs.Recall();
                rs.Seek("ERIK");
                rs.Delete();
                // Pack removes ERIK, which is deleted at that point, and updates the open indexes;
                // BEA survives because Recall cleared its mark.
                rs.Pack();
                rs.Index = "LIVE";
                Assert.Equal(new[] { "ALF", "ANNA", "BEA", "boris", "clara" }, Names(rs));
            }
            using (var rs = new NtxRecordset(file, false, false))
            {
                // Reopening reads BYNAME from disk, so the packed order must already be stored
                // there.
                rs.AddIndexFile("BYNAME");
                Assert.Equal(new[] { "ALF", "ANNA", "BEA", "boris", "clara" }, Names(rs));
                // Zap empties the table and its index together; after reopening, ZOE must be the
                // only key.
                rs.Zap();
                rs.AddNew();
                rs.PutValue("NAME", "ZOE");
                rs.Update();
            }
            using (var rs = new NtxRecordset(file, false, false))
            {
                rs.AddIndexFile("BYNAME");
                Assert.Equal(new[] { "ZOE" }, Names(rs));
            }
        }

        [Fact]
        public void IndexFilesDeleteClearAndReindex()
        {
            string file = FillPeople(true);
            string second = Path.Combine(dir, "second.ntx");
            using (var rs = new NtxRecordset(file, false, false))
            {
                // A tag with the table's own name goes to t.ntx; IndexesClear keeps it, and a
                // later open picks it up without AddIndexFile.
                rs.CreateIndex("t", "NAME", null);                   // the table's own index, t.ntx
                rs.CreateIndex("BYAGE", "AGE", null);
                // This overload names the file: BYBORN, descending, is written to second.ntx and
                // not to BYBORN.ntx.
                rs.CreateIndex("BYBORN", "BORN", null, second, false);
                Assert.True(File.Exists(second));
                Assert.Equal(new[] { "T", "BYAGE", "BYBORN" }, rs.Indexes.Select(t => t.Name));
                // DeleteIndex removes the .ntx file as well as the tag.
                rs.DeleteIndex("BYAGE");
                Assert.False(File.Exists(Path.Combine(dir, "BYAGE.ntx")));
                rs.IndexesClear();
                Assert.Equal(new[] { "T" }, rs.Indexes.Select(t => t.Name));
                // Adding second.ntx back brings BYBORN in and, as asserted, makes it current.
                rs.AddIndexFile(second);
                Assert.Equal(new[] { "T", "BYBORN" }, rs.Indexes.Select(t => t.Name));
                Assert.Equal("BYBORN", rs.Index);
                Assert.Equal(new[] { "clara", "boris", "ANNA", "ERIK", "DORA" }, Names(rs));
            }
            // The table changed without its index: Reindex brings the keys back.
            string ntx = Path.ChangeExtension(file, ".ntx"), saved = Path.Combine(dir, "saved.bin");
            // The table's own index is moved aside so the next open cannot find it, and renaming
            // record 1 leaves that index untouched.
            File.Copy(ntx, saved);
            File.Delete(ntx);
            using (var rs = new NtxRecordset(file, false, false))
            {
                rs.Move(1);
                rs.PutValue("NAME", "AARON");
                rs.Update();
            }
            // The stale index comes back: its keys still hold record 1's old name, so AARON is not
            // found until Reindex rebuilds the keys from the data.
            File.Copy(saved, ntx, true);
            using (var rs = new NtxRecordset(file, false, false))
            {
                rs.Index = "T";
                Assert.False(rs.Seek("AARON"));
                rs.Reindex();
                Assert.True(rs.Seek("AARON"));
            }
            File.Copy(saved, ntx, true);
            // The same stale file is restored again, this time with the second constructor
            // argument true, and ReindexRediscoverExclusive repairs it too.
            using (var rs = new NtxRecordset(file, true, false))
            {
                rs.ReindexRediscoverExclusive();
                rs.Index = "T";
                Assert.True(rs.Seek("AARON"));
            }
        }

        [Fact]
        public void OrdKeyNoGotoAndCount()
        {
            using (var rs = new NtxRecordset(FillPeople(true), false, false))
            {
                // BYAGE descending with AGE>0 gives four keys: clara, boris, ANNA, ERIK.
                rs.CreateIndex("BYAGE", "AGE", "AGE>0", false);
                Assert.Equal(4, rs.OrdKeyCount);
                // OrdKeyGoto counts from 1 in index order, so the third key is ANNA.
                rs.OrdKeyGoto(3);
                Assert.Equal("ANNA", Name(rs));
                Assert.Equal(3, rs.OrdKeyNo);
                // Move goes by record number; record 4 fails the AGE>0 filter, has no key and
                // reports OrdKeyNo 0.
                rs.Move(4);
                Assert.Equal(0, rs.OrdKeyNo);
                rs.Index = "";
                // With no order set, OrdKeyCount counts every record.
                Assert.Equal(5, rs.OrdKeyCount);
            }
        }

        [Fact]
        public void TemporaryIndexIsGoneAfterCloseOrClear()
        {
            string file = FillPeople(true);
            using (var rs = new NtxRecordset(file, false, false))
            {
                // Each CreateAndUseTmpIndex call replaces the previous temporary index; the
                // overloads add a direction, a For filter and a tag name, and the default is
                // ascending.
                rs.CreateAndUseTmpIndex("AGE");
                Assert.Equal(new[] { "DORA", "ERIK", "ANNA", "boris", "clara" }, Names(rs));
                rs.CreateAndUseTmpIndex("AGE", false);
                Assert.Equal(new[] { "clara", "boris", "ANNA", "ERIK", "DORA" }, Names(rs));
                rs.CreateAndUseTmpIndex("AGE", "AGE>10");
                Assert.Equal(new[] { "boris", "clara" }, Names(rs));
                rs.CreateAndUseTmpIndex("AGE", "AGE>10", false);
                Assert.Equal(new[] { "clara", "boris" }, Names(rs));
                // Named MYTMP, it is ordered by NAME but filtered on AGE<10, which leaves the two
                // youngest.
                rs.CreateAndUseTmpIndex("MYTMP", "NAME", "AGE<10");
                Assert.Equal(new[] { "DORA", "ERIK" }, Names(rs));
                rs.CreateAndUseTmpIndex("MYTMP", "NAME", null, false);
                // Only one temporary index exists at a time, even after six calls.
                Assert.Equal("MYTMP", rs.Indexes.Single().Name);
                // IndexesClear drops the temporary index as well, and record order returns.
                rs.IndexesClear();
                Assert.Empty(rs.Indexes);
                Assert.Equal(names, Names(rs));
                // Other programs may leave .cdx files in the shared temp folder; the set taken
                // before the call is subtracted, and IsNtx keeps only files that carry the NTX
                // signature.
                var before = Directory.GetFiles(Path.GetTempPath(), "*.cdx");
                rs.CreateAndUseTmpIndex("UPPER(NAME)");
                // The temporary file is .ntx data under a .cdx name in the temp folder.
                var tmp = Directory.GetFiles(Path.GetTempPath(), "*.cdx").Except(before).Where(IsNtx).ToList();
                Assert.Single(tmp);
                rs.Close();
                Assert.False(File.Exists(tmp[0]));
            }
        }

        /// <summary>
        /// Compares the first two bytes with 6 read as a little-endian 16-bit value, the signature
        /// checked at offset 0 above; a file that throws IOException on reading counts as not NTX.
        /// </summary>
        static bool IsNtx(string file)
        {
            try { return File.ReadAllBytes(file).Take(2).SequenceEqual(new byte[] { 6, 0 }); }
            catch (IOException) { return false; }
        }

        [Fact]
        public void BuilderWritesTheIndex()
        {
            string file = Path.Combine(dir, "b.dbf");
            // With the DbfDbtNtx type, AppendIndex only records the tag, and ApplyChanged writes
            // the table and the .ntx file and returns the open recordset.
            var b = new DbfBuilder(file, DbfRecordsetType.DbfDbtNtx);
            foreach (var f in PeopleStruct()) b.AppendField(f);
            b.AppendIndex("BYNAME", "NAME");
            using (var rs = b.ApplyChanged())
                Assert.Equal(new[] { "Name='BYNAME' Expression='NAME' For='' Ascend=True" }, rs.Indexes.Select(t => t.ToString()));
            Assert.True(File.Exists(Path.Combine(dir, "BYNAME.ntx")));
        }

        /// <summary>
        /// Enough 20-byte keys (32 a page) for a tree of three levels: the order survives writing
        /// and reading it.
        /// </summary>
        [Fact]
        public void DeepTreeReadsBackInOrder()
        {
            string file = Path.Combine(dir, "big.dbf");
            using (var rs = NtxRecordset.Create(file, PeopleStruct()))
            {
                // 7919 shares no factor with 1500, so (i * 7919) % 1500 visits each value from 0
                // to 1499 exactly once in scrambled order: i = 1 gives 419 and i = 2 gives 838.
                for (int i = 0; i < 1500; i++)
                {
                    rs.AddNew();
                    rs.PutValue("NAME", ((i * 7919) % 1500).ToString("0000"));
                    rs.Update();
                }
                // The index is built in one pass after all 1500 records exist, and at 32 keys a
                // page it needs three levels.
                rs.CreateIndex("BIG", "NAME", null);
            }
            string error;
            // The cast expects OpenDbf to return an NtxRecordset for a table made by
            // NtxRecordset.Create.
            using (var rs = (NtxRecordset)DbfUtils.OpenDbf(file, false, false, out error))
            {
                rs.AddIndexFile("BIG");
                Assert.Equal(1500, rs.OrdKeyCount);
                // A full in-order walk must return 0000 to 1499, so every page link and key has to
                // have survived the write.
                Assert.Equal(Enumerable.Range(0, 1500).Select(i => i.ToString("0000")), Names(rs));
                // Seek has to descend through the levels to a key in the middle of the range.
                Assert.True(rs.Seek("0750"));
                Assert.Equal("0750", Name(rs));
            }
        }
    }
}
