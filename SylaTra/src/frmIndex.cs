using System;
using System.Windows.Forms;
using SylaTra.DbfData;

namespace SylaTra
{
    /// <summary>
    /// The name and expressions of an index tag (Add Index, Edit Index). ucFilter's Apply button
    /// is hidden, so an empty key expression is an error; OK closes only on a name and valid
    /// expressions.
    /// </summary>
    public partial class frmIndex : Form
    {
        public frmIndex(IDbfRecordset recordSet)
        {
            InitializeComponent();
            ucFilter1.IsVisibleAplly = false;
            ucFilter1.RecordSet = recordSet;
        }

        public IndexItem Index
        {
            get
            {
                IndexItem index = ucFilter1.GetIndexItem();
                index.Name = txtName.Text.Trim();
                return index;
            }
            set
            {
                txtName.Text = value.Name;
                ucFilter1.SetFilterParams(value);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (ucFilter1.ValidateExpressions() && txtName.Text.Trim().Length > 0)
                DialogResult = DialogResult.OK;
        }
    }
}
