namespace SylaTra
{
    partial class frmCreateTable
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCreateTable));
            this.lblTableName = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this._fieldsGrid = new System.Windows.Forms.DataGridView();
            this._cmdAddField = new System.Windows.Forms.Button();
            this.btnCreate = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.rbCdx = new System.Windows.Forms.RadioButton();
            this.rbNtx = new System.Windows.Forms.RadioButton();
            this.lblTypeIndex = new System.Windows.Forms.Label();
            this.lblCodePage = new System.Windows.Forms.Label();
            this.cmbPages = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this._fieldsGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTableName
            // 
            this.lblTableName.AutoSize = true;
            this.lblTableName.Location = new System.Drawing.Point(162, 235);
            this.lblTableName.Name = "lblTableName";
            this.lblTableName.Size = new System.Drawing.Size(63, 13);
            this.lblTableName.TabIndex = 0;
            this.lblTableName.Text = "Table name";
            this.lblTableName.Visible = false;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(229, 232);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(90, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.Text = "Table1";
            this.textBox1.Visible = false;
            // 
            // _fieldsGrid
            // 
            this._fieldsGrid.AllowUserToAddRows = false;
            this._fieldsGrid.AllowUserToDeleteRows = false;
            this._fieldsGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._fieldsGrid.BackgroundColor = System.Drawing.Color.White;
            this._fieldsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._fieldsGrid.Location = new System.Drawing.Point(4, 32);
            this._fieldsGrid.Name = "_fieldsGrid";
            this._fieldsGrid.Size = new System.Drawing.Size(495, 189);
            this._fieldsGrid.TabIndex = 2;
            this._fieldsGrid.VirtualMode = true;
            this._fieldsGrid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this._fieldsGrid_CellValidating);
            this._fieldsGrid.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this._fieldsGrid_RowValidating);
            // 
            // _cmdAddField
            // 
            this._cmdAddField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._cmdAddField.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._cmdAddField.Location = new System.Drawing.Point(85, 232);
            this._cmdAddField.Name = "_cmdAddField";
            this._cmdAddField.Size = new System.Drawing.Size(75, 23);
            this._cmdAddField.TabIndex = 3;
            this._cmdAddField.Text = "Add Field";
            this._cmdAddField.UseVisualStyleBackColor = true;
            this._cmdAddField.Click += new System.EventHandler(this._cmdAddField_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreate.Enabled = false;
            this.btnCreate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCreate.Location = new System.Drawing.Point(339, 232);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(79, 23);
            this.btnCreate.TabIndex = 4;
            this.btnCreate.Text = "Create Table";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(424, 232);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Location = new System.Drawing.Point(4, 232);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 7;
            this.btnDelete.Text = "Delete Field";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // rbCdx
            // 
            this.rbCdx.AutoSize = true;
            this.rbCdx.Checked = true;
            this.rbCdx.Location = new System.Drawing.Point(71, 7);
            this.rbCdx.Name = "rbCdx";
            this.rbCdx.Size = new System.Drawing.Size(43, 17);
            this.rbCdx.TabIndex = 8;
            this.rbCdx.TabStop = true;
            this.rbCdx.Text = "Cdx";
            this.rbCdx.UseVisualStyleBackColor = true;
            this.rbCdx.CheckedChanged += new System.EventHandler(this.rbCdx_CheckedChanged);
            // 
            // rbNtx
            // 
            this.rbNtx.AutoSize = true;
            this.rbNtx.Location = new System.Drawing.Point(115, 7);
            this.rbNtx.Name = "rbNtx";
            this.rbNtx.Size = new System.Drawing.Size(41, 17);
            this.rbNtx.TabIndex = 9;
            this.rbNtx.Text = "Ntx";
            this.rbNtx.UseVisualStyleBackColor = true;
            this.rbNtx.CheckedChanged += new System.EventHandler(this.rbNtx_CheckedChanged);
            // 
            // lblTypeIndex
            // 
            this.lblTypeIndex.AutoSize = true;
            this.lblTypeIndex.Location = new System.Drawing.Point(8, 9);
            this.lblTypeIndex.Name = "lblTypeIndex";
            this.lblTypeIndex.Size = new System.Drawing.Size(60, 13);
            this.lblTypeIndex.TabIndex = 10;
            this.lblTypeIndex.Text = "Type Index";
            // 
            // lblCodePage
            // 
            this.lblCodePage.AutoSize = true;
            this.lblCodePage.Location = new System.Drawing.Point(164, 9);
            this.lblCodePage.Name = "lblCodePage";
            this.lblCodePage.Size = new System.Drawing.Size(60, 13);
            this.lblCodePage.TabIndex = 11;
            this.lblCodePage.Text = "Code Page";
            // 
            // cmbPages
            // 
            this.cmbPages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPages.FormattingEnabled = true;
            this.cmbPages.Location = new System.Drawing.Point(230, 5);
            this.cmbPages.Name = "cmbPages";
            this.cmbPages.Size = new System.Drawing.Size(111, 21);
            this.cmbPages.TabIndex = 12;
            // 
            // frmCreateTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(511, 262);
            this.Controls.Add(this.cmbPages);
            this.Controls.Add(this.lblCodePage);
            this.Controls.Add(this.lblTypeIndex);
            this.Controls.Add(this.rbNtx);
            this.Controls.Add(this.rbCdx);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this._cmdAddField);
            this.Controls.Add(this._fieldsGrid);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.lblTableName);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmCreateTable";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Create Dbf Table";
            this.Load += new System.EventHandler(this.frmCreateTable_Load);
            ((System.ComponentModel.ISupportInitialize)(this._fieldsGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTableName;
        private System.Windows.Forms.TextBox textBox1;
        internal System.Windows.Forms.DataGridView _fieldsGrid;
        internal System.Windows.Forms.Button _cmdAddField;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.RadioButton rbCdx;
        private System.Windows.Forms.RadioButton rbNtx;
        private System.Windows.Forms.Label lblTypeIndex;
        private System.Windows.Forms.Label lblCodePage;
        private System.Windows.Forms.ComboBox cmbPages;
    }
}
