/*
 * The main window: a menu with one item for each ManagerTitles command, the recent files from
 * History on the left and a tab for each open table on the right. The commands on a table act on
 * the recordset of the selected tab and then refresh its grid.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using SylaTra.DbfData;

namespace SylaTra
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// The options the next Open uses (cmdOptions).
        /// </summary>
        bool _ShowDeleted;
        /// <summary>
        /// Passed to DbfUtils.OpenDbf by OpenTable. A change made through mnuOptions affects only
        /// tables opened afterwards and leaves tabs that are already open as they were.
        /// </summary>
        bool _Shared;
        /// <summary>
        /// Read only at open time, like _Shared. All three fields start false, so the first open is
        /// exclusive and writable, with ShowDeletedRecord false.
        /// </summary>
        bool _Readonly;

        public frmMain()
        {
            InitializeComponent();

            // Captions and tooltips come from ManagerTitles, and mnuHelp later reads them back
            // from the menu, so the help text always matches what the menu shows.
            SetTitle(mnuCreateTable, ManagerTitles.cmdCreateTable);
            SetTitle(mnuOpenTable, ManagerTitles.cmdOpenTable);
            SetTitle(mnuOptions, ManagerTitles.cmdOptions);
            SetTitle(mnuExit, ManagerTitles.cmdExit);
            SetTitle(mnuAddRecord, ManagerTitles.cmdAddRecord);
            SetTitle(mnuEditRecord, ManagerTitles.cmdEditRecord);
            SetTitle(mnuDeleteRecord, ManagerTitles.cmdDeleteRecord);
            SetTitle(mnuRecoveryRecord, ManagerTitles.cmdRecoveryRecord);
            SetTitle(mnuRefresh, ManagerTitles.cmdRefresh);
            SetTitle(mnuFilter, ManagerTitles.cmdFilter);
            SetTitle(mnuColumns, ManagerTitles.cmdColumns);
            SetTitle(mnuPrintData, ManagerTitles.cmdPrintData);
            SetTitle(mnuPack, ManagerTitles.cmdPack);
            SetTitle(mnuZap, ManagerTitles.cmdZap);
            SetTitle(mnuAddIndex, ManagerTitles.cmdAddIndex);
            SetTitle(mnuEditIndex, ManagerTitles.cmdEditIndex);
            SetTitle(mnuDeleteIndex, ManagerTitles.cmdDeleteIndex);
            SetTitle(mnuReBuildIndexs, ManagerTitles.cmdReBuildIndexs);
            SetTitle(mnuRefreshFiles, ManagerTitles.cmdRefreshFiles);
            SetTitle(mnuViewFile, ManagerTitles.cmdViewFile);
            SetTitle(mnuDeleteFile, ManagerTitles.cmdDeleteFile);
            SetTitle(mnuEditRecentFilesList, ManagerTitles.cmdEditRecentFilesList);
            SetTitle(mnuHelp, ManagerTitles.cmdHelp);
            SetTitle(mnuAbout, ManagerTitles.cmdAbout);

            // The recent files list is filled once at start. Later calls reload it after each
            // change to History.
            LoadFiles();
        }

        /// <summary>
        /// Description becomes the caption and ToolTiptext the tooltip, which are the two
        /// properties mnuHelp joins into each help line.
        /// </summary>
        static void SetTitle(ToolStripMenuItem item, ManagerTitles.TitleItem title)
        {
            item.Text = title.Description;
            item.ToolTipText = title.ToolTiptext;
        }

        #region Dialogs

        /// <summary>
        /// Tests put their answers here in place of the dialogs: it gets the form, or the text of
        /// the message.
        /// </summary>
        internal static Func<object, DialogResult> Answer;

        /// <summary>
        /// Shows frm modally over owner unless Answer is set, in which case the form goes to Answer
        /// and its result is returned without showing anything. The caller still owns and disposes
        /// frm.
        /// </summary>
        internal static DialogResult Ask(Form frm, IWin32Window owner)
        {
            return Answer != null ? Answer(frm) : frm.ShowDialog(owner);
        }

        /// <summary>
        /// When Answer is set it receives only the text, so the buttons argument has no effect
        /// there.
        /// </summary>
        internal static DialogResult Ask(string text, MessageBoxButtons buttons)
        {
            return Answer != null ? Answer(text) : MessageBox.Show(text, "SylaTra", buttons);
        }

        #endregion

        #region Recent files

        /// <summary>
        /// Fills the list from History; the selected file stays selected.
        /// </summary>
        internal void LoadFiles()
        {
            // Read before Clear, because clearing the items also drops the selection.
            string selected = SelectedFile;
            lvFiles.Items.Clear();
            List<string> files = History.GetRecentFiles();
            // A null list from History leaves the view empty rather than failing.
            if (files == null)
                return;
            // The selection is matched by exact path text, so a file no longer returned by History
            // loses the selection.
            foreach (string file in files)
                lvFiles.Items.Add(file).Selected = file == selected;
        }

        string SelectedFile
        {
            // Returns the first selected item's text, which is the full path as added by
            // LoadFiles, or null when nothing is selected.
            get { return lvFiles.SelectedItems.Count == 0 ? null : lvFiles.SelectedItems[0].Text; }
        }

        private void mnuRefreshFiles_Click(object sender, EventArgs e)
        {
            LoadFiles();
        }

        private void mnuViewFile_Click(object sender, EventArgs e)
        {
            // OpenTable always adds a new tab, so viewing a file that is already open gives a
            // second tab with its own recordset on that file.
            if (SelectedFile != null)
                OpenTable(SelectedFile);
        }

        private void mnuDeleteFile_Click(object sender, EventArgs e)
        {
            if (SelectedFile == null)
                return;
            // History is changed first, then the list is reloaded so the view matches it.
            History.DeleteFile(SelectedFile);
            LoadFiles();
        }

        private void mnuEditRecentFilesList_Click(object sender, EventArgs e)
        {
            using (frmHistory frm = new frmHistory())
            {
                // The dialog result is ignored, and the list is reloaded whatever frmHistory
                // returned.
                Ask(frm, this);
            }
            LoadFiles();
        }

        private void lvFiles_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Toggles the whole list between ascending and descending order. The clicked column is
            // not used.
            lvFiles.Sorting = lvFiles.Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
        }

        #endregion

        #region Tables

        private void mnuOpenTable_Click(object sender, EventArgs e)
        {
            // This dialog is shown directly, not through Ask, so it appears even when Answer is
            // set.
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                OpenTable(openFileDialog1.FileName);
        }

        /// <summary>
        /// Opens the file with the options in a new tab and puts it on the recent files.
        /// </summary>
        internal void OpenTable(string fileName)
        {
            string error;
            // On failure OpenDbf returns null and fills error. The message is then shown, and
            // neither a tab nor a History entry is added.
            IDbfRecordset rs = DbfUtils.OpenDbf(fileName, _Shared, _Readonly, out error);
            if (rs == null)
            {
                Ask(error, MessageBoxButtons.OK);
                return;
            }
            // The show-deleted option is set on the recordset after opening rather than passed to
            // OpenDbf.
            rs.ShowDeletedRecord = _ShowDeleted;
            // Every field starts visible, and mnuColumns can later hide fields for this tab only.
            foreach (DbfFieldInfo field in rs.Fields)
                field.Visible = true;

            ucTable table = new ucTable();
            table.Dock = DockStyle.Fill;
            // From here the tab owns rs, which is closed when the tab is removed
            // (tabTables_PreRemoveTabPage) or when the form closes.
            table.RecordSet = rs;
            // The tab shows just the file name and the tooltip keeps the full path, so two
            // same-named files from different folders differ only by tooltip.
            TabPage page = new TabPage(Path.GetFileName(fileName));
            page.ToolTipText = fileName;
            page.Controls.Add(table);
            tabTables.TabPages.Add(page);
            tabTables.SelectedTab = page;

            // Reached only after a successful open. The list is then reloaded so the file appears
            // in it.
            History.SaveFile(fileName);
            LoadFiles();
        }

        private void mnuCreateTable_Click(object sender, EventArgs e)
        {
            using (frmCreateTable frm = new frmCreateTable())
            {
                // On OK the file at frm.FileName is opened with the current options, the same as
                // any other open.
                if (Ask(frm, this) == DialogResult.OK)
                    OpenTable(frm.FileName);
            }
        }

        internal ucTable CurrentTable
        {
            // Relies on the tab's first control being the ucTable added by OpenTable. It returns
            // null when no tab exists, which every table command checks first.
            get { return tabTables.SelectedTab == null ? null : (ucTable)tabTables.SelectedTab.Controls[0]; }
        }

        /// <summary>
        /// Closes the tab's recordset before the tab is removed. Returning true lets the removal go
        /// ahead.
        /// </summary>
        private bool tabTables_PreRemoveTabPage(int indx)
        {
            ((ucTable)tabTables.TabPages[indx].Controls[0]).RecordSet.Close();
            return true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Closes the recordset of every tab still open before the base handler runs.
            foreach (TabPage page in tabTables.TabPages)
                ((ucTable)page.Controls[0]).RecordSet.Close();
            base.OnFormClosed(e);
        }

        #endregion

        #region Program

        private void mnuOptions_Click(object sender, EventArgs e)
        {
            using (frmOptions frm = new frmOptions())
            {
                // The dialog starts from the current values. On Cancel the fields keep them.
                frm.ShowDeleted = _ShowDeleted;
                frm.OpenShared = _Shared;
                frm.OpenReadonly = _Readonly;
                if (Ask(frm, this) == DialogResult.OK)
                {
                    _ShowDeleted = frm.ShowDeleted;
                    _Shared = frm.OpenShared;
                    _Readonly = frm.OpenReadonly;
                }
            }
        }

        private void mnuHelp_Click(object sender, EventArgs e)
        {
            StringBuilder text = new StringBuilder();
            // Walks only one level of drop-down items and skips any item that is not a
            // ToolStripMenuItem, so deeper submenus are not listed.
            foreach (ToolStripMenuItem menu in menuStrip1.Items)
                foreach (ToolStripItem item in menu.DropDownItems)
                    if (item is ToolStripMenuItem)
                        text.AppendLine(item.Text + " - " + item.ToolTipText);
            Ask(text.ToString(), MessageBoxButtons.OK);
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            Ask("SylaTra\r\n" + ProgramVersion.DbftomorrovVersion, MessageBoxButtons.OK);
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Commands on the table of the selected tab

        private void mnuAddRecord_Click(object sender, EventArgs e)
        {
            if (CurrentTable == null)
                return;
            IDbfRecordset rs = CurrentTable.RecordSet;
            // AddNew then Update stores the new record at once. AbsolutePosition is read before
            // RefreshData so the reloaded grid can select that record.
            rs.AddNew();
            rs.Update();
            int recNo = rs.AbsolutePosition;
            CurrentTable.RefreshData();
            CurrentTable.SelectRecord(recNo);
        }

        private void mnuEditRecord_Click(object sender, EventArgs e)
        {
            if (CurrentTable != null)
                CurrentTable.EditRecord();
        }

        private void mnuDeleteRecord_Click(object sender, EventArgs e)
        {
            // Delete runs only when MoveToCurrent returns true, and the grid is refreshed after
            // it.
            if (CurrentTable != null && CurrentTable.MoveToCurrent())
            {
                CurrentTable.RecordSet.Delete();
                CurrentTable.RefreshData();
            }
        }

        private void mnuRecoveryRecord_Click(object sender, EventArgs e)
        {
            if (CurrentTable != null && CurrentTable.MoveToCurrent())
            {
                // Uses the same guard as delete: Recall runs only after MoveToCurrent returns
                // true.
                CurrentTable.RecordSet.Recall();
                CurrentTable.RefreshData();
            }
        }

        private void mnuRefresh_Click(object sender, EventArgs e)
        {
            if (CurrentTable != null)
                CurrentTable.RefreshData();
        }

        private void mnuFilter_Click(object sender, EventArgs e)
        {
            if (CurrentTable != null)
                CurrentTable.ShowFilter();
        }

        private void mnuColumns_Click(object sender, EventArgs e)
        {
            if (CurrentTable == null)
                return;
            // This is the recordset's own list, so the Visible values written below change the
            // same field objects the grid reads.
            List<DbfFieldInfo> fields = CurrentTable.RecordSet.Fields;
            using (frmColumns frm = new frmColumns(fields))
            {
                if (Ask(frm, this) != DialogResult.OK)
                    return;
                // Item i of lstFields sets fields[i], so the two must match in order and count. On
                // Cancel nothing changes and no refresh happens.
                for (int i = 0; i < fields.Count; i++)
                    fields[i].Visible = frm.lstFields.GetItemChecked(i);
            }
            CurrentTable.RefreshData();
        }

        private void mnuPrintData_Click(object sender, EventArgs e)
        {
            if (CurrentTable == null)
                return;
            using (PrintPreviewDialog frm = new PrintPreviewDialog())
            {
                // The preview renders the document the current table supplies, and the dialog is
                // disposed once the preview closes.
                frm.Document = CurrentTable.GetPrintDocument();
                Ask(frm, this);
            }
        }

        private void mnuPack_Click(object sender, EventArgs e)
        {
            if (CurrentTable == null)
                return;
            // Pack runs with no confirmation, unlike Zap below.
            CurrentTable.RecordSet.Pack();
            CurrentTable.RefreshData();
        }

        private void mnuZap_Click(object sender, EventArgs e)
        {
            // Any answer other than OK, including one from Answer, leaves the table untouched.
            if (CurrentTable == null || Ask("Remove all records from the table?", MessageBoxButtons.OKCancel) != DialogResult.OK)
                return;
            CurrentTable.RecordSet.Zap();
            CurrentTable.RefreshData();
        }

        private void mnuAddIndex_Click(object sender, EventArgs e)
        {
            if (CurrentTable != null)
                SaveIndex(null);
        }

        private void mnuEditIndex_Click(object sender, EventArgs e)
        {
            if (CurrentTable != null && CurrentTable.SelectedTag != null)
                SaveIndex(CurrentTable.SelectedTag);
        }

        /// <summary>
        /// Shows frmIndex, filled from tag when it edits one; OK creates the index in its place.
        /// </summary>
        void SaveIndex(TagInfo tag)
        {
            IDbfRecordset rs = CurrentTable.RecordSet;
            using (frmIndex frm = new frmIndex(rs))
            {
                // The form gets a copy of tag's values, so cancelling leaves both tag and the
                // index unchanged.
                if (tag != null)
                    frm.Index = new IndexItem { Name = tag.Name, Expression = tag.Expression, ForExpression = tag.ForExpression, Ascend = tag.Ascend };
                if (Ask(frm, this) != DialogResult.OK)
                    return;
                IndexItem index = frm.Index;
                // Editing is done as delete then create under the name from the form, so a renamed
                // index replaces the old one.
                if (tag != null)
                    rs.DeleteIndex(tag.Name);
                rs.CreateIndex(index.Name, index.Expression, index.ForExpression, index.Ascend);
            }
            // Only the index list is reloaded here, and the record grid is not refreshed.
            CurrentTable.LoadIndexes();
        }

        private void mnuDeleteIndex_Click(object sender, EventArgs e)
        {
            if (CurrentTable == null || CurrentTable.SelectedTag == null)
                return;
            // Deletes by the selected tag's name with no confirmation, then reloads the index
            // list.
            CurrentTable.RecordSet.DeleteIndex(CurrentTable.SelectedTag.Name);
            CurrentTable.LoadIndexes();
        }

        private void mnuReBuildIndexs_Click(object sender, EventArgs e)
        {
            if (CurrentTable == null)
                return;
            // After Reindex the grid is refreshed, unlike the add, edit and delete index commands,
            // which only reload the index list.
            CurrentTable.RecordSet.Reindex();
            CurrentTable.RefreshData();
        }

        #endregion
    }
}
