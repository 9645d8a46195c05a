/*
 * Provides an index editor panel where the user builds a key expression and an optional condition
 * by typing, dropping text in, or picking items in the embedded assist control, and can tick
 * descending order. Apply trims both boxes and runs ValidateExpressions, which compiles each text
 * with DbfEval and evaluates it against RecordSet. OnFilterApply is raised with a new IndexItem
 * only when both checks pass. RecordSet must be set before a non-empty expression is validated,
 * and its setter also hands it to the assist control.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SylaTra.DbfData.Macro;

namespace SylaTra
{
    public class ucFilter : UserControl
    {
        private IContainer components;
        private CheckBox chSort;
        private SplitContainerExt splitContainerExt1;
        internal Button btnApply;
        private SplitContainer splitContainer1;
        private RichTextBox txtExpression;
        private Label lblExpr;
        private RichTextBox txtForExpression;
        private Label lblForExpr;
        internal ucFilterAssist ucFilterAssist1;
        private ErrorProvider _errorProvider;
        /// <summary>
        /// Signature of OnFilterApply; the handler receives a new IndexItem built from the trimmed,
        /// validated texts.
        /// </summary>
        public delegate void EventFilterApply(IndexItem prms);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the assist control in the first pane of splitContainerExt1, the two expression
        /// boxes stacked in splitContainer1, and the Apply button and descending-sort checkbox
        /// below them.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainerExt1 = new SylaTra.SplitContainerExt();
            this.ucFilterAssist1 = new SylaTra.ucFilterAssist();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.txtExpression = new System.Windows.Forms.RichTextBox();
            this.lblExpr = new System.Windows.Forms.Label();
            this.txtForExpression = new System.Windows.Forms.RichTextBox();
            this.lblForExpr = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.chSort = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerExt1)).BeginInit();
            this.splitContainerExt1.Panel1.SuspendLayout();
            this.splitContainerExt1.Panel2.SuspendLayout();
            this.splitContainerExt1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerExt1
            // 
            this.splitContainerExt1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerExt1.IsPanel1Hide = true;
            this.splitContainerExt1.IsPanel2Hide = false;
            this.splitContainerExt1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerExt1.Name = "splitContainerExt1";
            // 
            // splitContainerExt1.Panel1
            // 
            this.splitContainerExt1.Panel1.Controls.Add(this.ucFilterAssist1);
            this.splitContainerExt1.Panel1MinSize = 15;
            // 
            // splitContainerExt1.Panel2
            // 
            this.splitContainerExt1.Panel2.Controls.Add(this.splitContainer1);
            this.splitContainerExt1.Panel2.Controls.Add(this.btnApply);
            this.splitContainerExt1.Panel2.Controls.Add(this.chSort);
            this.splitContainerExt1.Size = new System.Drawing.Size(482, 173);
            this.splitContainerExt1.SplitterDistance = 103;
            this.splitContainerExt1.TabIndex = 12;
            // 
            // ucFilterAssist1
            // 
            this.ucFilterAssist1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucFilterAssist1.Location = new System.Drawing.Point(3, 6);
            this.ucFilterAssist1.Name = "ucFilterAssist1";
            this.ucFilterAssist1.RecordSet = null;
            this.ucFilterAssist1.Size = new System.Drawing.Size(89, 161);
            this.ucFilterAssist1.TabIndex = 1;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.txtExpression);
            this.splitContainer1.Panel1.Controls.Add(this.lblExpr);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.txtForExpression);
            this.splitContainer1.Panel2.Controls.Add(this.lblForExpr);
            this.splitContainer1.Size = new System.Drawing.Size(369, 127);
            this.splitContainer1.SplitterDistance = 63;
            this.splitContainer1.TabIndex = 13;
            // 
            // txtExpression
            // 
            this.txtExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExpression.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.txtExpression.Location = new System.Drawing.Point(3, 19);
            this.txtExpression.Name = "txtExpression";
            this.txtExpression.Size = new System.Drawing.Size(355, 41);
            this.txtExpression.TabIndex = 12;
            this.txtExpression.Text = "";
            // 
            // lblExpr
            // 
            this.lblExpr.AutoSize = true;
            this.lblExpr.Location = new System.Drawing.Point(3, 3);
            this.lblExpr.Name = "lblExpr";
            this.lblExpr.Size = new System.Drawing.Size(61, 13);
            this.lblExpr.TabIndex = 13;
            this.lblExpr.Text = "Expression:";
            // 
            // txtForExpression
            // 
            this.txtForExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtForExpression.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.txtForExpression.Location = new System.Drawing.Point(3, 16);
            this.txtForExpression.Name = "txtForExpression";
            this.txtForExpression.Size = new System.Drawing.Size(355, 41);
            this.txtForExpression.TabIndex = 11;
            this.txtForExpression.Text = "";
            // 
            // lblForExpr
            // 
            this.lblForExpr.AutoSize = true;
            this.lblForExpr.Location = new System.Drawing.Point(3, 0);
            this.lblForExpr.Name = "lblForExpr";
            this.lblForExpr.Size = new System.Drawing.Size(79, 13);
            this.lblForExpr.TabIndex = 14;
            this.lblForExpr.Text = "For Expression:";
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApply.Location = new System.Drawing.Point(303, 136);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(55, 23);
            this.btnApply.TabIndex = 12;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // chSort
            // 
            this.chSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chSort.AutoSize = true;
            this.chSort.Location = new System.Drawing.Point(3, 136);
            this.chSort.Name = "chSort";
            this.chSort.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chSort.Size = new System.Drawing.Size(73, 17);
            this.chSort.TabIndex = 11;
            this.chSort.Text = "Sort Desc";
            this.chSort.UseVisualStyleBackColor = true;
            // 
            // ucFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerExt1);
            this.Name = "ucFilter";
            this.Size = new System.Drawing.Size(482, 173);
            this.splitContainerExt1.Panel1.ResumeLayout(false);
            this.splitContainerExt1.Panel2.ResumeLayout(false);
            this.splitContainerExt1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerExt1)).EndInit();
            this.splitContainerExt1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public ucFilter()
        {
            InitializeComponent();
            // Both boxes accept dropped text, which the DragDrop handlers insert at the caret.
            txtExpression.AllowDrop = true;
            txtExpression.DragEnter += new DragEventHandler(txtExpression_DragEnter);
            txtExpression.DragDrop += new DragEventHandler(txtExpression_DragDrop);
            txtForExpression.AllowDrop = true;
            txtForExpression.DragEnter += new DragEventHandler(txtExpression_DragEnter);
            txtForExpression.DragDrop += new DragEventHandler(txtForExpression_DragDrop);
            // One ErrorProvider shows a separate validation message beside each box.
            _errorProvider = new ErrorProvider(this);
            // Items chosen in the assist control go into whichever box its event targets.
            ucFilterAssist1.OnSetToExpression += new ucFilterAssist.EventSetToExpression(ucFilterAssist1_OnSetToExpression);
            ucFilterAssist1.OnSetToForExpression += new ucFilterAssist.EventSetToForExpression(ucFilterAssist1_OnSetToForExpression);
        }

        /// <summary>
        /// When the Apply button is hidden, ValidateExpressions treats an empty key expression as
        /// an error instead of accepting it.
        /// </summary>
        public bool IsVisibleAplly
        {
            set
            {
                btnApply.Visible = value;
            }
            get { return btnApply.Visible; }
        }

        private void ucFilterAssist1_OnSetToForExpression(string value)
        {
            // Assigning SelectedText inserts at the caret and replaces any selection, so picked
            // items build an expression piece by piece.
            txtForExpression.SelectedText = value;
            txtForExpression.Focus();
        }

        private void ucFilterAssist1_OnSetToExpression(string value)
        {
            txtExpression.SelectedText = value;
            txtExpression.Focus();
        }

        private void txtForExpression_DragDrop(object sender, DragEventArgs e)
        {
            // Only plain text drops are taken, and other data formats are ignored.
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string text = (string)e.Data.GetData(DataFormats.Text);
                txtForExpression.SelectedText = text;
                txtForExpression.Focus();
            }
        }

        private void txtExpression_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string text = (string)e.Data.GetData(DataFormats.Text);
                txtExpression.SelectedText = text;
                txtExpression.Focus();
            }
        }

        private void txtExpression_DragEnter(object sender, DragEventArgs e)
        {
            // Both boxes allow plain text in, with the Move effect the assist control drags with.
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        private DbfData.IDbfRecordset _RecordSet;

        public DbfData.IDbfRecordset RecordSet
        {
            set
            {
                _RecordSet = value;
                // The assist control gets the same recordset that ValidateExpressions evaluates
                // against.
                ucFilterAssist1.RecordSet = value;
            }
            get { return _RecordSet; }
        }

        public void SetFilterParams(IndexItem prms)
        {
            txtExpression.Text = prms.Expression;
            txtForExpression.Text = prms.ForExpression;
            // The checkbox means descending, so it is the inverse of Ascend: Ascend false ticks
            // it.
            chSort.Checked = !(prms.Ascend);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // The trimmed text is written back into the boxes so the displayed, validated and
            // raised values match, for example "  NAME " becomes "NAME".
            txtExpression.Text = txtExpression.Text.Trim();
            txtForExpression.Text = txtForExpression.Text.Trim();
            if (ValidateExpressions())
            {
                // Nothing is raised when either check fails, and the error icons show the reason.
                RaiseFilterApply(new IndexItem
                {
                    Expression = txtExpression.Text,
                    ForExpression = txtForExpression.Text,
                    Ascend = !chSort.Checked
                });
            }
        }

        /// <summary>
        /// Reads the boxes as they stand, without trimming or validation.
        /// </summary>
        public IndexItem GetIndexItem()
        {
            return new IndexItem
            {
                Expression = txtExpression.Text,
                ForExpression = txtForExpression.Text,
                Ascend = !chSort.Checked
            };
        }

        /// <summary>
        /// Checks both boxes independently so each gets its own error icon, and returns true only
        /// if neither check throws. Each text is compiled to collect messages, then evaluated once
        /// on the recordset, and an exception from either step is appended to those messages and
        /// fails the check.
        /// </summary>
        public bool ValidateExpressions()
        {
            bool res = true;
            string expr = txtExpression.Text;
            string forExpr = txtForExpression.Text;
            string msg = "";
            try
            {
                if (!String.IsNullOrEmpty(expr))
                {
                    DbfModule module = DbfData.DbfEval.Compile(expr);
                    // Compile messages are joined first; if Eval then throws, its message is
                    // appended directly after them with no separator.
                    msg = GetErrorMaessage(module);
                    _RecordSet.Eval(expr);
                }
                else if (!IsVisibleAplly)
                {
                    // With the Apply button hidden, an empty key expression fails and shows
                    // "Expression is empty", while with the button visible it passes.
                    throw new Exception("Expression is empty");
                }

            }
            catch (Exception ex)
            {
                msg += ex.Message;
                res = false;
            }
            finally
            {
                // The finally block always refreshes the icon, and an empty message clears an
                // earlier error.
                _errorProvider.SetError(txtExpression, msg);
            }
            // Reset so the condition box does not inherit the key expression's messages.
            msg = "";
            try
            {
                // An empty condition is accepted without evaluation.
                if (!String.IsNullOrEmpty(forExpr))
                {
                    DbfModule module = DbfData.DbfEval.Compile(forExpr);
                    msg = GetErrorMaessage(module);
                    object logValue = _RecordSet.Eval(forExpr);
                    // The condition must evaluate to a bool, so a number or string fails, and its
                    // fixed message replaces any compile messages gathered above.
                    if (logValue == null || !(logValue is bool))
                    {
                        res = false;
                        msg = "The result of input \"for expression\" isn't logical value.";
                    }
                }
            }
            catch (Exception ex)
            {
                msg += ex.Message;
                res = false;
            }
            finally
            {
                _errorProvider.SetError(txtForExpression, msg);
            }
            return res;
        }

        /// <summary>
        /// Joins the module's error messages with CRLF, and with no errors it returns an empty
        /// string, which clears the icon.
        /// </summary>
        private string GetErrorMaessage(DbfModule module)
        {
            string msg = "";
            for (int i = 0; i < module.Errors.Count; ++i)
            {
                if (i > 0)
                {
                    msg += "\r\n";
                }
                msg += module.Errors[i].Message;
            }
            return msg;
        }

        public event EventFilterApply OnFilterApply;

        private void RaiseFilterApply(IndexItem prms)
        {
            if (OnFilterApply != null)
            {
                OnFilterApply(prms);
            }
        }
    }
}
