using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SylaTra.DbfData;

namespace SylaTra
{
    /// <summary>
    /// The fields of a table, checked where the grid shows them (DbfFieldInfo.Visible).
    /// </summary>
    public partial class frmColumns : Form
    {
        public frmColumns(List<DbfFieldInfo> fields)
        {
            InitializeComponent();
            foreach (DbfFieldInfo field in fields)
                lstFields.Items.Add(field.Name, field.Visible);
        }
    }
}
