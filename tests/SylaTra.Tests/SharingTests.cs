/*
 * Each test runs against both table kinds through a bool: false picks DbfRecordset, whose index
 * file ReadonlyOpenWritesNoIndexFile names .cdx, and true picks NtxRecordset, whose index file it
 * names .ntx. The tests check four behaviours: a relation from a parent positions its child by
 * key; ClearRelation lets the child move on its own; two shared handles on one indexed table see
 * each other's key changes; and a read-only open refuses index writes but can still sort. Family
 * builds the small parent/child pair for the relation tests. Every file lives in the folder that
 * TempFolderTest creates for the test.
 */
using System.Collections.Generic;
using System.IO;
using SylaTra.DbfData;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>
    /// Relations, and indexes under shared and read-only opens (issue 11).
    /// </summary>
    public class SharingTests : TempFolderTest
    {
        /// <summary>
        /// Picks the class from the ntx flag and passes shared and ro through as the second and
        /// third constructor arguments.
        /// </summary>
        static IDbfRecordset Open(string file, bool ntx, bool shared, bool ro = false)
        {
            return ntx ? (IDbfRecordset)new NtxRecordset(file, shared, ro) : new DbfRecordset(file, shared, ro);
        }

        /// <summary>
        /// Parent IDs 1, 9, 2; children (PID, ITEM) 2 "two" and 1 "one", in the order C on PID.
        /// </summary>
        void Family(bool ntx, out IDbfRecordset p, out IDbfRecordset c)
        {
            string pf = Path.Combine(dir, "p.dbf"), cf = Path.Combine(dir, "c.dbf");
            var pStruct = new List<DbfFieldInfo> { new DbfFieldInfo("ID", DbfFieldType.Numeric, 3) };
            var cStruct = new List<DbfFieldInfo> { new DbfFieldInfo("PID", DbfFieldType.Numeric, 3), new DbfFieldInfo("ITEM", DbfFieldType.Character, 10) };
            p = ntx ? (IDbfRecordset)NtxRecordset.Create(pf, pStruct) : DbfRecordset.Create(pf, pStruct);
            c = ntx ? (IDbfRecordset)NtxRecordset.Create(cf, cStruct) : DbfRecordset.Create(cf, cStruct);
            foreach (int id in new[] { 1, 9, 2 })
            {
                p.AddNew();
                p["ID"] = id;
                p.Update();
            }
            // The children are written as PID 2 then PID 1, so physical order is "two", "one",
            // while index C on PID puts "one" first.
            foreach (int id in new[] { 2, 1 })
            {
                c.AddNew();
                c.Values = new object[] { id, id == 1 ? "one" : "two" };
                c.Update();
            }
            // The child gets the index after its records are in, so the relation tests start with
            // tag C built over both keys.
            c.CreateIndex("C", "PID", null);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ChildAnswersForTheParentsCurrentRecord(bool ntx)
        {
            IDbfRecordset p, c;
            Family(ntx, out p, out c);
            using (p)
            using (c)
            {
                // The parent's ID is the key that positions the child on each parent move.
                p.SetRelation(c, "ID");
                // ID 1 has a child, so Found is set.
                p.MoveFirst();
                Assert.True(c.Found);
                // ID 9 has no child; the failed lookup leaves the child at Eof with Found cleared.
                p.MoveNext();
                Assert.True(c.Eof);
                Assert.False(c.Found);
                // ID 2 brings the child back from Eof onto "two", so a miss does not stick to
                // later moves.
                p.MoveNext();
                Assert.False(c.Bof);
                Assert.False(c.Eof);
                Assert.True(c.Found);
                Assert.Equal("two", ((string)c["ITEM"]).TrimEnd());
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClearRelationLetsTheChildGo(bool ntx)
        {
            IDbfRecordset p, c;
            Family(ntx, out p, out c);
            using (p)
            using (c)
            {
                p.SetRelation(c, "ID");
                p.MoveNext();
                // After ClearRelation the child stays readable where the relation last left it.
                p.ClearRelation();
                Assert.Equal("one", ((string)c["ITEM"]).TrimEnd());
                p.SetRelation(c, "ID", true);
                p.MoveNext();
                p.ClearRelation();
                // With the relation gone the child moves by itself, and MoveLast in tag C order
                // reaches PID 2 "two", not the physically last "one".
                c.MoveLast();
                Assert.Equal("two", ((string)c["ITEM"]).TrimEnd());
            }
        }

        /// <summary>
        /// Two shared handles on one indexed table: each finds the keys the other added or
        /// changed, and the file keeps them all.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SharedHandlesKeepEachOthersKeys(bool ntx)
        {
            // Setup with an exclusive handle: two records and tag x on NAME, closed before the
            // shared opens.
            string file = Path.Combine(dir, "x.dbf");
            using (var rs = ntx ? (IDbfRecordset)NtxRecordset.Create(file, PeopleStruct()) : DbfRecordset.Create(file, PeopleStruct()))
            {
                foreach (string name in new[] { "kilo", "lima" })
                {
                    rs.AddNew();
                    rs["NAME"] = name;
                    rs.Update();
                }
                rs.CreateIndex("x", "NAME", null);
            }
            IDbfRecordset a = Open(file, ntx, true), b = Open(file, ntx, true);
            // The tag created as "x" is selected here as "X", so the test expects tag names to
            // match without regard to case.
            a.Index = b.Index = "X";
            b.AddNew();
            b["NAME"] = "bravo";
            b.Update();
            // Handle a must find a key that b added, without reopening.
            Assert.True(a.Seek("bravo"));
            a.AddNew();
            a["NAME"] = "zulu";
            a.Update();
            // Renaming kilo to kappa through b must also drop kilo from the index a reads, so a's
            // seek for kilo fails.
            b.Seek("kilo");
            b.Edit();
            b["NAME"] = "kappa";
            b.Update();
            Assert.False(a.Seek("kilo"));
            Assert.True(a.Seek("zulu"));
            // b is closed before a's last insert, so "alfa" is written while a is the only open
            // handle.
            b.Close();
            a.AddNew();
            a["NAME"] = "alfa";
            a.Update();
            a.Close();
            // A fresh exclusive open must hold every key from both handles, in NAME order.
            using (var rs = Open(file, ntx, false))
            {
                rs.Index = "X";
                Assert.Equal(new[] { "alfa", "bravo", "kappa", "lima", "zulu" }, Names(rs));
                Assert.True(rs.Seek("bravo"));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UpdateOnASharedHandleWritesTheRecord(bool ntx)
        {
            string file = FillPeople(ntx);
            using (IDbfRecordset a = Open(file, ntx, true), b = Open(file, ntx, true))
            {
                // b reads record 2 before a changes it; moving there again after a's Update must
                // reread the file and show "new".
                b.Move(2);
                a.Move(2);
                a.Edit();
                a["NAME"] = "new";
                a.Update();
                b.Move(2);
                Assert.Equal("new", Name(b));
            }
        }

        /// <summary>
        /// A read-only open refuses to create, rebuild or drop an index, but sorts through a
        /// temporary index; the index file is left as it was.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReadonlyOpenWritesNoIndexFile(bool ntx)
        {
            // For NTX the index tag t sits in t.ntx beside t.dbf; for CDX it is t.cdx. Both are
            // built with a normal open before the snapshot.
            string file = FillPeople(ntx), index = Path.ChangeExtension(file, ntx ? ".ntx" : ".cdx");
            using (var rs = Open(file, ntx, false))
                rs.CreateIndex("t", "NAME", null);
            byte[] before = File.ReadAllBytes(index);
            string error;
            // The same checks run through DbfUtils.OpenDbf with both flags set and through the
            // class constructor with ro true.
            foreach (bool utils in new[] { false, true })
                using (var rs = utils ? DbfUtils.OpenDbf(file, true, true, out error) : Open(file, ntx, false, true))
                {
                    rs.Index = "T";
                    Assert.Equal("File open is readonly.", Assert.Throws<DbfException>(() => rs.CreateIndex("BYAGE", "AGE", null)).Message);
                    Assert.Throws<DbfException>(() => rs.Reindex());
                    Assert.Throws<DbfException>(() => rs.DeleteIndex("T"));
                    // The temporary index still sorts by AGE, so -10, 5, 10, 20, 30 gives DORA,
                    // ERIK, ANNA, boris, clara.
                    rs.CreateAndUseTmpIndex("AGE");
                    Assert.Equal(new[] { "DORA", "ERIK", "ANNA", "boris", "clara" }, Names(rs));
                }
            // Byte-for-byte equality shows the refused calls and the temporary index left the
            // index file alone.
            Assert.Equal(before, File.ReadAllBytes(index));
            Assert.False(File.Exists(Path.Combine(dir, "BYAGE.ntx")));
        }
    }
}
