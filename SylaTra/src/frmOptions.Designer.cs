namespace SylaTra
{
    partial class frmOptions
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
            this.chShowDeleted = new System.Windows.Forms.CheckBox();
            this.chShared = new System.Windows.Forms.CheckBox();
            this.chReadonly = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chShowDeleted
            // 
            this.chShowDeleted.AutoSize = true;
            this.chShowDeleted.Location = new System.Drawing.Point(12, 12);
            this.chShowDeleted.Name = "chShowDeleted";
            this.chShowDeleted.Size = new System.Drawing.Size(131, 17);
            this.chShowDeleted.TabIndex = 0;
            this.chShowDeleted.Text = "Show deleted records";
            this.chShowDeleted.UseVisualStyleBackColor = true;
            // 
            // chShared
            // 
            this.chShared.AutoSize = true;
            this.chShared.Location = new System.Drawing.Point(12, 35);
            this.chShared.Name = "chShared";
            this.chShared.Size = new System.Drawing.Size(86, 17);
            this.chShared.TabIndex = 1;
            this.chShared.Text = "Open shared";
            this.chShared.UseVisualStyleBackColor = true;
            // 
            // chReadonly
            // 
            this.chReadonly.AutoSize = true;
            this.chReadonly.Location = new System.Drawing.Point(12, 58);
            this.chReadonly.Name = "chReadonly";
            this.chReadonly.Size = new System.Drawing.Size(99, 17);
            this.chReadonly.TabIndex = 2;
            this.chReadonly.Text = "Open read-only";
            this.chReadonly.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(56, 88);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(137, 88);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmOptions
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 121);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chReadonly);
            this.Controls.Add(this.chShared);
            this.Controls.Add(this.chShowDeleted);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chShowDeleted;
        private System.Windows.Forms.CheckBox chShared;
        private System.Windows.Forms.CheckBox chReadonly;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
