/*
 * Exercises the CDX index support of DbfRecordset and DbfBuilder against a small people table with
 * five records (ANNA, boris, clara, DORA, ERIK), each test copying the table afresh into its
 * temporary folder. Tests create tags, switch the active order, seek, edit, delete and pack, then
 * read the names back in the active order to prove the keys moved with the data. Several tests
 * close and reopen the table to show that tags, their order and their FOR conditions were written
 * to disk. The expected orders are worked out by hand from the fixed rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SylaTra.DbfData;
using SylaTra.DbfData.Macro;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>
    /// CDX index driver (issue 4): tags, order, seek, keys following the data, index files.
    /// </summary>
    public class CdxTests : TempFolderTest
    {
        /// <summary>
        /// Tag names come back in upper case ('byName' is listed as BYNAME), and a null or empty
        /// FOR both read as '', with ascending as the default.
        /// </summary>
        [Fact]
        public void CreateIndexListsTagsAgainAfterReopen()
        {
            string file = FillPeople(false);
            var expected = new[] {
                "Name='BYNAME' Expression='NAME' For='' Ascend=True",
                "Name='BYAGE' Expression='AGE' For='AGE>0' Ascend=False",
                "Name='BYBORN' Expression='BORN' For='' Ascend=True",
                "Name='BYEXPR' Expression='UPPER(NAME)+DTOS(BORN)' For='' Ascend=True" };
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.CreateIndex("byName", "NAME", null);
                rs.CreateIndex("BYAGE", "AGE", "AGE>0", false);
                rs.CreateIndex("BYBORN", "BORN", "", true);
                rs.CreateIndex("BYEXPR", "UPPER(NAME)+DTOS(BORN)", null);
                Assert.Equal(expected, rs.Indexes.Select(t => t.ToString()));
            }
            Assert.True(File.Exists(Path.ChangeExtension(file, ".cdx")));
            // No tag is active right after opening, and BYEXPR sorts by upper case, so 'boris'
            // falls between ANNA and DORA here.
            using (var rs = new DbfRecordset(file, false, false))
            {
                Assert.Equal(expected, rs.Indexes.Select(t => t.ToString()));
                Assert.Equal("", rs.Index);
                rs.Index = "BYEXPR";
                Assert.Equal(new[] { "ANNA", "boris", "clara", "DORA", "ERIK" }, Names(rs));
            }
        }

        [Fact]
        public void IndexAndSetIndexMoveInKeyOrder()
        {
            // BYNAME compares bytes, so the upper-case names sort before 'boris' and 'clara'.
            using (var rs = new DbfRecordset(FillPeople(false), false, false))
            {
                rs.CreateIndex("BYNAME", "NAME", null);
                rs.CreateIndex("BYAGE", "AGE", "AGE>0", false);
                rs.CreateIndex("BYBORN", "BORN", null);
                rs.Index = "BYNAME";
                Assert.Equal("BYNAME", rs.Index);
                Assert.Equal(new[] { "ANNA", "DORA", "ERIK", "boris", "clara" }, Names(rs));
                Assert.Equal(new[] { "clara", "boris", "ERIK", "DORA", "ANNA" }, NamesBack(rs));
                // SetIndex counts tags from 1: tag 2 is BYAGE, descending with AGE>0, so DORA (not
                // over 0) drops out and four rows remain.
                rs.SetIndex(2);
                Assert.Equal(new[] { "clara", "boris", "ANNA", "ERIK" }, Names(rs));
                Assert.Equal(new[] { "ERIK", "ANNA", "boris", "clara" }, NamesBack(rs));
                rs.SetIndex(3);
                Assert.Equal(new[] { "DORA", "ERIK", "ANNA", "boris", "clara" }, Names(rs));
                rs.MoveFirst();
                // From DORA, the first key of BYBORN, two steps forward reach ANNA, the third key.
                rs.MoveNext(2);
                Assert.Equal("ANNA", ((string)rs["NAME"]).TrimEnd());
                // Stepping five back from the third key passes the start: Bof is set and the
                // record goes back to the first key, DORA.
                rs.MoveNext(-5);
                Assert.True(rs.Bof);
                Assert.Equal("DORA", ((string)rs["NAME"]).TrimEnd());
                rs.Index = "";
                Assert.Equal(names, Names(rs));
            }
        }

        [Fact]
        public void SeekCharacterNumericAndDateKeys()
        {
            using (var rs = new DbfRecordset(FillPeople(false), false, false))
            {
                rs.CreateIndex("BYNAME", "NAME", null);
                rs.CreateIndex("BYAGE", "AGE", null);
                rs.CreateIndex("BYBORN", "BORN", null, false);
                // Seek matches a key prefix and is case-sensitive: 'bor' finds record 3, 'BOR'
                // finds nothing and leaves Eof set.
                rs.Index = "BYNAME";
                Assert.True(rs.Seek("bor"));
                Assert.True(rs.Found);
                Assert.Equal(3, rs.AbsolutePosition);
                Assert.False(rs.Seek("BOR"));
                Assert.False(rs.Found);
                Assert.True(rs.Eof);
                rs.Index = "BYAGE";
                // Numeric keys match across int and double: -10 is DORA's age in record 4 and 20
                // is record 3.
                Assert.True(rs.Seek(-10));
                Assert.Equal(4, rs.AbsolutePosition);
                Assert.True(rs.Seek(20.0));
                Assert.Equal(3, rs.AbsolutePosition);
                Assert.False(rs.Seek(11));
                Assert.True(rs.Eof);
                rs.Index = "BYBORN";
                Assert.True(rs.Seek(new DateTime(2000, 1, 11)));
                Assert.Equal(2, rs.AbsolutePosition);
                Assert.False(rs.Seek(new DateTime(1999, 1, 1)));
                Assert.True(rs.Eof);
                // CreateIndex makes the new tag active; 'DZZ' cannot match any name under BYNAME,
                // so finding DORA at record 4 shows that FIRST is the tag in use.
                rs.CreateIndex("FIRST", "NAME", null, 1, 0);
                Assert.True(rs.Seek("DZZ"));
                Assert.Equal(4, rs.AbsolutePosition);
            }
        }

        [Fact]
        public void KeysFollowTheData()
        {
            string file = FillPeople(false);
            // After each change the names are read back in tag order, showing that appends, edits,
            // deletes, recalls and packs all update every tag.
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.CreateIndex("BYNAME", "NAME", null);
                rs.CreateIndex("LIVE", "NAME", "!DELETED()");
                rs.Index = "BYNAME";
                rs.AddNew();
                rs.PutValue("NAME", "BEA");
                rs.Update();
                // After the seek the found record stays current, so the PutValue and Update that
                // follow rename DORA to ALF with no explicit Edit call.
                rs.Seek("DORA");
                rs.PutValue("NAME", "ALF");
                rs.Update();
                Assert.Equal(new[] { "ALF", "ANNA", "BEA", "ERIK", "boris", "clara" }, Names(rs));
                // With deleted records hidden, the deleted BEA no longer appears even though
                // BYNAME still holds its key.
                rs.ShowDeletedRecord = false;
                rs.Seek("BEA");
                rs.Delete();
                Assert.Equal(new[] { "ALF", "ANNA", "ERIK", "boris", "clara" }, Names(rs));
                // LIVE keeps only undeleted records: 6 records minus the deleted BEA leave 5 keys.
                rs.Index = "LIVE";
                Assert.Equal(5, rs.OrdKeyCount);
                // Deleted records have to be visible again for the seek to land on BEA and recall
                // it.
                rs.ShowDeletedRecord = true;
                rs.Index = "BYNAME";
                rs.Seek("BEA");
                rs.Recall();
                rs.Index = "LIVE";
                Assert.Equal(6, rs.OrdKeyCount);
                rs.Seek("ERIK");
                rs.Delete();
                // Pack removes ERIK from the file, so BEA, appended sixth, becomes record 5, as
                // checked below.
                rs.Pack();
                Assert.Equal(new[] { "ALF", "ANNA", "BEA", "boris", "clara" }, Names(rs));
                rs.Index = "BYNAME";
                Assert.True(rs.Seek("BEA"));
                Assert.Equal(5, rs.AbsolutePosition);
            }
            // Reopening shows the changed keys were saved, and after Zap a new record gets a key
            // from an empty tag.
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.Index = "BYNAME";
                Assert.Equal(new[] { "ALF", "ANNA", "BEA", "boris", "clara" }, Names(rs));
                rs.Zap();
                Assert.Empty(Names(rs));
                rs.AddNew();
                rs.PutValue("NAME", "ZOE");
                rs.Update();
                Assert.Equal(new[] { "ZOE" }, Names(rs));
            }
        }

        [Fact]
        public void IndexFilesDeleteClearAndReindex()
        {
            string file = FillPeople(false);
            string second = Path.Combine(dir, "second.cdx");
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.CreateIndex("BYNAME", "NAME", null);
                rs.CreateIndex("BYAGE", "AGE", null);
                // Passing a file path puts the tag in a separate index file instead of the one
                // named after the table.
                rs.CreateIndex("BYBORN", "BORN", null, second, false);
                Assert.True(File.Exists(second));
                Assert.Equal(new[] { "BYNAME", "BYAGE", "BYBORN" }, rs.Indexes.Select(t => t.Name));
                rs.DeleteIndex("BYAGE");
                Assert.Equal(new[] { "BYNAME", "BYBORN" }, rs.Indexes.Select(t => t.Name));
                // IndexesClear drops the tags of added index files and keeps those of the table's
                // own .cdx.
                rs.IndexesClear();
                Assert.Equal(new[] { "BYNAME" }, rs.Indexes.Select(t => t.Name));
                // Adding the file back makes its tag the active order, BYBORN descending.
                rs.AddIndexFile(second);
                Assert.Equal(new[] { "BYNAME", "BYBORN" }, rs.Indexes.Select(t => t.Name));
                Assert.Equal("BYBORN", rs.Index);
                Assert.Equal(new[] { "clara", "boris", "ANNA", "ERIK", "DORA" }, Names(rs));
            }
            // A table changed without its index: Reindex brings the keys back.
            string saved = Path.Combine(dir, "saved.cdx");
            // The saved copy keeps keys from before the rename, so restoring it leaves BYNAME out
            // of step with the table until a reindex rebuilds it.
            File.Copy(Path.ChangeExtension(file, ".cdx"), saved);
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.Move(1);
                rs.PutValue("NAME", "AARON");
                rs.Update();
            }
            File.Copy(saved, Path.ChangeExtension(file, ".cdx"), true);
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.Index = "BYNAME";
                Assert.False(rs.Seek("AARON"));
                rs.Reindex();
                Assert.True(rs.Seek("AARON"));
            }
            File.Copy(saved, Path.ChangeExtension(file, ".cdx"), true);
            // The second constructor argument opens the table shared; ReindexRediscoverExclusive
            // rebuilds the tags and the table is still shared afterwards.
            using (var rs = new DbfRecordset(file, true, false))
            {
                rs.ReindexRediscoverExclusive();
                rs.Index = "BYNAME";
                Assert.True(rs.Seek("AARON"));
                Assert.True(rs.Shared);
            }
        }

        [Fact]
        public void HeaderFlagsTagsOfTheProductionIndexOnly()
        {
            string file = FillPeople(false);
            // Byte 28 of the dBASE header holds the table flags; bit 0x01 marks a structural
            // index, the .cdx named after the table.
            Func<int> flags = () => File.ReadAllBytes(file)[28];
            using (var rs = new DbfRecordset(file, false, false))
                rs.CreateIndex("BYAGE", "AGE", null, Path.Combine(dir, "other.cdx"));
            Assert.Equal(0, flags() & 0x01);
            using (var rs = new DbfRecordset(file, true, false))
                rs.CreateIndex("BYNAME", "NAME", null);
            Assert.Equal(1, flags() & 0x01);
            using (var rs = new DbfRecordset(file, true, false))
                rs.DeleteIndex("BYNAME");
            Assert.Equal(0, flags() & 0x01);
        }

        [Fact]
        public void OrdKeyNoGotoAndCount()
        {
            using (var rs = new DbfRecordset(FillPeople(false), false, false))
            {
                // BYAGE, descending with AGE>0, holds 4 keys: clara, boris, ANNA, ERIK.
                rs.CreateIndex("BYAGE", "AGE", "AGE>0", false);
                Assert.Equal(4, rs.OrdKeyCount);
                rs.OrdKeyGoto(3);
                Assert.Equal("ANNA", ((string)rs["NAME"]).TrimEnd());
                Assert.Equal(3, rs.OrdKeyNo);
                // DORA, record 4, has no key in this tag, so its key number is 0.
                rs.Move(4);
                Assert.Equal(0, rs.OrdKeyNo);
                // Going to key 5 of 4 passes the end and sets Eof.
                rs.OrdKeyGoto(5);
                Assert.True(rs.Eof);
                rs.Index = "";
                Assert.Equal(5, rs.OrdKeyCount);
            }
        }

        [Fact]
        public void TemporaryIndexIsGoneAfterCloseOrClear()
        {
            string file = FillPeople(false);
            using (var rs = new DbfRecordset(file, false, false))
            {
                rs.CreateIndex("BYNAME", "NAME", null);
                // Each temporary index replaces the previous one; the forms vary the key, the FOR
                // condition and the direction, and only one temporary tag is listed at a time.
                rs.CreateAndUseTmpIndex("AGE");
                Assert.Equal(new[] { "DORA", "ERIK", "ANNA", "boris", "clara" }, Names(rs));
                rs.CreateAndUseTmpIndex("AGE", false);
                Assert.Equal(new[] { "clara", "boris", "ANNA", "ERIK", "DORA" }, Names(rs));
                rs.CreateAndUseTmpIndex("AGE", "AGE>10");
                Assert.Equal(new[] { "boris", "clara" }, Names(rs));
                rs.CreateAndUseTmpIndex("AGE", "AGE>10", false);
                Assert.Equal(new[] { "clara", "boris" }, Names(rs));
                rs.CreateAndUseTmpIndex("MYTMP", "NAME", "AGE<10", true);
                Assert.Equal(new[] { "DORA", "ERIK" }, Names(rs));
                Assert.Equal(new[] { "BYNAME", "MYTMP" }, rs.Indexes.Select(t => t.Name));
                rs.IndexesClear();
                Assert.Equal(new[] { "BYNAME" }, rs.Indexes.Select(t => t.Name));
                // Reflection reads the private name of the temporary index file so the test can
                // check when that file is deleted.
                var tmpField = typeof(DbfRecordset).GetField("_TmpIndexFileName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                rs.CreateAndUseTmpIndex("T2", "UPPER(NAME)", "");
                Assert.Equal(new[] { "BYNAME", "T2" }, rs.Indexes.Select(t => t.Name));
                string tmp = (string)tmpField.GetValue(rs);
                Assert.True(File.Exists(tmp));
                // Creating a lasting tag removes the temporary one and deletes its file.
                rs.CreateIndex("BYAGE", "AGE", null);
                Assert.Equal(new[] { "BYNAME", "BYAGE" }, rs.Indexes.Select(t => t.Name));
                Assert.False(File.Exists(tmp));
                rs.CreateAndUseTmpIndex("AGE");
                tmp = (string)tmpField.GetValue(rs);
                rs.Close();
                Assert.False(File.Exists(tmp));
            }
            // Reopening lists only the lasting tags, so nothing of the temporary indexes reached
            // the table's .cdx.
            using (var rs = new DbfRecordset(file, false, false))
                Assert.Equal(new[] { "BYNAME", "BYAGE" }, rs.Indexes.Select(t => t.Name));
        }

        [Fact]
        public void BuilderWritesTagsAndChecksExpressions()
        {
            string file = Path.Combine(dir, "b.dbf");
            var b = new DbfBuilder(file);
            foreach (var f in PeopleStruct()) b.AppendField(f);
            b.AppendIndex(new TagInfo("BYNAME", "NAME", null, true));
            b.AppendIndex(new TagInfo("BYAGE", "AGE", null, true));
            var rs = b.ApplyChanged();
            Assert.Equal(new[] { "BYNAME", "BYAGE" }, rs.Indexes.Select(t => t.Name));
            // A builder made from an open recordset edits its tags: BYBORN is inserted first,
            // BYNAME deleted and BYAGE moved to the front, leaving BYAGE, BYBORN.
            b = new DbfBuilder(rs);
            b.InsertIndex(0, "BYBORN", "BORN", null, true);
            b.DeleteIndex("BYNAME");
            b.MoveIndex("BYAGE", 0);
            rs = b.ApplyChanged();
            Assert.Equal(new[] { "BYAGE", "BYBORN" }, rs.Indexes.Select(t => t.Name));
            rs.Close();

            b = new DbfBuilder(Path.Combine(dir, "c.dbf"));
            foreach (var f in PeopleStruct()) b.AppendField(f);
            // Three faulty tags: an empty key, a key that does not parse, and a FOR condition that
            // is numeric instead of logical.
            b.AppendIndex("E", "", "", true);
            b.AppendIndex("S", "NAME+", "", true);
            b.AppendIndex("F", "NAME", "AGE", true);
            List<DbfCheckInfo> messages;
            // CheckStructure returns combined flags, so the Error bit is tested on its own; the
            // messages come in the order the tags were added.
            Assert.Equal(CheckInfoType.Error, b.CheckStructure(out messages) & CheckInfoType.Error);
            Assert.Equal(new[] { CheckInfo.IndexKeyExpressionEmpty, CheckInfo.IndexKeyExpressionSyntaxError, CheckInfo.IndexForExpressionTypeError },
                messages.Select(m => m.Info).ToArray());
        }

        [Fact]
        public void KeyThatDoesNotCompileThrowsAndTableStaysUsable()
        {
            using (var rs = new DbfRecordset(FillPeople(false), false, false))
            {
                rs.CreateIndex("BYNAME", "NAME", null);
                // A key or a FOR condition that does not compile throws before any tag is written,
                // leaving the tag list, the records and seeking as they were.
                Assert.Throws<DbfCompileError>(() => rs.CreateIndex("BAD", "NAME+", null));
                Assert.Throws<DbfCompileError>(() => rs.CreateIndex("BAD", "NAME", "AGE>"));
                Assert.Equal(new[] { "BYNAME" }, rs.Indexes.Select(t => t.Name));
                Assert.Equal(5, Names(rs).Count);
                rs.Index = "BYNAME";
                Assert.True(rs.Seek("ERIK"));
            }
        }
    }
}
