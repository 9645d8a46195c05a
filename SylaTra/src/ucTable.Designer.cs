namespace SylaTra
{
    partial class ucTable
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._grid = new System.Windows.Forms.DataGridView();
            this.pnlOrder = new System.Windows.Forms.Panel();
            this.lblOrder = new System.Windows.Forms.Label();
            this.cmbIndex = new System.Windows.Forms.ComboBox();
            this.ucFilter1 = new SylaTra.ucFilter();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.pnlOrder.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.AllowUserToAddRows = false;
            this._grid.AllowUserToDeleteRows = false;
            this._grid.BackgroundColor = System.Drawing.Color.White;
            this._grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 200);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(500, 300);
            this._grid.TabIndex = 2;
            this._grid.VirtualMode = true;
            this._grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this._grid_CellBeginEdit);
            this._grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this._grid_CellFormatting);
            this._grid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this._grid_CellValueNeeded);
            this._grid.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this._grid_CellValuePushed);
            this._grid.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this._grid_RowEnter);
            // 
            // pnlOrder
            // 
            this.pnlOrder.Controls.Add(this.cmbIndex);
            this.pnlOrder.Controls.Add(this.lblOrder);
            this.pnlOrder.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOrder.Location = new System.Drawing.Point(0, 0);
            this.pnlOrder.Name = "pnlOrder";
            this.pnlOrder.Size = new System.Drawing.Size(500, 27);
            this.pnlOrder.TabIndex = 0;
            // 
            // lblOrder
            // 
            this.lblOrder.AutoSize = true;
            this.lblOrder.Location = new System.Drawing.Point(3, 7);
            this.lblOrder.Name = "lblOrder";
            this.lblOrder.Size = new System.Drawing.Size(36, 13);
            this.lblOrder.TabIndex = 0;
            this.lblOrder.Text = "Order:";
            // 
            // cmbIndex
            // 
            this.cmbIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIndex.FormattingEnabled = true;
            this.cmbIndex.Location = new System.Drawing.Point(45, 3);
            this.cmbIndex.Name = "cmbIndex";
            this.cmbIndex.Size = new System.Drawing.Size(150, 21);
            this.cmbIndex.TabIndex = 1;
            this.cmbIndex.SelectionChangeCommitted += new System.EventHandler(this.cmbIndex_SelectionChangeCommitted);
            // 
            // ucFilter1
            // 
            this.ucFilter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucFilter1.Location = new System.Drawing.Point(0, 27);
            this.ucFilter1.Name = "ucFilter1";
            this.ucFilter1.Size = new System.Drawing.Size(500, 173);
            this.ucFilter1.TabIndex = 1;
            this.ucFilter1.Visible = false;
            this.ucFilter1.OnFilterApply += new SylaTra.ucFilter.EventFilterApply(this.ucFilter1_OnFilterApply);
            // 
            // ucTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Controls.Add(this.ucFilter1);
            this.Controls.Add(this.pnlOrder);
            this.Name = "ucTable";
            this.Size = new System.Drawing.Size(500, 500);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.pnlOrder.ResumeLayout(false);
            this.pnlOrder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.DataGridView _grid;
        private System.Windows.Forms.Panel pnlOrder;
        private System.Windows.Forms.Label lblOrder;
        internal System.Windows.Forms.ComboBox cmbIndex;
        internal SylaTra.ucFilter ucFilter1;
    }
}
