/*
 * Shows the shared recent-files table in a read-only grid and lets the user remove rows that point
 * to missing files, the selected row, or all rows. Every removal changes History.FilesTable
 * itself, so the list stays changed in memory even if the window closes without saving. Only Save
 * and Close writes it out through History.Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace SylaTra
{
    public class frmHistory : System.Windows.Forms.Form
    {
        private IContainer components;
        private DataGridView dataGridView1;
        private Button button1;
        private Button _cmdSave;
        private Button btnDeleteRecentFile;
        private Button btnDeleteAll;
        /// <summary>
        /// Sits between the grid and the table, so its Current gives the selected row to
        /// DeleteFile.
        /// </summary>
        BindingSource _bs = new BindingSource();

        public frmHistory()
        {
            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            // Binding happens when the window is shown, so the grid reflects the table as it is at
            // that moment.
            _bs.DataSource = History.FilesTable;
            dataGridView1.DataSource = _bs;
            base.OnShown(e);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            int rowIndex = 0;
            // The index advances only when a row is kept, because RemoveAt shifts later rows down:
            // with rows [missing, present], row 0 is removed, the present row becomes row 0 and is
            // checked next.
            while (rowIndex < History.FilesTable.Rows.Count)
            {
                string fileName = History.FilesTable.Rows[rowIndex]["location"].ToString();
                if (File.Exists(fileName))
                {
                    ++rowIndex;
                }
                else
                {
                    History.FilesTable.Rows.RemoveAt(rowIndex);
                }
            }
        }

        private void _cmdSave_Click(object sender, EventArgs e)
        {
            History.Save();
            Close();
        }

        private void btnDeleteRecentFile_Click(object sender, EventArgs e)
        {
            DeleteFile();
        }

        private void DeleteFile()
        {
            // Current is null when the list is empty, and then no prompt appears.
            DataRowView drv = _bs.Current as DataRowView;
            if (drv != null)
            {
                if (MessageBox.Show("Do you want to delete file  from Recent files?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    History.FilesTable.Rows.Remove(drv.Row);
                }
            }
        }

        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            DeleteAllFile();
        }

        private void DeleteAllFile()
        {
            // An empty list returns before the confirmation prompt.
            if (_bs.Count == 0)
                return;

            if (MessageBox.Show("Do you want to delete all file  from Recent files?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                History.FilesTable.Rows.Clear();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(frmHistory));
            this.dataGridView1 = new global::System.Windows.Forms.DataGridView();
            this.button1 = new global::System.Windows.Forms.Button();
            this._cmdSave = new global::System.Windows.Forms.Button();
            this.btnDeleteRecentFile = new global::System.Windows.Forms.Button();
            this.btnDeleteAll = new global::System.Windows.Forms.Button();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            base.SuspendLayout();
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new Point(3, 1);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Size = new Size(582, 321);
            this.dataGridView1.TabIndex = 0;
            this.button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.button1.FlatStyle = FlatStyle.Flat;
            this.button1.Location = new Point(285, 328);
            this.button1.Name = "button1";
            this.button1.Size = new Size(188, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Delete all not available files";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this._cmdSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._cmdSave.FlatStyle = FlatStyle.Flat;
            this._cmdSave.Location = new Point(479, 328);
            this._cmdSave.Name = "_cmdSave";
            this._cmdSave.Size = new Size(103, 23);
            this._cmdSave.TabIndex = 2;
            this._cmdSave.Text = "Save and Close";
            this._cmdSave.UseVisualStyleBackColor = true;
            this._cmdSave.Click += new EventHandler(this._cmdSave_Click);
            this.btnDeleteRecentFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnDeleteRecentFile.FlatStyle = FlatStyle.Flat;
            this.btnDeleteRecentFile.Location = new Point(204, 328);
            this.btnDeleteRecentFile.Name = "btnDeleteRecentFile";
            this.btnDeleteRecentFile.Size = new Size(75, 23);
            this.btnDeleteRecentFile.TabIndex = 3;
            this.btnDeleteRecentFile.Text = "Delete file";
            this.btnDeleteRecentFile.UseVisualStyleBackColor = true;
            this.btnDeleteRecentFile.Click += new EventHandler(this.btnDeleteRecentFile_Click);
            this.btnDeleteAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnDeleteAll.FlatStyle = FlatStyle.Flat;
            this.btnDeleteAll.Location = new Point(123, 328);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new Size(75, 23);
            this.btnDeleteAll.TabIndex = 4;
            this.btnDeleteAll.Text = "Delete All";
            this.btnDeleteAll.UseVisualStyleBackColor = true;
            this.btnDeleteAll.Click += new EventHandler(this.btnDeleteAll_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(587, 356);
            base.Controls.Add(this.btnDeleteAll);
            base.Controls.Add(this.btnDeleteRecentFile);
            base.Controls.Add(this._cmdSave);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.dataGridView1);
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            base.Name = "frmHistory";
            this.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Recent Files";
            ((global::System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            base.ResumeLayout(false);
        }

    }
}
