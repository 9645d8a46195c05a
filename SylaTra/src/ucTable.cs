/*
 * The page of one open table: a grid in virtual mode over the table's IDbfRecordset, the choice of
 * its active order, and ucFilter folded away until cmdFilter shows it. RefreshData reads the
 * record numbers in the current order and filter once; the grid then moves the recordset to a
 * row's record for each cell it shows or writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using SylaTra.DbfData;

namespace SylaTra
{
    public partial class ucTable : UserControl
    {
        IDbfRecordset _RecordSet;
        /// <summary>
        /// Grid row i shows record _Records[i].
        /// </summary>
        List<int> _Records = new List<int>();
        /// <summary>
        /// The row that Edit Record opened for editing; -1 keeps every cell read-only.
        /// </summary>
        int _EditRow = -1;
        int _PrintRow;

        public ucTable()
        {
            InitializeComponent();
        }

        public IDbfRecordset RecordSet
        {
            get { return _RecordSet; }
            set
            {
                _RecordSet = value;
                LoadIndexes();
            }
        }

        /// <summary>
        /// A column for each visible field and a row for each record the recordset moves over;
        /// the current record stays current.
        /// </summary>
        public void RefreshData()
        {
            int recNo = CurrentRecord;
            _grid.RowCount = 0;
            _grid.Columns.Clear();
            for (int i = 0; i < _RecordSet.FieldCount; i++)
            {
                DbfFieldInfo field = _RecordSet.Fields[i];
                if (field.Visible)
                {
                    int col = _grid.Columns.Add(field.Name, field.Name);
                    _grid.Columns[col].Tag = i;
                }
            }

            _Records.Clear();
            for (_RecordSet.MoveFirst(); !_RecordSet.Eof; _RecordSet.MoveNext())
            {
                _Records.Add(_RecordSet.AbsolutePosition);
            }
            _grid.RowCount = _Records.Count;
            SelectRecord(recNo);
        }

        /// <summary>
        /// The record of the grid's current row, 0 with none.
        /// </summary>
        public int CurrentRecord
        {
            get { return _grid.CurrentCell == null ? 0 : _Records[_grid.CurrentCell.RowIndex]; }
        }

        public void SelectRecord(int recNo)
        {
            int row = _Records.IndexOf(recNo);
            if (row >= 0 && _grid.ColumnCount > 0)
                _grid.CurrentCell = _grid.Rows[row].Cells[0];
        }

        /// <summary>
        /// Moves the recordset to the current row's record; false with no current row.
        /// </summary>
        public bool MoveToCurrent()
        {
            if (CurrentRecord == 0)
                return false;
            _RecordSet.Move(CurrentRecord);
            return true;
        }

        string CellText(int row, int col)
        {
            _RecordSet.Move(_Records[row]);
            return _RecordSet.GetValueAsString((int)_grid.Columns[col].Tag);
        }

        private void _grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            e.Value = CellText(e.RowIndex, e.ColumnIndex);
        }

        private void _grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Deleted records, shown when the options ask for them, are greyed.
            _RecordSet.Move(_Records[e.RowIndex]);
            if (_RecordSet.Deleted)
                e.CellStyle.ForeColor = Color.Gray;
        }

        #region Edit Record

        /// <summary>
        /// Opens the cells of the current row for editing until the user leaves the row.
        /// </summary>
        public void EditRecord()
        {
            if (_grid.CurrentCell == null)
                return;
            _EditRow = _grid.CurrentCell.RowIndex;
            _grid.BeginEdit(true);
        }

        private void _grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            e.Cancel = e.RowIndex != _EditRow;
        }

        private void _grid_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Only a new current row ends the edit: the grid may raise RowEnter within a row too.
            if (e.RowIndex != _EditRow)
                _EditRow = -1;
        }

        private void _grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            int field = (int)_grid.Columns[e.ColumnIndex].Tag;
            object value = e.Value ?? "";
            try
            {
                // The text becomes the field's .NET type where it reads as one; what does not
                // goes on as text, and PutValue tells what the field holds.
                value = Convert.ChangeType(value, _RecordSet.Fields[field].GetSharpType);
            }
            catch (Exception)
            {
            }

            _RecordSet.Move(_Records[e.RowIndex]);
            try
            {
                if (_RecordSet.Edit())
                {
                    _RecordSet.PutValue(field, value);
                    _RecordSet.Update();
                }
            }
            catch (Exception ex)
            {
                _RecordSet.Update();
                frmMain.Ask(ex.Message, MessageBoxButtons.OK);
            }
        }

        #endregion

        #region Order and filter

        /// <summary>
        /// Fills the order list with the table's tags, the active one chosen.
        /// </summary>
        public void LoadIndexes()
        {
            string index = _RecordSet.Index;
            cmbIndex.Items.Clear();
            cmbIndex.Items.Add("(none)");
            foreach (TagInfo tag in _RecordSet.Indexes)
                cmbIndex.Items.Add(tag.Name);
            int selected = string.IsNullOrEmpty(index) ? 0 : cmbIndex.Items.IndexOf(index);
            cmbIndex.SelectedIndex = selected < 0 ? 0 : selected;
            RefreshData();
        }

        /// <summary>
        /// The tag chosen in the order list, null for none.
        /// </summary>
        public TagInfo SelectedTag
        {
            get { return cmbIndex.SelectedIndex <= 0 ? null : _RecordSet.Indexes[cmbIndex.SelectedIndex - 1]; }
        }

        private void cmbIndex_SelectionChangeCommitted(object sender, EventArgs e)
        {
            _RecordSet.Index = cmbIndex.SelectedIndex <= 0 ? null : cmbIndex.Text;
            RefreshData();
        }

        public void ShowFilter()
        {
            ucFilter1.Visible = !ucFilter1.Visible;
            if (ucFilter1.Visible)
                ucFilter1.RecordSet = _RecordSet;
        }

        private void ucFilter1_OnFilterApply(IndexItem prms)
        {
            if (!string.IsNullOrEmpty(prms.Expression))
                _RecordSet.CreateAndUseTmpIndex(prms.Expression, prms.ForExpression, prms.Ascend);
            else
            {
                // The temporary sort of an earlier filter gives way to the order the list names.
                _RecordSet.Index = cmbIndex.SelectedIndex <= 0 ? null : cmbIndex.Text;
                _RecordSet.Filter = prms.ForExpression;
            }
            RefreshData();
        }

        #endregion

        #region Print

        /// <summary>
        /// Prints the grid's rows and columns, the field names at the top of each page.
        /// </summary>
        public PrintDocument GetPrintDocument()
        {
            PrintDocument doc = new PrintDocument();
            doc.DocumentName = _RecordSet.FileName;
            doc.BeginPrint += delegate { _PrintRow = 0; };
            doc.PrintPage += new PrintPageEventHandler(doc_PrintPage);
            return doc;
        }

        private void doc_PrintPage(object sender, PrintPageEventArgs e)
        {
            float height = _grid.Font.GetHeight(e.Graphics);
            float y = e.MarginBounds.Top;
            PrintLine(e, y, c => _grid.Columns[c].HeaderText);
            for (y += height; _PrintRow < _grid.RowCount && y + height <= e.MarginBounds.Bottom; y += height, _PrintRow++)
                PrintLine(e, y, c => CellText(_PrintRow, c));
            e.HasMorePages = _PrintRow < _grid.RowCount;
        }

        void PrintLine(PrintPageEventArgs e, float y, Func<int, string> text)
        {
            float x = e.MarginBounds.Left;
            for (int c = 0; c < _grid.ColumnCount; x += _grid.Columns[c].Width, c++)
                e.Graphics.DrawString(text(c), _grid.Font, Brushes.Black, new RectangleF(x, y, _grid.Columns[c].Width, _grid.Font.GetHeight(e.Graphics)));
        }

        #endregion
    }
}
