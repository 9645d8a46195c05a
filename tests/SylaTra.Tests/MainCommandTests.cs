/*
 * Runs the main window's menu commands on a table opened in the current tab, and checks the
 * results in the grid and in Tab.RecordSet. Dialogs that a command opens are answered through
 * Answer: its callback gets the dialog, may set the dialog's controls, and returns the
 * DialogResult. The helpers below open a table with deleted records kept visible, edit one cell
 * through Edit Record, and read a record's deleted mark.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using SylaTra.DbfData;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>
    /// The main window's commands on an open table (issue 7).
    /// </summary>
    [Collection("Windows")]
    public class MainCommandTests : WindowTest
    {
        /// <summary>
        /// Opens a table of the names, deleted records shown.
        /// </summary>
        void Open(params string[] names)
        {
            // Options is answered first so ShowDeleted is on before the table opens, and a deleted
            // record then stays as a grid row.
            Answer(q => { ((frmOptions)q).ShowDeleted = true; return DialogResult.OK; });
            main.mnuOptions.PerformClick();
            main.OpenTable(Table("t", names));
        }

        /// <summary>
        /// Edit Record on the given cell, the text typed into it.
        /// </summary>
        void Edit(int row, int col, string text)
        {
            DataGridView grid = Tab._grid;
            grid.CurrentCell = grid.Rows[row].Cells[col];
            main.mnuEditRecord.PerformClick();
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        bool Deleted(int recNo)
        {
            // Move changes the current record of the tab's record set as a side effect.
            Tab.RecordSet.Move(recNo);
            return Tab.RecordSet.Deleted;
        }

        [Fact]
        public void RecordCommandsAddEditDeleteRecallAndRefresh()
        {
            Open("Ann", "Bob");
            // Add Record appends a blank record and makes it current, as record 3.
            main.mnuAddRecord.PerformClick();
            Assert.Equal(new[] { "Ann", "Bob", "" }, Column(0));
            Assert.Equal(3, Tab.CurrentRecord);

            Edit(2, 0, "Cid");
            Assert.Equal("Cid", Column(0)[2]);
            Assert.Equal("Cid", ((string)Tab.RecordSet["NAME"]).Trim());

            main.mnuDeleteRecord.PerformClick();
            Assert.True(Deleted(3));
            // Because deleted records are shown, the deleted record stays in the grid and the
            // count is still 3.
            Assert.Equal(3, Tab._grid.RowCount);
            main.mnuRecoveryRecord.PerformClick();
            Assert.False(Deleted(3));

            // A record added straight to the record set does not reach the grid until Refresh
            // reloads it, which gives 4 rows.
            Tab.RecordSet.AddNew();
            Tab.RecordSet.Update();
            main.mnuRefresh.PerformClick();
            Assert.Equal(4, Tab._grid.RowCount);
        }

        [Fact]
        public void EditRecordShowsTheLibraryErrorForLettersInANumber()
        {
            Open("Ann");
            // Letters typed into the numeric AGE cell are refused: the last answered item is a
            // message string rather than a form, and AGE keeps its 10.
            Edit(0, 1, "abc");
            Assert.IsType<string>(asked.Last());
            Assert.Equal("10", Column(1)[0]);
        }

        [Fact]
        public void IndexCommandsAddChooseEditDeleteAndRebuild()
        {
            Open("Bob", "Ann", "Cid");
            // Each answer shows the index dialog, puts the given index into it, presses OK, and
            // returns whatever result the dialog then holds.
            Func<IndexItem, Func<object, DialogResult>> answer = index => q =>
            {
                frmIndex frm = (frmIndex)q;
                frm.Show();
                frm.Index = index;
                frm.btnOK.PerformClick();
                return frm.DialogResult;
            };
            // An index with an empty expression is not created.
            Answer(answer(new IndexItem { Name = "BYNAME", Expression = "", Ascend = true }));
            main.mnuAddIndex.PerformClick();
            Assert.Empty(Tab.RecordSet.Indexes);

            Answer(answer(new IndexItem { Name = "BYNAME", Expression = "NAME", Ascend = false }));
            main.mnuAddIndex.PerformClick();
            Tab.cmbIndex.SelectedIndex = 1;
            Raise(Tab.cmbIndex, "OnSelectionChangeCommitted", EventArgs.Empty);
            Assert.Equal(new[] { "Cid", "Bob", "Ann" }, Column(0));

            IndexItem shown = null;
            // The dialog's index is captured first, to check that it opened with the current
            // expression before that expression is changed to AGE.
            Answer(q => { shown = ((frmIndex)q).Index; return answer(new IndexItem { Name = "BYNAME", Expression = "AGE", Ascend = true })(q); });
            main.mnuEditIndex.PerformClick();
            Assert.Equal("NAME", shown.Expression);
            Assert.Equal("AGE", Tab.RecordSet.Indexes.Single().Expression);

            main.mnuReBuildIndexs.PerformClick();
            Tab.cmbIndex.SelectedIndex = 1;
            Raise(Tab.cmbIndex, "OnSelectionChangeCommitted", EventArgs.Empty);
            // After the rebuild, the AGE order is Bob, Ann, Cid, the order the names were given
            // in, so the ages rise in record order.
            Assert.Equal(new[] { "Bob", "Ann", "Cid" }, Column(0));

            main.mnuDeleteIndex.PerformClick();
            Assert.Empty(Tab.RecordSet.Indexes);
        }

        [Fact]
        public void FilterAssistListsFieldsAndFunctionsAndArrowFillsTheBox()
        {
            Open("Ann");
            main.mnuFilter.PerformClick();
            ucFilterAssist assist = Tab.ucFilter1.ucFilterAssist1;
            // AGE comes first in the field tree even though NAME is the grid's first column.
            Assert.Equal(new[] { "AGE", "NAME" }, assist.trvFields.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(ucFilterAssist.INT_CFIELD_IMAGE, assist.trvFields.Nodes[0].ImageIndex);
            // Functions sit one level down under group nodes, so the children are flattened to
            // find UPPER().
            Assert.Contains("UPPER()", assist.trFunctions.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Text));

            assist.trvFields.SelectedNode = assist.trvFields.Nodes[1];
            assist.btnTransferSort.PerformClick();
            Assert.Equal("NAME", Tab.ucFilter1.GetIndexItem().Expression);
        }

        [Fact]
        public void FilterApplySortsAndFiltersAndRefusesBadExpressions()
        {
            Open("Bob", "Ann", "Cid");
            main.mnuFilter.PerformClick();
            ucFilter filter = Tab.ucFilter1;
            Action<string, string, bool> apply = (expr, forExpr, ascend) =>
            {
                filter.SetFilterParams(new IndexItem { Expression = expr, ForExpression = forExpr, Ascend = ascend });
                filter.btnApply.PerformClick();
            };

            // AGE > 10 drops Bob, the first record, and the rest are sorted by NAME.
            apply("NAME", "AGE > 10", true);
            Assert.Equal(new[] { "Ann", "Cid" }, Column(0));
            // An incomplete sort expression is not applied, so the grid keeps the last good
            // result.
            apply("NAME +", "", true);
            Assert.Equal(new[] { "Ann", "Cid" }, Column(0));
            // AGE is numeric rather than logical, so as a for-expression it is refused too, and
            // ValidateExpressions reports false.
            apply("NAME", "AGE", true);
            Assert.Equal(new[] { "Ann", "Cid" }, Column(0));
            Assert.False(filter.ValidateExpressions());

            apply("", "AGE < 30", true);
            Assert.Equal("AGE < 30", Tab.RecordSet.Filter);
        }

        [Fact]
        public void PackRemovesDeletedAndZapOnlyAfterTheUserAgrees()
        {
            Open("Ann", "Bob");
            // Delete Record marks the current record, Ann, and Pack then removes it.
            main.mnuDeleteRecord.PerformClick();
            main.mnuPack.PerformClick();
            Assert.Equal(new[] { "Bob" }, Column(0));

            // Cancel in the confirmation leaves the table as it was, and only OK empties it.
            Answer(q => DialogResult.Cancel);
            main.mnuZap.PerformClick();
            Assert.Equal(1, Tab._grid.RowCount);
            Answer(q => DialogResult.OK);
            main.mnuZap.PerformClick();
            Assert.Equal(0, Tab._grid.RowCount);
            Assert.Equal(0, Tab.RecordSet.RecordCount);
        }

        [Fact]
        public void ColumnsChoosesTheFieldsTheGridShows()
        {
            Open("Ann");
            Answer(q => { ((frmColumns)q).lstFields.SetItemChecked(0, false); return DialogResult.OK; });
            main.mnuColumns.PerformClick();
            Assert.Equal(new[] { "AGE" }, Tab._grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            Assert.False(Tab.RecordSet.Fields[0].Visible);
        }

        [Fact]
        public void PrintDataPrintsEveryRowOnAsManyPagesAsNeeded()
        {
            Open(Enumerable.Range(0, 60).Select(i => "N" + i).ToArray());
            int pages = 0;
            // The preview is answered by driving its document by hand: BeginPrint once, then
            // PrintPage until the handler stops setting HasMorePages.
            Answer(q =>
            {
                PrintDocument doc = ((PrintPreviewDialog)q).Document;
                using (Bitmap page = new Bitmap(850, 1100))
                using (Graphics g = Graphics.FromImage(page))
                {
                    Raise(doc, "OnBeginPrint", new PrintEventArgs());
                    PrintPageEventArgs e;
                    do
                    {
                        // Margin bounds of 650 by 300 inside an 850 by 1100 page leave room for
                        // only part of the 60 rows on each page.
                        e = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 300), new Rectangle(0, 0, 850, 1100), null);
                        Raise(doc, "OnPrintPage", e);
                        pages++;
                    } while (e.HasMorePages);
                }
                return DialogResult.OK;
            });
            main.mnuPrintData.PerformClick();
            Assert.True(pages > 1);
        }
    }
}
