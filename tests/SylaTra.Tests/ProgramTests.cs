/*
 * Drives the WinForms main window through its menus, recent-files list, tabs and dialogs.
 * WindowTest supplies a temp folder, a shown frmMain, and a handler for frmMain.Answer that stands
 * in for every dialog and message. Each test builds small tables with Table, acts through
 * PerformClick or the protected On... handlers reached by Raise, and reads the outcome from the
 * grid, the list view, History and the asked list. Tests swap Answer to steer the next dialog;
 * Dispose closes the window and clears the static hook. The Windows collection runs them one at a
 * time because History and frmMain.Answer are shared by every test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SylaTra.DbfData;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>
    /// The windows run one at a time: they share History's file and the answers to the dialogs.
    /// </summary>
    [CollectionDefinition("Windows", DisableParallelization = true)]
    public class WindowsCollection { }

    /// <summary>
    /// A temporary folder, the main window shown, and answers in place of its dialogs.
    /// </summary>
    public abstract class WindowTest : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder and never
        /// sees another test's tables.
        /// </summary>
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "sylatra-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every question passed to frmMain.Answer, in order: the tests cast them to forms for
        /// dialogs and to strings for messages.
        /// </summary>
        protected readonly List<object> asked = new List<object>();
        protected readonly frmMain main;

        /// <summary>
        /// A static constructor runs once, before the first window test, so every test in the
        /// process shares one history folder that starts out absent.
        /// </summary>
        static WindowTest()
        {
            // History keeps its list in the local application data folder: the tests get their own,
            // which does not exist yet, as on a new account.
            string data = Path.Combine(Path.GetTempPath(), "sylatra-history");
            if (Directory.Exists(data)) Directory.Delete(data, true);
            // On Unix, .NET takes the local application data folder from XDG_DATA_HOME, so History
            // lands under the temp folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(data, "data"));
        }

        protected WindowTest()
        {
            Directory.CreateDirectory(dir);
            // The default answer is set before frmMain is built, so any dialog during start-up
            // gets OK.
            Answer(q => DialogResult.OK);
            main = new frmMain();
            main.Show();
        }

        public void Dispose()
        {
            // Some tests end with the window already disposed by Abort or Exit, so Close is called
            // only while it is still alive.
            if (!main.IsDisposed) main.Close();
            // Clearing the static hook keeps one test's handler from answering the next test's
            // dialogs.
            frmMain.Answer = null;
            // A failure to delete the folder is ignored.
            try { Directory.Delete(dir, true); } catch { }
        }

        /// <summary>
        /// Answers every dialog and message, and keeps what was asked.
        /// </summary>
        protected void Answer(Func<object, DialogResult> answer)
        {
            // The question is recorded before the handler runs, so asked holds it even when the
            // handler throws, as the assertion inside the recent-files test's handler could.
            frmMain.Answer = q => { asked.Add(q); return answer(q); };
        }

        protected string Table(string file, params string[] names)
        {
            return Table(file, false, names);
        }

        /// <summary>
        /// A table with NAME C(10) and AGE N(3), one record for each name, aged 10, 20, ...;
        /// an NtxRecordset table with ntx.
        /// </summary>
        protected string Table(string file, bool ntx, params string[] names)
        {
            file = Path.Combine(dir, file + ".dbf");
            List<DbfFieldInfo> fields = new List<DbfFieldInfo> {
                new DbfFieldInfo("NAME", DbfFieldType.Character, 10), new DbfFieldInfo("AGE", DbfFieldType.Numeric, 3) };
            using (IDbfRecordset rs = ntx ? (IDbfRecordset)NtxRecordset.Create(file, fields) : DbfRecordset.Create(file, fields))
            {
                for (int i = 0; i < names.Length; i++)
                {
                    rs.AddNew();
                    // Ages follow position: the second name gets (1 + 1) * 10 = 20.
                    rs.Values = new object[] { names[i], (i + 1) * 10 };
                    rs.Update();
                }
            }
            return file;
        }

        protected ucTable Tab { get { return main.CurrentTable; } }

        /// <summary>
        /// The grid of the selected tab, column col of each row.
        /// </summary>
        protected List<string> Column(int col)
        {
            DataGridView grid = Tab._grid;
            // Character cells are padded to the field width, so values are trimmed before they are
            // compared.
            return Enumerable.Range(0, grid.RowCount).Select(r => grid.Rows[r].Cells[col].Value.ToString().Trim()).ToList();
        }

        protected static List<string> Files(frmMain frm)
        {
            // Each list view item's text is the full path of a recent file.
            return frm.lvFiles.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
        }

        /// <summary>
        /// Raises a control's event as a user's mouse does, through its protected On... method.
        /// </summary>
        protected static void Raise(object control, string onEvent, EventArgs e)
        {
            // The lookup wants the exact EventArgs type of the handler's parameter, so
            // OnColumnClick needs ColumnClickEventArgs and OnMouseClick needs MouseEventArgs; a
            // wrong name or type makes GetMethod return null.
            control.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }
    }

    /// <summary>
    /// Program start (issue 6): the main window, its recent files, tabs and dialogs.
    /// </summary>
    [Collection("Windows")]
    public class ProgramTests : WindowTest
    {
        [Fact]
        public void StartShowsMenuTitlesAndRecentFiles()
        {
            string file = Table("start");
            // The file is saved before this second window is built, so the window's recent-files
            // list must show it at start.
            History.SaveFile(file);
            using (frmMain frm = new frmMain())
            {
                frm.Show();
                Assert.Equal(ManagerTitles.cmdOpenTable.Description, frm.mnuOpenTable.Text);
                Assert.Equal(ManagerTitles.cmdOpenTable.ToolTiptext, frm.mnuOpenTable.ToolTipText);
                Assert.Contains(file, Files(frm));
            }
        }

        [Fact]
        public void UnhandledExceptionShowsFrmExceptionAndOnlyAbortEnds()
        {
            Answer(q => DialogResult.Ignore);
            // Ignore keeps the program running, and the only question asked is the frmException
            // dialog.
            Program.Application_ThreadException(main, new ThreadExceptionEventArgs(new Exception("boom")));
            Assert.IsType<frmException>(asked.Single());
            Assert.False(main.IsDisposed);

            Answer(q => DialogResult.Abort);
            // Abort ends the program: the main window is disposed.
            Program.Application_ThreadException(main, new ThreadExceptionEventArgs(new Exception("boom")));
            Assert.True(main.IsDisposed);
        }

        [Fact]
        public void OpenTableShowsRecordsInNewTabAndJoinsRecentFiles()
        {
            string file = Table("open", "Ann", "Bob");
            main.OpenTable(file);
            Assert.Equal(new[] { "Ann", "Bob" }, Column(0));
            Assert.Contains(file, Files(main));

            string text = Path.Combine(dir, "note.txt");
            File.WriteAllText(text, "no table");
            // A text file is rejected with a message containing "Invalid Type"; no tab opens and
            // the file stays out of the recent files.
            main.OpenTable(text);
            Assert.Contains("Invalid Type", (string)asked.Single());
            Assert.Equal(1, main.tabTables.TabCount);
            Assert.DoesNotContain(text, Files(main));
        }

        [Fact]
        public void CreateTableOpensTheNewTableAndJoinsRecentFiles()
        {
            string file = Path.Combine(dir, "made.dbf");
            // The handler plays the user in the Create Table dialog: it shows the form, adds one
            // field and answers OK only when CreateDbf succeeds.
            Answer(q =>
            {
                frmCreateTable frm = (frmCreateTable)q;
                frm.Show();
                frm._cmdAddField.PerformClick();
                return frm.CreateDbf(file) ? DialogResult.OK : DialogResult.Cancel;
            });
            main.mnuCreateTable.PerformClick();
            // The new table opens in a tab, with its single field under the default name FIELD1.
            Assert.Equal("FIELD1", Tab.RecordSet.Fields.Single().Name);
            Assert.Contains(file, Files(main));
        }

        [Fact]
        public void ChangingAFieldsTypeGivesItsWidthAndUnlocksIt()
        {
            using (frmCreateTable frm = new frmCreateTable())
            {
                frm.Show();
                frm._cmdAddField.PerformClick();
                DataGridView grid = frm._fieldsGrid;
                // t is the combo's item: 0 Character, 1 Date.
                Action<int> type = t =>
                {
                    // Selecting the type cell and starting an edit exposes the combo box as the
                    // grid's editing control.
                    grid.CurrentCell = grid.Rows[0].Cells[1];
                    grid.BeginEdit(true);
                    ((ComboBox)grid.EditingControl).SelectedIndex = t;
                    // Moving the current cell away commits the choice, and that commit updates the
                    // width and its lock.
                    grid.CurrentCell = grid.Rows[0].Cells[0];
                };
                // Date makes the width cell read-only.
                type(1);
                Assert.True(grid.Rows[0].Cells[2].ReadOnly);
                // Back on Character the width is set to 10 and the cell can be edited again.
                type(0);
                Assert.Equal("10", grid.Rows[0].Cells[2].Value.ToString());
                Assert.False(grid.Rows[0].Cells[2].ReadOnly);
            }
        }

        [Fact]
        public void RecentFilesCommandsReloadViewDeleteEditAndSort()
        {
            string a = Table("a"), b = Table("b");
            // b is saved first, then a.
            History.SaveFile(b);
            History.SaveFile(a);
            // Refresh reloads the list from History.
            main.mnuRefreshFiles.PerformClick();
            Assert.Contains(a, Files(main));

            // The first click on column 0 sorts ascending; the second click reverses the order.
            Raise(main.lvFiles, "OnColumnClick", new ColumnClickEventArgs(0));
            Assert.Equal(Files(main).OrderBy(f => f, StringComparer.CurrentCulture), Files(main));
            Raise(main.lvFiles, "OnColumnClick", new ColumnClickEventArgs(0));
            Assert.Equal(Files(main).OrderByDescending(f => f, StringComparer.CurrentCulture), Files(main));

            main.lvFiles.Items.Cast<ListViewItem>().Single(i => i.Text == b).Selected = true;
            main.mnuViewFile.PerformClick();
            // Viewing opens the file in a tab whose tool tip is its path.
            Assert.Equal(b, main.tabTables.SelectedTab.ToolTipText);
            // Deleting drops the selected file from both the list and History.
            main.mnuDeleteFile.PerformClick();
            Assert.DoesNotContain(b, Files(main));
            Assert.DoesNotContain(b, History.GetRecentFiles());

            // The handler empties History's table and answers Cancel, yet the list still ends up
            // empty: it is rebuilt from History after a cancelled edit too.
            Answer(q => { Assert.IsType<frmHistory>(q); History.FilesTable.Rows.Clear(); return DialogResult.Cancel; });
            main.mnuEditRecentFilesList.PerformClick();
            Assert.Empty(main.lvFiles.Items);
        }

        [Fact]
        public void TabsCloseWithTheirTables()
        {
            string a = Table("a"), b = Table("b"), c = Table("c");
            main.OpenTable(a);
            main.OpenTable(b);
            main.OpenTable(c);

            // The red mark sits 10 and 13 pixels in from the tab's right and bottom edges.
            Rectangle mark = main.tabTables.GetTabRect(2);
            // The point 7 and 10 pixels in from the third tab's right and bottom edges lands on
            // its close mark; clicking it closes c's tab and releases its file.
            Raise(main.tabTables, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, mark.Right - 7, mark.Bottom - 10, 0));
            Assert.Equal(2, main.tabTables.TabCount);
            Assert.True(Closed(c));
            Assert.False(Closed(a));

            main.tabTables.SelectedIndex = 0;
            // The page menu's second item closes the other tabs and keeps only the selected one,
            // a.
            main.tabTables.PageMenu.MenuItems[1].PerformClick();
            Assert.Equal(a, main.tabTables.TabPages.Cast<TabPage>().Single().ToolTipText);
            Assert.True(Closed(b));
            // The first item then closes the remaining tab.
            main.tabTables.PageMenu.MenuItems[0].PerformClick();
            Assert.Equal(0, main.tabTables.TabCount);
            Assert.True(Closed(a));
        }

        /// <summary>
        /// Opening with FileShare.None succeeds only when no handle on the file remains, so true
        /// means the table was closed.
        /// </summary>
        static bool Closed(string file)
        {
            try
            {
                using (File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        [Fact]
        public void AboutHelpOptionsAndExit()
        {
            // A fixed version makes the About text predictable.
            ProgramVersion.DbftomorrovVersion = new ProgramVersion(new Version(1, 2, 3, 4));
            main.mnuAbout.PerformClick();
            Assert.Contains("1.2.3.4", (string)asked.Last());
            main.mnuHelp.PerformClick();
            // Help lists each command as its description, a dash and its tool tip.
            Assert.Contains(ManagerTitles.cmdZap.Description + " - " + ManagerTitles.cmdZap.ToolTiptext, (string)asked.Last());

            // The options dialog is answered with all three flags on, and tables opened afterwards
            // must carry them.
            Answer(q => { frmOptions frm = (frmOptions)q; frm.ShowDeleted = frm.OpenShared = frm.OpenReadonly = true; return DialogResult.OK; });
            main.mnuOptions.PerformClick();
            main.OpenTable(Table("options"));
            Assert.True(Tab.RecordSet.ShowDeletedRecord);
            Assert.True(Tab.RecordSet.Shared);
            Assert.True(Tab.RecordSet.Readonly);

            // Exit disposes the main window, so Dispose skips closing it.
            main.mnuExit.PerformClick();
            Assert.True(main.IsDisposed);
        }
    }
}
