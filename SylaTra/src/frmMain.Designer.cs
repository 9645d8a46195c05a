namespace SylaTra
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCreateTable = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOpenTable = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTable = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAddRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeleteRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRecoveryRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuColumns = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPrintData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuPack = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuZap = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAddIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeleteIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuReBuildIndexs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRefreshFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeleteFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditRecentFilesList = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lvFiles = new SylaTra.ListViewExt();
            this.colLocation = new System.Windows.Forms.ColumnHeader();
            this.tabTables = new SylaTra.TabControlExt();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuTable,
            this.mnuIndex,
            this.mnuFiles,
            this.mnuHelpMenu});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.ShowItemToolTips = true;
            this.menuStrip1.Size = new System.Drawing.Size(792, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCreateTable,
            this.mnuOpenTable,
            this.toolStripSeparator1,
            this.mnuOptions,
            this.toolStripSeparator2,
            this.mnuExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "File";
            // 
            // mnuCreateTable
            // 
            this.mnuCreateTable.Name = "mnuCreateTable";
            this.mnuCreateTable.Click += new System.EventHandler(this.mnuCreateTable_Click);
            // 
            // mnuOpenTable
            // 
            this.mnuOpenTable.Name = "mnuOpenTable";
            this.mnuOpenTable.Click += new System.EventHandler(this.mnuOpenTable_Click);
            // 
            // mnuOptions
            // 
            this.mnuOptions.Name = "mnuOptions";
            this.mnuOptions.Click += new System.EventHandler(this.mnuOptions_Click);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuTable
            // 
            this.mnuTable.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAddRecord,
            this.mnuEditRecord,
            this.mnuDeleteRecord,
            this.mnuRecoveryRecord,
            this.toolStripSeparator3,
            this.mnuRefresh,
            this.mnuFilter,
            this.mnuColumns,
            this.mnuPrintData,
            this.toolStripSeparator4,
            this.mnuPack,
            this.mnuZap});
            this.mnuTable.Name = "mnuTable";
            this.mnuTable.Text = "Table";
            // 
            // mnuAddRecord
            // 
            this.mnuAddRecord.Name = "mnuAddRecord";
            this.mnuAddRecord.Click += new System.EventHandler(this.mnuAddRecord_Click);
            // 
            // mnuEditRecord
            // 
            this.mnuEditRecord.Name = "mnuEditRecord";
            this.mnuEditRecord.Click += new System.EventHandler(this.mnuEditRecord_Click);
            // 
            // mnuDeleteRecord
            // 
            this.mnuDeleteRecord.Name = "mnuDeleteRecord";
            this.mnuDeleteRecord.Click += new System.EventHandler(this.mnuDeleteRecord_Click);
            // 
            // mnuRecoveryRecord
            // 
            this.mnuRecoveryRecord.Name = "mnuRecoveryRecord";
            this.mnuRecoveryRecord.Click += new System.EventHandler(this.mnuRecoveryRecord_Click);
            // 
            // mnuRefresh
            // 
            this.mnuRefresh.Name = "mnuRefresh";
            this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
            // 
            // mnuFilter
            // 
            this.mnuFilter.Name = "mnuFilter";
            this.mnuFilter.Click += new System.EventHandler(this.mnuFilter_Click);
            // 
            // mnuColumns
            // 
            this.mnuColumns.Name = "mnuColumns";
            this.mnuColumns.Click += new System.EventHandler(this.mnuColumns_Click);
            // 
            // mnuPrintData
            // 
            this.mnuPrintData.Name = "mnuPrintData";
            this.mnuPrintData.Click += new System.EventHandler(this.mnuPrintData_Click);
            // 
            // mnuPack
            // 
            this.mnuPack.Name = "mnuPack";
            this.mnuPack.Click += new System.EventHandler(this.mnuPack_Click);
            // 
            // mnuZap
            // 
            this.mnuZap.Name = "mnuZap";
            this.mnuZap.Click += new System.EventHandler(this.mnuZap_Click);
            // 
            // mnuIndex
            // 
            this.mnuIndex.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAddIndex,
            this.mnuEditIndex,
            this.mnuDeleteIndex,
            this.mnuReBuildIndexs});
            this.mnuIndex.Name = "mnuIndex";
            this.mnuIndex.Text = "Index";
            // 
            // mnuAddIndex
            // 
            this.mnuAddIndex.Name = "mnuAddIndex";
            this.mnuAddIndex.Click += new System.EventHandler(this.mnuAddIndex_Click);
            // 
            // mnuEditIndex
            // 
            this.mnuEditIndex.Name = "mnuEditIndex";
            this.mnuEditIndex.Click += new System.EventHandler(this.mnuEditIndex_Click);
            // 
            // mnuDeleteIndex
            // 
            this.mnuDeleteIndex.Name = "mnuDeleteIndex";
            this.mnuDeleteIndex.Click += new System.EventHandler(this.mnuDeleteIndex_Click);
            // 
            // mnuReBuildIndexs
            // 
            this.mnuReBuildIndexs.Name = "mnuReBuildIndexs";
            this.mnuReBuildIndexs.Click += new System.EventHandler(this.mnuReBuildIndexs_Click);
            // 
            // mnuFiles
            // 
            this.mnuFiles.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuRefreshFiles,
            this.mnuViewFile,
            this.mnuDeleteFile,
            this.mnuEditRecentFilesList});
            this.mnuFiles.Name = "mnuFiles";
            this.mnuFiles.Text = "Recent Files";
            // 
            // mnuRefreshFiles
            // 
            this.mnuRefreshFiles.Name = "mnuRefreshFiles";
            this.mnuRefreshFiles.Click += new System.EventHandler(this.mnuRefreshFiles_Click);
            // 
            // mnuViewFile
            // 
            this.mnuViewFile.Name = "mnuViewFile";
            this.mnuViewFile.Click += new System.EventHandler(this.mnuViewFile_Click);
            // 
            // mnuDeleteFile
            // 
            this.mnuDeleteFile.Name = "mnuDeleteFile";
            this.mnuDeleteFile.Click += new System.EventHandler(this.mnuDeleteFile_Click);
            // 
            // mnuEditRecentFilesList
            // 
            this.mnuEditRecentFilesList.Name = "mnuEditRecentFilesList";
            this.mnuEditRecentFilesList.Click += new System.EventHandler(this.mnuEditRecentFilesList_Click);
            // 
            // mnuHelpMenu
            // 
            this.mnuHelpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelp,
            this.mnuAbout});
            this.mnuHelpMenu.Name = "mnuHelpMenu";
            this.mnuHelpMenu.Text = "Help";
            // 
            // mnuHelp
            // 
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Click += new System.EventHandler(this.mnuHelp_Click);
            // 
            // mnuAbout
            // 
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lvFiles);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabTables);
            this.splitContainer1.Size = new System.Drawing.Size(792, 542);
            this.splitContainer1.SplitterDistance = 220;
            this.splitContainer1.TabIndex = 1;
            // 
            // lvFiles
            // 
            this.lvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colLocation});
            this.lvFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.HideSelection = false;
            this.lvFiles.Location = new System.Drawing.Point(0, 0);
            this.lvFiles.MultiSelect = false;
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new System.Drawing.Size(220, 542);
            this.lvFiles.TabIndex = 0;
            this.lvFiles.UseCompatibleStateImageBehavior = false;
            this.lvFiles.View = System.Windows.Forms.View.Details;
            this.lvFiles.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvFiles_ColumnClick);
            this.lvFiles.DoubleClick += new System.EventHandler(this.mnuViewFile_Click);
            // 
            // colLocation
            // 
            this.colLocation.Text = "Recent Files";
            this.colLocation.Width = 400;
            // 
            // tabTables
            // 
            this.tabTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabTables.Location = new System.Drawing.Point(0, 0);
            this.tabTables.Name = "tabTables";
            this.tabTables.Padding = new System.Drawing.Point(12, 3);
            this.tabTables.SelectedIndex = 0;
            this.tabTables.Size = new System.Drawing.Size(568, 542);
            this.tabTables.TabIndex = 0;
            this.tabTables.PreRemoveTabPage += new SylaTra.TabControlExt.PreRemoveTab(this.tabTables_PreRemoveTabPage);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Tables (*.dbf)|*.dbf|All files (*.*)|*.*";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SylaTra";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        internal System.Windows.Forms.ToolStripMenuItem mnuCreateTable;
        internal System.Windows.Forms.ToolStripMenuItem mnuOpenTable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        internal System.Windows.Forms.ToolStripMenuItem mnuOptions;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        internal System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuTable;
        internal System.Windows.Forms.ToolStripMenuItem mnuAddRecord;
        internal System.Windows.Forms.ToolStripMenuItem mnuEditRecord;
        internal System.Windows.Forms.ToolStripMenuItem mnuDeleteRecord;
        internal System.Windows.Forms.ToolStripMenuItem mnuRecoveryRecord;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        internal System.Windows.Forms.ToolStripMenuItem mnuRefresh;
        internal System.Windows.Forms.ToolStripMenuItem mnuFilter;
        internal System.Windows.Forms.ToolStripMenuItem mnuColumns;
        internal System.Windows.Forms.ToolStripMenuItem mnuPrintData;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        internal System.Windows.Forms.ToolStripMenuItem mnuPack;
        internal System.Windows.Forms.ToolStripMenuItem mnuZap;
        private System.Windows.Forms.ToolStripMenuItem mnuIndex;
        internal System.Windows.Forms.ToolStripMenuItem mnuAddIndex;
        internal System.Windows.Forms.ToolStripMenuItem mnuEditIndex;
        internal System.Windows.Forms.ToolStripMenuItem mnuDeleteIndex;
        internal System.Windows.Forms.ToolStripMenuItem mnuReBuildIndexs;
        private System.Windows.Forms.ToolStripMenuItem mnuFiles;
        internal System.Windows.Forms.ToolStripMenuItem mnuRefreshFiles;
        internal System.Windows.Forms.ToolStripMenuItem mnuViewFile;
        internal System.Windows.Forms.ToolStripMenuItem mnuDeleteFile;
        internal System.Windows.Forms.ToolStripMenuItem mnuEditRecentFilesList;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpMenu;
        internal System.Windows.Forms.ToolStripMenuItem mnuHelp;
        internal System.Windows.Forms.ToolStripMenuItem mnuAbout;
        private System.Windows.Forms.SplitContainer splitContainer1;
        internal SylaTra.ListViewExt lvFiles;
        private System.Windows.Forms.ColumnHeader colLocation;
        internal SylaTra.TabControlExt tabTables;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
