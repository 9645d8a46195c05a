namespace SylaTra
{
    partial class ucFilterAssist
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
            this.tabAssist = new System.Windows.Forms.TabControl();
            this.pageFields = new System.Windows.Forms.TabPage();
            this.trvFields = new SylaTra.TreeViewExt();
            this.pageFunctions = new System.Windows.Forms.TabPage();
            this.trFunctions = new SylaTra.TreeViewExt();
            this.btnTransferSort = new System.Windows.Forms.Button();
            this.btnExpr = new System.Windows.Forms.Button();
            this.tabAssist.SuspendLayout();
            this.pageFields.SuspendLayout();
            this.pageFunctions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabAssist
            // 
            this.tabAssist.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabAssist.Controls.Add(this.pageFields);
            this.tabAssist.Controls.Add(this.pageFunctions);
            this.tabAssist.Location = new System.Drawing.Point(3, 0);
            this.tabAssist.Name = "tabAssist";
            this.tabAssist.SelectedIndex = 0;
            this.tabAssist.Size = new System.Drawing.Size(147, 274);
            this.tabAssist.TabIndex = 0;
            // 
            // pageFields
            // 
            this.pageFields.Controls.Add(this.trvFields);
            this.pageFields.Location = new System.Drawing.Point(4, 22);
            this.pageFields.Name = "pageFields";
            this.pageFields.Padding = new System.Windows.Forms.Padding(3);
            this.pageFields.Size = new System.Drawing.Size(139, 248);
            this.pageFields.TabIndex = 0;
            this.pageFields.Text = "Fields";
            this.pageFields.UseVisualStyleBackColor = true;
            // 
            // trvFields
            // 
            this.trvFields.AllowDrop = true;
            this.trvFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.trvFields.Location = new System.Drawing.Point(3, 3);
            this.trvFields.Name = "trvFields";
            this.trvFields.Size = new System.Drawing.Size(133, 242);
            this.trvFields.TabIndex = 0;
            this.trvFields.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.trvFields_ItemDrag);
            // 
            // pageFunctions
            // 
            this.pageFunctions.Controls.Add(this.trFunctions);
            this.pageFunctions.Location = new System.Drawing.Point(4, 22);
            this.pageFunctions.Name = "pageFunctions";
            this.pageFunctions.Padding = new System.Windows.Forms.Padding(3);
            this.pageFunctions.Size = new System.Drawing.Size(139, 248);
            this.pageFunctions.TabIndex = 1;
            this.pageFunctions.Text = "Functions";
            this.pageFunctions.UseVisualStyleBackColor = true;
            // 
            // trFunctions
            // 
            this.trFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.trFunctions.Location = new System.Drawing.Point(0, 0);
            this.trFunctions.Name = "trFunctions";
            this.trFunctions.ShowNodeToolTips = true;
            this.trFunctions.Size = new System.Drawing.Size(137, 248);
            this.trFunctions.TabIndex = 0;
            this.trFunctions.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.trFunctions_ItemDrag);
            this.trFunctions.MouseMove += new System.Windows.Forms.MouseEventHandler(this.trFunctions_MouseMove);
            // 
            // btnTransferSort
            // 
            this.btnTransferSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTransferSort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransferSort.Image = global::SylaTra.Properties.Resources.transfer_right;
            this.btnTransferSort.Location = new System.Drawing.Point(150, 39);
            this.btnTransferSort.MaximumSize = new System.Drawing.Size(15, 18);
            this.btnTransferSort.MinimumSize = new System.Drawing.Size(15, 18);
            this.btnTransferSort.Name = "btnTransferSort";
            this.btnTransferSort.Size = new System.Drawing.Size(15, 18);
            this.btnTransferSort.TabIndex = 1;
            this.btnTransferSort.UseVisualStyleBackColor = true;
            this.btnTransferSort.Click += new System.EventHandler(this.btnTransferSort_Click);
            // 
            // btnExpr
            // 
            this.btnExpr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExpr.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpr.Image = global::SylaTra.Properties.Resources.transfer_right;
            this.btnExpr.Location = new System.Drawing.Point(150, 200);
            this.btnExpr.MaximumSize = new System.Drawing.Size(15, 18);
            this.btnExpr.MinimumSize = new System.Drawing.Size(15, 18);
            this.btnExpr.Name = "btnExpr";
            this.btnExpr.Size = new System.Drawing.Size(15, 18);
            this.btnExpr.TabIndex = 2;
            this.btnExpr.UseVisualStyleBackColor = true;
            this.btnExpr.Click += new System.EventHandler(this.btnExpr_Click);
            // 
            // ucFilterAssist
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnExpr);
            this.Controls.Add(this.btnTransferSort);
            this.Controls.Add(this.tabAssist);
            this.Name = "ucFilterAssist";
            this.Size = new System.Drawing.Size(166, 277);
            this.tabAssist.ResumeLayout(false);
            this.pageFields.ResumeLayout(false);
            this.pageFunctions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabAssist;
        private System.Windows.Forms.TabPage pageFields;
        private System.Windows.Forms.TabPage pageFunctions;
        internal SylaTra.TreeViewExt trvFields;
        internal SylaTra.TreeViewExt trFunctions;
        internal System.Windows.Forms.Button btnTransferSort;
        private System.Windows.Forms.Button btnExpr;
    }
}
