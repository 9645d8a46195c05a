/*
 * Drives the main window through its menu items, its tab strip, the grid of the current tab and
 * the filter panel. It checks that edits survive a row change, that closing a tab leaves the next
 * table showing, that an empty sort expression keeps the order chosen in the index box, and that
 * the filter's boxes take dropped text and report a type error. The window and its helpers come
 * from WindowTest, and the "Windows" collection keeps these tests from running in parallel with
 * the other window tests.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SylaTra.DbfData;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>
    /// Record editing, closing a tab, clearing the filter, the chosen order under a filter, and an
    /// operator's type error, text dropped into the filter's boxes (issues 12, 15 and 19).
    /// </summary>
    [Collection("Windows")]
    public class EditAndFilterTests : WindowTest
    {
        [Theory, InlineData(false), InlineData(true)]
        public void EditRecordSavesEveryCellTypedIntoUntilTheRowChanges(bool ntx)
        {
            main.OpenTable(Table("t", ntx, "Ann", "Bob"));
            DataGridView grid = Tab._grid;
            grid.CurrentCell = grid.Rows[0].Cells[0];
            // Edit Record puts the grid into edit mode on the current cell, which is what gives
            // EditingControl for the typed text.
            main.mnuEditRecord.PerformClick();
            grid.EditingControl.Text = "Cid";
            // Tab to AGE: the grid raises RowLeave and RowEnter of row 0; typing begins the edit.
            grid.CurrentCell = grid.Rows[0].Cells[1];
            // Starting an edit on the next cell of the same row must still succeed, so the row
            // events raised for row 0 must not end the record's editing.
            Assert.True(grid.BeginEdit(true));
            grid.EditingControl.Text = "40";
            grid.CurrentCell = grid.Rows[1].Cells[1];
            // Once the row has changed, BeginEdit is expected to fail, and both values typed into
            // row 0 must have reached the record.
            Assert.False(grid.BeginEdit(true));
            Assert.Equal("Cid", Column(0)[0]);
            Assert.Equal("40", Column(1)[0]);
        }

        [Theory, InlineData(false), InlineData(true)]
        public void ClosedTabsGridPaintsNoMoreAndTheNextTableShows(bool ntx)
        {
            main.OpenTable(Table("a", ntx, "Ann"));
            main.OpenTable(Table("b", ntx, "Bob"));
            main.tabTables.SelectedIndex = 0;
            DataGridView grid = Tab._grid;
            grid.CurrentCell = grid.Rows[0].Cells[1];
            Rectangle mark = main.tabTables.GetTabRect(0);
            // The click lands 7 pixels in from the right edge and 10 up from the bottom of the
            // first tab, where the tab strip takes it as closing table a.
            Raise(main.tabTables, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, mark.Right - 7, mark.Bottom - 10, 0));
            // A paint the closed grid still had coming.
            using (Bitmap bmp = new Bitmap(100, 50))
                grid.DrawToBitmap(bmp, new Rectangle(0, 0, 100, 50));
            Assert.True(Tab.Visible);
            Assert.Equal(new[] { "Bob" }, Column(0));
        }

        [Fact]
        public void AnEmptyKeyExpressionGivesTheOrderTheBoxNames()
        {
            string file = Table("t", "Bob", "Ann", "Cid");
            using (var rs = new DbfRecordset(file, false, false))
                rs.CreateIndex("BYNAME", "UPPER(NAME)", null);
            main.OpenTable(file);
            Tab.cmbIndex.SelectedIndex = 1;
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
            // handler is raised directly to make the choice take effect.
            Raise(Tab.cmbIndex, "OnSelectionChangeCommitted", EventArgs.Empty);
            main.mnuFilter.PerformClick();
            ucFilter filter = Tab.ucFilter1;
            Action<string, string> apply = (expr, forExpr) =>
            {
                filter.SetFilterParams(new IndexItem { Expression = expr, ForExpression = forExpr, Ascend = true });
                filter.btnApply.PerformClick();
            };
            apply("UPPER(NAME)", "AGE > 10");
            Assert.Equal(new[] { "Ann", "Cid" }, Column(0));
            // An empty key expression keeps the BYNAME order from the index box, so the rows still
            // come alphabetically while AGE < 30 drops Cid.
            apply("", "AGE < 30");
            Assert.Equal(new[] { "Ann", "Bob" }, Column(0));
            Tab.cmbIndex.SelectedIndex = 0;
            Raise(Tab.cmbIndex, "OnSelectionChangeCommitted", EventArgs.Empty);
            // With the natural order chosen and both boxes empty, no sort or filter is left, and
            // the records come back in the order they were added.
            apply("", "");
            Assert.Equal(new[] { "Bob", "Ann", "Cid" }, Column(0));
        }

        [Fact]
        public void BothExpressionBoxesTakeDroppedText()
        {
            using (ucFilter filter = new ucFilter())
            {
                foreach (string box in new[] { "txtExpression", "txtForExpression" })
                {
                    Control txt = filter.Controls.Find(box, true)[0];
                    // The assist control drags a field's name with the Move effect.
                    DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.Text, "AGE > 10"), 0, 0, 0, DragDropEffects.Move, DragDropEffects.None);
                    Raise(txt, "OnDragEnter", e);
                    // OnDragEnter must set Effect to the Move that the drag allows.
                    Assert.Equal(DragDropEffects.Move, e.Effect);
                    Raise(txt, "OnDragDrop", e);
                    Assert.Equal("AGE > 10", txt.Text);
                }
            }
        }

        [Fact]
        public void OperatorTypeErrorNamesTheType()
        {
            main.OpenTable(Table("t", "Ann"));
            main.mnuFilter.PerformClick();
            ucFilter filter = Tab.ucFilter1;
            // NAME holds character data, so comparing it with the number 5 fails on the operand's
            // type.
            filter.SetFilterParams(new IndexItem { Expression = "", ForExpression = "NAME > 5", Ascend = true });
            filter.btnApply.PerformClick();
            // The error provider is private, so it is read through reflection to get the message
            // set on the for-expression box.
            ErrorProvider errors = (ErrorProvider)typeof(ucFilter).GetField("_errorProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(filter);
            Assert.Contains("Type='System.String'", errors.GetError(filter.Controls.Find("txtForExpression", true)[0]));
        }
    }
}
