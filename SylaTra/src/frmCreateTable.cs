/*
 * Lets the user define a new table's fields and write them to disk as an empty DBF file. The grid
 * runs in virtual mode, so _Fields is the only store: CellValueNeeded reads from it, and
 * CellValuePushed writes edits back while clamping width and decimals. Columns and the list are
 * built in OnShown, so grid events rely on that having run. The type combo fills in default sizes,
 * and validation rejects duplicate names. CreateDbf sends the list, the index choice and the code
 * page to DbfBuilder, then records the file in History.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SylaTra.DbfData;

namespace SylaTra
{
    public partial class frmCreateTable : Form
    {
        /// <summary>
        /// Backing list for the virtual-mode grid, where grid row i is always _Fields[i]; it is
        /// created in OnShown, not in the constructor.
        /// </summary>
        List<DbfFieldInfo> _Fields;
      

        public frmCreateTable()
        {
            InitializeComponent();

            // The designer sets VirtualMode, so these handlers carry every cell value between the
            // grid and _Fields.
            _fieldsGrid.CellValueNeeded += new DataGridViewCellValueEventHandler(_fieldsGrid_CellValueNeeded);
            _fieldsGrid.CellValueChanged += new DataGridViewCellEventHandler(_fieldsGrid_CellValueChanged);
            _fieldsGrid.CellValuePushed += new DataGridViewCellValueEventHandler(_fieldsGrid_CellValuePushed);
            _fieldsGrid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(_fieldsGrid_RowsRemoved);
        }


        private void frmCreateTable_Load(object sender, EventArgs e)
        {
        }


        private void _fieldsGrid_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
          
        }

        private void _fieldsGrid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            // Column indexes follow the order OnShown adds the columns: Name, Type, Width,
            // Decimal.
            switch (e.ColumnIndex)
            {
                case 0: //Name
                    _Fields[e.RowIndex].Name = e.Value == null ? ""  :e.Value.ToString();
                    break;
                case 1: //Type
                    // The combo column's ValueMember is the DbfFieldType column, so the pushed
                    // value is already the enum and can be cast directly.
                    _Fields[e.RowIndex].Type = (DbfFieldType)e.Value;
                    SetReadOnly(_Fields[e.RowIndex].Type, e.RowIndex);
                    break;
                case 2: //Len
                    // Width limit by type is 254 for Character, 20 for Number and 1 for any other
                    // type.
                    uint maxLen = 1;
                    if (_Fields[e.RowIndex].Type == DbfFieldType.Character)
                    {
                        maxLen = 254;
                    }
                    else if (_Fields[e.RowIndex].Type == DbfFieldType.Number)
                    {
                        maxLen = 20;
                    }
                    uint lenVal = 1;
                    // TryParse sets lenVal to 0 when the text is not a number, so a bad entry or
                    // 0 is set back to width 1.
                    uint.TryParse(e.Value.ToString(),out lenVal);
                    if(lenVal == 0)
                    {
                        lenVal = 1;
                    }
                    if(lenVal > maxLen)
                    {
                        lenVal = maxLen;
                    }

                    uint decVal = _Fields[e.RowIndex].Dec;
                    // Decimals must stay below width: with Dec 5 and a new width of 3, Dec becomes
                    // 2 and the row is redrawn to show it.
                    if (lenVal <= decVal)
                    {
                        decVal = lenVal - 1;
                        // For width 0, lenVal - 1 would wrap around to uint.MaxValue, so decimals
                        // are forced to 0.
                        if(lenVal == 0)
                        {
                            decVal = 0;
                        }
                        _Fields[e.RowIndex].Dec = decVal;
                        _fieldsGrid.InvalidateRow(e.RowIndex);
                        
                    }


                    _Fields[e.RowIndex].Len = lenVal;

                    break;
                case 3: //Decimal
                    uint decval = 0;
                    uint.TryParse(e.Value.ToString(),out decval);
                    uint lval = _Fields[e.RowIndex].Len;
                    // Same rule from the other side: with width 10, an entered 12 becomes 9, and
                    // with width 0 it becomes 0.
                    if (decval >= lval)
                    {
                        decval = lval - 1;
                        if (lval == 0)
                        {
                            decval = 0;
                        }
                    }
                    _Fields[e.RowIndex].Dec = decval;
                    break;

                case 4://Flags
                    break;
            }
          
        }

        /// <summary>
        /// Sets which size cells the user may edit for a field type. The ReadOnly flags stay on
        /// each cell, so a type that leaves a flag alone keeps what an earlier type set.
        /// </summary>
        private void SetReadOnly(DbfFieldType type, int rowIndex)
        {
            switch (type)
            {
                case DbfFieldType.Character:
                    // Character unlocks the width and locks decimals.
                    _fieldsGrid.Rows[rowIndex].Cells[2].ReadOnly = false;
                    _fieldsGrid.Rows[rowIndex].Cells[3].ReadOnly = true;
                    break;
                case DbfFieldType.Date:
                case DbfFieldType.GeneralOle:
                case DbfFieldType.Logical:
                case DbfFieldType.Memo:
                    // These types have fixed sizes, so both width and decimals are locked.
                    _fieldsGrid.Rows[rowIndex].Cells[2].ReadOnly = true;
                    _fieldsGrid.Rows[rowIndex].Cells[3].ReadOnly = true;
                    break;
                case DbfFieldType.Number:
                    _fieldsGrid.Rows[rowIndex].Cells[2].ReadOnly = false;
                    _fieldsGrid.Rows[rowIndex].Cells[3].ReadOnly = false;
                    break;
                case DbfFieldType.xBasePictureClipper:
                case DbfFieldType.FoxProAutoInsert:
                    break;


            }

        }
        private void _fieldsGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void _fieldsGrid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            switch (e.ColumnIndex)
            {
                case 0: //Name
                    e.Value = _Fields[e.RowIndex].Name;
                    break;
                case 1: //Type
                    e.Value = _Fields[e.RowIndex].Type;
                    // Reapplies the read-only flags whenever the type cell is fetched, so rows
                    // drawn after a scroll or refresh match their type.
                    SetReadOnly(_Fields[e.RowIndex].Type, e.RowIndex);
                    break;
                case 2: //Len
                    e.Value = _Fields[e.RowIndex].Len;
                    break;
                case 3: //Decimal
                    e.Value = _Fields[e.RowIndex].Dec;
                    break;
                case 4://Flags
                    e.Value = _Fields[e.RowIndex].Flags.ToString();
                    break;
            }
        }

        protected override void OnShown(EventArgs e)
        {

            // The list and columns are built here rather than in the constructor. Column order
            // must match the index switches in the push and fetch handlers.
            _Fields = new List<DbfFieldInfo>();

            _fieldsGrid.Columns.Add("Name", "Name");

            //Type
            DataGridViewComboBoxColumn typeColumn = new DataGridViewComboBoxColumn();
            // Only these six types are offered, so xBasePictureClipper and FoxProAutoInsert cannot
            // be chosen here.
            DataTable t = new DataTable();
            t.Columns.Add(new DataColumn("Type", typeof(DbfFieldType)));
            t.Columns.Add(new DataColumn("Description", typeof(string)));
            t.Rows.Add(new object[] { DbfFieldType.Character, DbfFieldType.Character.ToString() });
            t.Rows.Add(new object[] { DbfFieldType.Date, DbfFieldType.Date.ToString() });
            t.Rows.Add(new object[] { DbfFieldType.GeneralOle, DbfFieldType.GeneralOle.ToString() });
            t.Rows.Add(new object[] { DbfFieldType.Logical, DbfFieldType.Logical.ToString() });
            t.Rows.Add(new object[] { DbfFieldType.Memo, DbfFieldType.Memo.ToString() });
            t.Rows.Add(new object[] { DbfFieldType.Number, DbfFieldType.Number.ToString() });
         
            typeColumn.DataSource = t;
            typeColumn.ValueMember = "Type";
            typeColumn.DisplayMember = "Description";
           
            _fieldsGrid.Columns.Add(typeColumn);

            _fieldsGrid.Columns.Add("Width", "Width");
            _fieldsGrid.Columns.Add("Decimal", "Decimal");

            // Hooked here because the type combo is only hosted as an editing control while a cell
            // is in edit mode.
            _fieldsGrid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(_fieldsGrid_EditingControlShowing);

            LoadCombo();
            
            base.OnShown(e);
        }

        private void _fieldsGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox combo = e.Control as ComboBox;

            if (combo != null)
            {
                // The grid reuses its editing control, so removing before adding keeps the handler
                // attached exactly once.
                combo.SelectedIndexChanged -= new EventHandler(combo_SelectedIndexChanged);
                combo.SelectedIndexChanged += new EventHandler(combo_SelectedIndexChanged);
            }
        }

        private void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRowView view = ((ComboBox)sender).SelectedItem as DataRowView;
            if(view != null)
            {
                // view[0] is the DataTable's Type column, the first one added in OnShown.
                DbfFieldType type = (DbfFieldType)view[0];

                int byte1 = 0;
                int byte2 = 0;
                switch(type)
                {
                    case DbfFieldType.Character:
                    case DbfFieldType.Number:
                        byte1 = 10;
                        byte2 = 0;
                        break;
                    case DbfFieldType.Date:
                        byte1 = 8;
                        byte2 = 0;
                        break;
                    case DbfFieldType.GeneralOle:
                    case DbfFieldType.Memo:
                        byte1 = 4;
                        byte2 = 0;
                        break;
                    case DbfFieldType.Logical:
                        byte1 = 1;
                        byte2 = 0;
                        break;
                    case DbfFieldType.xBasePictureClipper:
                    case DbfFieldType.FoxProAutoInsert:
                            break;
                  
                }
                // In virtual mode, these writes go through CellValuePushed, so the default width
                // and decimals also pass through its clamping into _Fields, which clamps by the
                // new type stored first.
                _Fields[_fieldsGrid.CurrentRow.Index].Type = type;
                _fieldsGrid.CurrentRow.Cells[2].Value = byte1;
                _fieldsGrid.CurrentRow.Cells[3].Value = byte2;

            }
        }

     


        private void _cmdAddField_Click(object sender, EventArgs e)
        {

            // Default name uses the next count: with two fields the new one is "field3"; setting
            // RowCount then makes the grid fetch the new row.
            DbfFieldInfo info = new DbfFieldInfo{Name = "field" + (_Fields.Count+1),Type = DbfFieldType.Character, Len = 10 };
            _Fields.Add(info);

             _fieldsGrid.RowCount = _Fields.Count;
             btnCreate.Enabled = true;
          

        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (CreateDbf())
            {
                // DialogResult is set only when the file was written. A cancelled save dialog
                // leaves this form open.
                this.DialogResult = DialogResult.OK;
            }
        }

        private bool CreateDbf()
        {
            saveFileDialog1.FileName = "Table1.dbf";

            return saveFileDialog1.ShowDialog(this) == DialogResult.OK && CreateDbf(saveFileDialog1.FileName);
        }

        /// <summary>
        /// The table file the last CreateDbf wrote, for the window that opens it.
        /// </summary>
        public string FileName { get; private set; }

        internal bool CreateDbf(string fname)
        {
            bool success = false;
            string ext = System.IO.Path.GetExtension(fname);
            if (string.IsNullOrEmpty(ext))
            {
                // A name without an extension gets ".dbf", so "Orders" is saved as
                // "Orders.dbf".
                fname += ".dbf";
            }


            try
            {

                DbfCodePage page = GetCodePage();

                DbfBuilder builder = new DbfBuilder(fname, GetTypeIndex(), page);

                // Fields are appended in list order, which is the grid's row order.
                for (int i = 0; i < _Fields.Count; i++)
                {
                    builder.AppendField(_Fields[i]);
                }

                // The recordset is closed at once because only the file on disk is needed.
                IDbfRecordset rs = builder.ApplyChanged();
                if(rs != null)
                {
                    rs.Close();
                }
                History.SaveFile(fname);
                History.Changed = false;
                FileName = fname;
                success = true;
            }
            catch (Exception ex)
            {
                // Any failure leaves CreateDbf by exception, so success is never set and the
                // history is not updated.
                throw ex;
            }

            return success;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel; 
        }

        private void _fieldsGrid_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {

        }

        private void _fieldsGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            _fieldsGrid.Rows[e.RowIndex].ErrorText = "";

            //Name
            if (e.ColumnIndex == 0) 
            {
                object itemVal = e.FormattedValue;

                // An unchanged name is skipped, or the row would match its own entry in _Fields.
                if(_fieldsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.Equals(itemVal))
                {
                    return;
                }

                // Names are compared ignoring case, so "Field1" and "field1" count as duplicates.
                IEnumerable<DbfFieldInfo> items = _Fields.Where((f) => { return f.Name.ToLower().Equals(itemVal.ToString().ToLower()); });
              
                if (items.Count() > 0)
                {
                    _fieldsGrid.Rows[e.RowIndex].ErrorText = "Field name equals";
                    // Cancelling keeps the editor open in the cell until the name is unique.
                    e.Cancel = true;
                    return;
                
                }

                

            }
            

        
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteField();
        }

        private void DeleteField()
        {
            if(_fieldsGrid.CurrentRow == null)
            {
                return;
            }

            if (MessageBox.Show("Delete record?", "SylaTra", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
            {
               
                // The index is read before the grid row is removed, because removing it changes
                // CurrentRow.
                _Fields.RemoveAt(_fieldsGrid.CurrentRow.Index);
                _fieldsGrid.Rows.Remove(_fieldsGrid.CurrentRow);
                if (_Fields.Count == 0)
                {
                    // Create is disabled again so a table is never built with no fields.
                    btnCreate.Enabled = false;
                }
               
            }
        }

        private void rbNtx_CheckedChanged(object sender, EventArgs e)
        {
            if (rbNtx.Checked)
            {
                cmbPages.Enabled = false;
                // Locks the combo on the name of the zero code-page value, which GetCodePage then
                // parses.
                cmbPages.Text = DbfCodePage.None.ToString();
            }
        }

        private void rbCdx_CheckedChanged(object sender, EventArgs e)
        {
            if (rbCdx.Checked)
            {
                cmbPages.Enabled = true;
                // Switching back to Cdx restores the system default code page.
                cmbPages.SelectedIndex = GetCodePageIndex();
            }
        }

        private void LoadCombo()
        {
            string[] codePages =  Enum.GetNames(typeof(DbfCodePage));
            // Items are the enum's names, so the combo text can go back through Enum.Parse in
            // GetCodePage.
            cmbPages.DataSource = codePages;
            cmbPages.SelectedIndex = GetCodePageIndex();
        }

        private int GetCodePageIndex()
        {
            string[] codePages = Enum.GetNames(typeof(DbfCodePage));
            // The system ANSI code page, such as 1252. Enum.GetName gives the DbfCodePage member
            // with that value, or null if there is none.
            int defWidPageCode = Encoding.Default.WindowsCodePage;
            string enumName = Enum.GetName(typeof(DbfCodePage), defWidPageCode);

            int index = 0;
            for (; index < codePages.Length; index++)
            {
                if (codePages[index].Equals(enumName))
                {
                    break;
                }
            }
            // With no match, for example a null enumName, the loop runs to the end and the first
            // item is used.
            if (index >= codePages.Length)
            {
                index = 0;
            } 
            return index;
        }

        private DbfRecordsetType GetTypeIndex()
        {
            DbfRecordsetType result = DbfRecordsetType.Dbase3NoMemo;
            // Ntx maps to Dbase3Plus, and the Cdx default maps to Dbase3NoMemo.
            if (rbNtx.Checked)
            {
                result = DbfRecordsetType.Dbase3Plus;
            }
            return result;
        }

        private DbfCodePage GetCodePage()
        {
            DbfCodePage codePage = DbfCodePage.None;
            string strPage = cmbPages.Text;
            // Enum.Parse throws ArgumentException if the combo text is empty or not a member name.
            codePage = (DbfCodePage)Enum.Parse(typeof(DbfCodePage), strPage);

            return codePage;
        }
    }
}
