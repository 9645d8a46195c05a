using System;
using System.Windows.Forms;

namespace SylaTra
{
    /// <summary>
    /// Shows an exception that nothing else caught. Abort ends the program; Continue keeps it
    /// running.
    /// </summary>
    public partial class frmException : Form
    {
        public frmException(Exception ex)
        {
            InitializeComponent();
            lblMessage.Text = ex.Message;
            txtDetails.Text = ex.ToString();
        }

        public DialogResult Start()
        {
            return frmMain.Ask(this, null);
        }
    }
}
