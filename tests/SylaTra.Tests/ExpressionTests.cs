/*
 * Checks the data library's expression engine on tables built in a temporary folder. It covers
 * evaluating operators and built-in functions on the current record, and the split between Eval,
 * which throws on a syntax error, and DbfEval.Compile, which returns the errors. It reaches the
 * internal executor and date decoder through reflection, and it tests the record moves that take
 * expressions: Filter, Locate and Continue, ForEach, GetDataTable and relations. Most tests build
 * their tables with Fill, and the asserts depend on the values Fill writes. The last test writes a
 * database container by hand and reads it back through FoxDbc.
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
    /// Expressions (issue 3): Eval, syntax errors, Filter, Locate, ForEach, relations, DBC reader.
    /// </summary>
    public class ExpressionTests : TempFolderTest
    {
        // NAME, AGE = 1, 2, 3..., BORN = 2000-01-01, 02..., ALIVE on the odd records.
        string Fill(bool ntx, params string[] names)
        {
            // AGE is numeric with width 5 and one decimal and is written as a double. NAME is 20
            // wide, so its values come back padded, which is why the tests trim them.
            var fields = new List<DbfFieldInfo> {
                new DbfFieldInfo("NAME", DbfFieldType.Character, 20),
                new DbfFieldInfo("AGE", DbfFieldType.Numeric, 5, 1),
                new DbfFieldInfo("BORN", DbfFieldType.Date, 8),
                new DbfFieldInfo("ALIVE", DbfFieldType.Logical, 1) };
            // The random six-character part gives each call its own file, because several tests
            // fill more than one table in the same folder.
            string file = Path.Combine(dir, (ntx ? "ntx" : "cdx") + Guid.NewGuid().ToString("N").Substring(0, 6) + ".dbf");
            // ntx picks NtxRecordset, otherwise DbfRecordset, and both are used through
            // IDbfRecordset so the fill loop is shared.
            using (IDbfRecordset rs = ntx ? (IDbfRecordset)NtxRecordset.Create(file, fields) : DbfRecordset.Create(file, fields))
                for (int i = 0; i < names.Length; i++)
                {
                    rs.AddNew();
                    rs.Values = new object[] { names[i], (double)(i + 1), new DateTime(2000, 1, i + 1), i % 2 == 0 };
                    rs.Update();
                }
            return file;
        }

        [Fact]
        public void EvalOnTheCurrentRecord()
        {
            using (var rs = new DbfRecordset(Fill(false, "ANNA", "BORIS", "CLARA"), false, false))
            {
                // Move takes a record number. Record 2 is BORIS, with AGE 2 and ALIVE false, and
                // Delete marks it so DELETED() can be tested on it.
                rs.Move(2);
                rs.Delete();
                Assert.Equal(7, rs.Eval("1+2*3"));
                Assert.Equal(9, rs.Eval("(1+2)*3"));
                Assert.Equal(3, rs.Eval("10-4-3"));
                Assert.Equal(-1, rs.Eval("-3+2"));
                Assert.Equal("BORIS!", rs.Eval("ALLTRIM(NAME)+'!'"));
                // = holds when NAME begins with 'BOR', but == needs the whole padded value and
                // fails. Trimming first lets == match.
                Assert.Equal(true, rs.Eval("NAME = 'BOR'"));
                Assert.Equal(false, rs.Eval("NAME == 'BOR'"));
                Assert.Equal(true, rs.Eval("ALLTRIM(NAME) == \"BORIS\""));
                // With AGE 2 and ALIVE false, both sides of .AND. are true, so the result is true
                // however .AND. and .OR. bind.
                Assert.Equal(true, rs.Eval("AGE > 1 .AND. .NOT. ALIVE .OR. AGE < 0"));
                // Both sides are false for AGE 2.
                Assert.Equal(false, rs.Eval("AGE >= 3 .OR. AGE <> 2"));
                // $ tests whether RI occurs inside NAME, ! works as a short .NOT., and EMPTY is
                // true for a string of spaces.
                Assert.Equal(true, rs.Eval("'RI' $ NAME .AND. !EMPTY(NAME) .AND. EMPTY('  ')"));
                Assert.Equal("BO", rs.Eval("UPPER(SUBSTR(LOWER(NAME),1,2))"));
                Assert.Equal("20000102", rs.Eval("DTOS(BORN)"));
                // CTOD reads '02.01.2000' day first, which matches BORN of record 2.
                Assert.Equal(true, rs.Eval("BORN = CTOD('02.01.2000')"));
                Assert.Equal(4.5, rs.Eval("VAL('2.5')+AGE"));
                // STR pads the number on the left to the width of 4.
                Assert.Equal("   7", rs.Eval("STR(7,4)"));
                Assert.Equal("yes", rs.Eval("IIF(LEN(ALLTRIM(NAME))=5,'yes','no')"));
                // RECNO() is 2 and that record was deleted above, so both parts hold.
                Assert.Equal(true, rs.Eval("RECNO() = 2 .AND. DELETED()"));
                rs.Move(1);
                Assert.Equal(false, rs.Eval("DELETED()"));
            }
        }

        [Fact]
        public void SyntaxErrorsThrowFromEvalAndComeBackFromCompile()
        {
            using (var rs = new DbfRecordset(Fill(false, "ANNA"), false, false))
            {
                rs.MoveFirst();
                // Each input stops before a complete expression: a dangling operator, an unclosed
                // call, or an unclosed parenthesis.
                foreach (string bad in new[] { "1 +", "UPPER(", "NAME =", "(1" })
                {
                    // Eval reports the error by throwing DbfCompileError, while Compile of the
                    // same text returns a module whose Errors carry the message.
                    var e = Assert.Throws<DbfCompileError>(() => rs.Eval(bad));
                    Assert.Contains("Syntax error", e.Message);
                    DbfModule module = DbfEval.Compile(bad);
                    Assert.Contains(module.Errors, m => m.Message.Contains("Syntax error"));
                }
                // A character the lexer rejects still comes back as an error, not an exception.
                Assert.NotEmpty(DbfEval.Compile("NAME ^ 2").Errors);
                // Assert.Empty needs a non-null list, so Errors of a valid expression must be an
                // empty list.
                Assert.Empty(DbfEval.Compile("UPPER(NAME) + 'x'").Errors);
            }
        }

        [Fact]
        public void BuiltInsOnEdgeInputs()
        {
            using (var rs = new DbfRecordset(Fill(false, "ANNA"), false, false))
            {
                rs.MoveFirst();
                // An empty pad string falls back to spaces on either side.
                Assert.Equal("ab  ", rs.Eval("PADR('ab',4,'')"));
                Assert.Equal("  ab", rs.Eval("PADL('ab',4,'')"));
                // A start past the end gives empty text, not an error.
                Assert.Equal("", rs.Eval("SUBSTR('abc',5,2)"));
                // INT cuts toward zero, so -2.5 becomes -2, not -3.
                Assert.Equal(-2, rs.Eval("INT(-2.5)"));
                Assert.Equal("SylaTra.DbfData for Windows", rs.Eval("VERSION()"));
                Assert.Equal("SylaTra.DbfData for Windows Dec 1 2012", rs.Eval("VERSION(1)"));
            }
        }

        [Fact]
        public void LexerReadsHexLettersAndBareLineFeeds()
        {
            using (var rs = new DbfRecordset(Fill(false, "ANNA"), false, false))
            {
                rs.MoveFirst();
                // The 0x prefix with letter digits is read as hexadecimal, 255 here.
                Assert.Equal(255L, rs.Eval("0xFF"));
                // The expected value is AGE of record 1, so a lone line feed between the two names
                // must not be rejected by the lexer.
                Assert.Equal(1.0, rs.Eval("AGE\nNAME"));
            }
        }

        // The stack machine and the julian-day decoder are internal, so they are reached by name.
        [Fact]
        public void ExecutorLikeAndJulianDecode()
        {
            var asm = typeof(DbfRecordset).Assembly;
            Type itemType = asm.GetType("SylaTra.DbfData.Macro.CodeItem"), op = asm.GetType("SylaTra.DbfData.Macro.PseudoCode");
            // CodeItems is made with Activator and filled through IList, so the test needs no
            // compile-time access to the internal types.
            var items = (System.Collections.IList)Activator.CreateInstance(asm.GetType("SylaTra.DbfData.Macro.CodeItems"));
            // Two PushObject items put HELLO and then ELL on the stack, and the Like item, whose
            // value is null, then works on the pair.
            foreach (var code in new[] { Tuple.Create("PushObject", "HELLO"), Tuple.Create("PushObject", "ELL"), Tuple.Create("Like", (string)null) })
            {
                object item = Activator.CreateInstance(itemType);
                // op and value are public fields of CodeItem, and Enum.Parse turns each name into
                // its PseudoCode member.
                itemType.GetField("op").SetValue(item, Enum.Parse(op, code.Item1));
                itemType.GetField("value").SetValue(item, code.Item2);
                items.Add(item);
            }
            object executor = Activator.CreateInstance(asm.GetType("SylaTra.DbfData.Macro.DbfExecutor"), true);
            // Execute runs the list with null as its second argument and must return true for this
            // pair.
            Assert.Equal(true, executor.GetType().GetMethod("Execute").Invoke(executor, new object[] { items, null }));

            // 2451545 is the Julian day number of the first of January 2000. Adding 31 days
            // reaches the first of February, and 14 more reaches the 15th. The three zeros are the
            // slots for the out values.
            var ymd = new object[] { 2451545 + 31 + 14, 0, 0, 0 };
            // MethodInfo.Invoke copies out parameters back into the argument array, so ymd then
            // holds the year, month and day after the day number.
            asm.GetType("SylaTra.DbfData.Macro.DbfFunctions").GetMethod("DateDecode").Invoke(null, ymd);
            Assert.Equal(new object[] { 2000, 2, 15 }, ymd.Skip(1));
        }

        [Fact]
        public void FilterLimitsTheMovesUntilCleared()
        {
            using (var rs = new DbfRecordset(Fill(false, "ANNA", "BORIS", "CLARA", "DORA"), false, false))
            {
                // Of ANNA, BORIS, CLARA and DORA (AGE 1 to 4), ANNA fails AGE >= 2 and BORIS has
                // no RA.
                rs.Filter = "AGE >= 2 .AND. 'RA' $ NAME";
                Assert.Equal("AGE >= 2 .AND. 'RA' $ NAME", rs.Filter);
                Assert.Equal(new[] { "CLARA", "DORA" }, Names(rs));
                rs.MoveLast();
                // MoveLast lands on DORA, and MovePrevious on CLARA, the other record the filter
                // lets through.
                rs.MovePrevious();
                Assert.Equal("CLARA", rs.GetValueAsString("NAME").TrimEnd());
                // Assigning an empty string clears the filter, after which all four records are
                // reachable again.
                rs.Filter = "";
                Assert.True(string.IsNullOrEmpty(rs.Filter));
                Assert.Equal(4, Names(rs).Count);
            }
        }

        [Fact]
        public void LocateContinueFound()
        {
            using (var rs = new DbfRecordset(Fill(false, "ANNA", "BORIS", "CLARA", "DORA", "EVA"), false, false))
            {
                // ALIVE holds on records 1, 3 and 5, and AGE > 1 drops record 1, so Locate stops
                // at 3 and Continue at 5.
                Assert.True(rs.Locate("ALIVE .AND. AGE > 1"));
                Assert.Equal(3, rs.AbsolutePosition);
                Assert.True(rs.Continue());
                Assert.Equal(5, rs.AbsolutePosition);
                // A Continue past the last match returns false and clears Found.
                Assert.False(rs.Continue());
                Assert.False(rs.Found);
                Assert.False(rs.Locate("NAME = 'X'"));
                // A Locate that matches nothing leaves the record set at Eof.
                Assert.True(rs.Eof);
            }
        }

        [Fact]
        public void ForEachAndGetDataTable()
        {
            foreach (bool ntx in new[] { false, true })
            {
                string file = Fill(ntx, "ANNA", "BORIS", "CLARA");
                var seen = new List<string>();
                if (ntx)
                    using (var rs = new NtxRecordset(file, false, false))
                    {
                        // Starting on record 2 shows that ForEach visits from the first record,
                        // and the "ALIVE" condition of the second call keeps only records 1 and 3.
                        rs.Move(2);
                        rs.ForEach(r => { seen.Add(r.GetValueAsString("NAME").TrimEnd()); return true; });
                        rs.ForEach(r => { seen.Add(r.GetValueAsString("NAME").TrimEnd()); return true; }, "ALIVE");
                        // ForEach leaves the record set back on record 2, with no filter left
                        // behind by its condition.
                        Assert.Equal(2, rs.AbsolutePosition);
                        Assert.True(string.IsNullOrEmpty(rs.Filter));
                    }
                else
                    using (var rs = new DbfRecordset(file, false, false))
                    {
                        rs.Move(2);
                        rs.ForEach(r => { seen.Add(r.GetValueAsString("NAME").TrimEnd()); return true; });
                        rs.ForEach(r => { seen.Add(r.GetValueAsString("NAME").TrimEnd()); return true; }, "ALIVE");
                        Assert.Equal(2, rs.AbsolutePosition);
                        Assert.True(string.IsNullOrEmpty(rs.Filter));
                    }
                // The first three names come from the full pass, then ANNA and CLARA from the
                // ALIVE pass.
                Assert.Equal(new[] { "ANNA", "BORIS", "CLARA", "ANNA", "CLARA" }, seen);

                // GetDataTable applies AGE > 1 while loading, which drops ANNA. The column is
                // found as "Name" because DataTable column lookup ignores case when there is no
                // exact match.
                var dt = ntx ? NtxRecordset.GetDataTable(file, "AGE > 1", null) : DbfRecordset.GetDataTable(file, "AGE > 1", null);
                Assert.Equal(new[] { "BORIS", "CLARA" }, dt.Rows.Cast<System.Data.DataRow>().Select(r => ((string)r["Name"]).TrimEnd()));
            }
        }

        [Fact]
        public void RelationMovesTheChild()
        {
            var fields = new List<DbfFieldInfo> {
                new DbfFieldInfo("KEY", DbfFieldType.Character, 20),
                new DbfFieldInfo("INFO", DbfFieldType.Character, 10) };
            foreach (bool ntx in new[] { false, true })
            {
                string child = Path.Combine(dir, "child" + ntx + ".dbf");
                using (IDbfRecordset c = ntx ? (IDbfRecordset)NtxRecordset.Create(child, fields) : DbfRecordset.Create(child, fields))
                using (IDbfRecordset p = ntx ? (IDbfRecordset)new NtxRecordset(Fill(true, "ANNA", "BORIS", "CLARA"), false, false)
                    : new DbfRecordset(Fill(false, "ANNA", "BORIS", "CLARA"), false, false))
                {
                    // INFO is the key's first two letters plus the record number, so the child
                    // rows are CL1, BO2, AN3 and BO4, with BORIS in two of them.
                    string[] keys = { "CLARA", "BORIS", "ANNA", "BORIS" };
                    for (int i = 0; i < keys.Length; i++)
                    {
                        c.AddNew();
                        c.Values = new object[] { keys[i], keys[i].Substring(0, 2) + (i + 1) };
                        c.Update();
                    }
                    c.CreateIndex("KEY", "KEY", null);
                    c.Index = "KEY";
                    // Each parent move now puts the child on the record whose KEY matches the
                    // parent's NAME: ANNA finds AN3 and CLARA finds CL1.
                    p.SetRelation(c, "NAME");
                    p.MoveFirst();
                    Assert.Equal("AN3", c.GetValueAsString("INFO").TrimEnd());
                    p.MoveLast();
                    Assert.Equal("CL1", c.GetValueAsString("INFO").TrimEnd());
                    // After ClearRelation the child stays on CL1 when the parent moves.
                    p.ClearRelation();
                    p.MoveFirst();
                    Assert.Equal("CL1", c.GetValueAsString("INFO").TrimEnd());

                    // With the third argument true, the child is limited to the records of the
                    // current key. Parent record 2 is BORIS, so walking the child gives only BO2
                    // and BO4.
                    p.SetRelation(c, "NAME", true);
                    p.Move(2);
                    var infos = new List<string>();
                    for (c.MoveFirst(); !c.Eof; c.MoveNext())
                        infos.Add(c.GetValueAsString("INFO").TrimEnd());
                    Assert.Equal(new[] { "BO2", "BO4" }, infos);
                }
            }
        }

        // A property blob: records of [length][01 00][id][text 0], as a DBC memo holds them.
        static string Props(params object[] idText)
        {
            var b = new List<byte>();
            for (int i = 0; i < idText.Length; i += 2)
            {
                string text = (string)idText[i + 1];
                // The length counts the whole record: 4 bytes of length, the 01 00 pair, the id
                // byte, the text and its 0. So "zoo.dbf" gives 7 + 8 = 15.
                b.AddRange(BitConverter.GetBytes(text.Length + 8));
                b.AddRange(new byte[] { 1, 0, (byte)(int)idText[i] });
                b.AddRange(text.Select(ch => (byte)ch));
                b.Add(0);
            }
            // Each byte becomes one char with the same code, so the blob can be assigned to the
            // memo field as a string.
            return new string(b.Select(x => (char)x).ToArray());
        }

        [Fact]
        public void DbcReaderListsTablesAndFields()
        {
            DbfRecordset.Create(Path.Combine(dir, "zoo.dbf"), new List<DbfFieldInfo> { new DbfFieldInfo("KIND", DbfFieldType.Character, 10) }).Close();
            // Fill with no names makes an empty people table, and the catalog stores its file
            // name.
            string people = Fill(false);
            string dbc = Path.Combine(dir, "data.dbc"), dbf = Path.ChangeExtension(dbc, ".dbf");
            // PROPERTY is a memo flagged binary, which is where the Props blobs are written.
            var fields = new List<DbfFieldInfo> {
                new DbfFieldInfo("OBJECTID", DbfFieldType.Integer, 4),
                new DbfFieldInfo("PARENTID", DbfFieldType.Integer, 4),
                new DbfFieldInfo("OBJECTTYPE", DbfFieldType.Character, 10),
                new DbfFieldInfo("OBJECTNAME", DbfFieldType.Character, 128),
                new DbfFieldInfo("PROPERTY", DbfFieldType.Memo, 4) { Flags = DbfFieldFlags.Binary } };
            using (var rs = DbfRecordset.Create(dbf, fields))
            {
                // Rows link by PARENTID to OBJECTID: both tables hang under row 1, the database,
                // and both fields under row 3, people. Property id 1 holds a table's file, 7 a
                // comment, and 56 a field's caption, as the asserts below read them.
                var rows = new[] {
                    new object[] { 1, 1, "Database", "Database", null },
                    new object[] { 2, 1, "Table", "Zoo", Props(1, "zoo.dbf") },
                    new object[] { 3, 1, "Table", "people", Props(1, Path.GetFileName(people), 7, "our people") },
                    new object[] { 4, 3, "Field", "name", Props(7, "full name", 56, "Name") },
                    new object[] { 5, 3, "Field", "age", null } };
                foreach (var row in rows)
                {
                    rs.AddNew();
                    for (int i = 0; i < row.Length; i++)
                        if (row[i] != null) rs[i] = row[i];
                    rs.Update();
                }
            }
            // A container keeps its memo in a .dct file.
            File.Move(dbf, dbc);
            File.Move(Path.ChangeExtension(dbf, ".fpt"), Path.ChangeExtension(dbc, ".dct"));

            // GetDbcTablesInfo gives people before Zoo, while GetDbcInfo returns the tables in the
            // order of their catalog rows.
            Assert.Equal(new[] { "people", "Zoo" }, FoxDbc.GetDbcTablesInfo(dbc).Select(t => t.Name));
            var tables = FoxDbc.GetDbcInfo(dbc);
            Assert.Equal(new[] { "Zoo", "people" }, tables.Select(t => t.Name));
            Assert.Equal("zoo.dbf", tables[0].Path);
            // No Field row has PARENTID 2, so Zoo has no fields.
            Assert.Empty(tables[0].Fields);
            // IdTable is 3, the OBJECTID of the people row.
            Assert.Equal(3, tables[1].IdTable);
            Assert.Equal("our people", tables[1].Comment);
            Assert.Equal(new[] { "name", "age" }, tables[1].Fields.Select(f => f.FullName));
            Assert.Equal("full name", tables[1].Fields[0].Comment);
            Assert.Equal("Name", tables[1].Fields[0].Caption);
            // The age row has no PROPERTY memo, so its Comment stays null.
            Assert.Null(tables[1].Fields[1].Comment);
        }
    }
}
