using System;
using System.Windows.Forms;

namespace SylaTra
{
    /// <summary>
    /// The options the next Open uses: show deleted records, open shared, open read-only.
    /// </summary>
    public partial class frmOptions : Form
    {
        public frmOptions()
        {
            InitializeComponent();
        }

        public bool ShowDeleted { get { return chShowDeleted.Checked; } set { chShowDeleted.Checked = value; } }
        public bool OpenShared { get { return chShared.Checked; } set { chShared.Checked = value; } }
        public bool OpenReadonly { get { return chReadonly.Checked; } set { chReadonly.Checked = value; } }
    }
}
