/*
 * Presents a record set's fields and a catalogue of functions as two trees on tabs, and hands the
 * text of a chosen item to the host, either by drag and drop or by raising one of two events.
 * Assigning RecordSet drives everything: it rebuilds the field tree, with type icons cut from a
 * shared image strip, and reloads the function tree from the table that ManagerFunctions supplies.
 * Hovering over the function tree swaps one shared tooltip to the description stored in the node's
 * Tag. The two arrow buttons read the selected node on whichever tab is visible, clear that
 * selection, and raise OnSetToExpression or OnSetToForExpression with its text.
 */
using System;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Drawing;

using SylaTra.DbfData;

namespace SylaTra
{
    public partial class ucFilterAssist : UserControl
    {
        #region Constantes
        /// <summary>
        /// Indices into the image strip loaded by FillImageList, counted in 16-pixel steps from its
        /// left edge. Within this control only the *_CFIELD_IMAGE values are ever assigned to
        /// nodes.
        /// </summary>
        public const int TABLE_IMAGE = 0;
        public const int PARAMETERS_IMAGE = 1;
        public const int COLUMN_IMAGE = 2;
        public const int CFIELD_IMAGE = 3;
        public const int NONE_IMAGE = 4;
        public const int DATASET_IMAGE = 5;
        public const int STRING_COLUMN_IMAGE = 6;
        public const int INT_COLUMN_IMAGE = 7;
        public const int FLOAT_COLUMN_IMAGE = 8;
        public const int DATE_COLUMN_IMAGE = 9;
        public const int BOOL_COLUMN_IMAGE = 10;
        public const int ARRAY_COLUMN_IMAGE = 11;
        public const int STRING_CFIELD_IMAGE =12;
        public const int INT_CFIELD_IMAGE = 13;
        public const int FLOAT_CFIELD_IMAGE = 14;
        public const int DATE_CFIELD_IMAGE = 15;
        public const int BOOL_CFIELD_IMAGE = 16;
        #endregion

        #region Miembros
        /// <summary>
        /// One tooltip is shared by the whole function tree, and its text and title are replaced
        /// each time the mouse reaches a different node.
        /// </summary>
        private ToolTip tip = new ToolTip();
        private SylaTra.DbfData.IDbfRecordset _RecordSet;
        /// <summary>
        /// Starts as a detached node, so the first node hovered never matches it and always sets
        /// the tooltip.
        /// </summary>
        private TreeNode currentNode = new TreeNode();
        private System.Windows.Forms.ImageList _imaheList;
        #endregion

        #region Constructores
        public ucFilterAssist()
        {
            InitializeComponent();
            // Turns off the per-node tooltips the designer enables, so only the shared tip driven
            // by trFunctions_MouseMove appears.
            this.trFunctions.ShowNodeToolTips = false;
        }
        #endregion

        #region Miembros

        public IDbfRecordset RecordSet
        {
            get { return this._RecordSet; }
            // Assigning null stores it but skips both loads, so the trees keep showing the
            // previous record set's items.
            set
            {
                this._RecordSet = value;
                if (this._RecordSet != null)
                {
                    this.LoadTreeFields(this._RecordSet);
                    this.LoadTreeFunctions();
                }
            }
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Carga el arbol de funciones
        /// </summary>
        private void LoadTreeFunctions()
        {
            this.trFunctions.Nodes.Clear();

            // Builds only two levels. Rows with IdParent 0 become group nodes sorted by name, and
            // LoadChilds adds the rows whose IdParent equals that group's Id. Rows nested deeper
            // are never shown. Group nodes get no Tag, so hovering one shows an empty tooltip
            // body.
            DataTable tb = SylaTra.ManagerFunctions.GetTableFunctions();
            var query = from r in tb.AsEnumerable()
                        where r.Field<int>("IdParent").Equals(0)
                        orderby r.Field<string>("Name")
                        select r;
            if (query.Count() > 0)
            {
                TreeNode nodeParent;
                foreach (var r in query)
                {
                    nodeParent = new TreeNode();
                    nodeParent.Text = r["Name"].ToString();
                    this.trFunctions.Nodes.Add(nodeParent);
                    this.LoadChilds(nodeParent, tb, Convert.ToInt32(r["Id"]));
                }
            }
            this.trFunctions.ExpandAll();
        }

        /// <summary>
        /// Carga los hijos del nodo
        /// </summary>
        private void LoadChilds(TreeNode nodeParent, DataTable tb, int idParent)
        {
            // For idParent 3, every row whose IdParent is 3 becomes a leaf in name order. The "as
            // string" casts leave Text or Tag null when the column holds DBNull, and Tag is what
            // the hover tooltip shows.
            var query = from r in tb.AsEnumerable()
                        where r.Field<int>("IdParent").Equals(idParent)
                        orderby r.Field<string>("Name")
                        select r;
            if (query.Count() > 0)
            {
                TreeNode nodeChild;
                foreach (var r in query)
                {
                    nodeChild = new TreeNode();
                    nodeChild.Text = r["Name"] as string;
                    nodeChild.Tag = r["Description"] as string;
                    nodeParent.Nodes.Add(nodeChild);
                }
            }
        }
        /// <summary>
        /// Carga el arbol de datos
        /// </summary>
        private void LoadTreeFields(SylaTra.DbfData.IDbfRecordset RecordSet)
        {
            this.trvFields.Nodes.Clear();
            if (null == RecordSet) return;
            // Rebuilds and reassigns the image list on every load, so the type icons are in place
            // before the nodes below refer to them.
            this.FillImageList();

            // ToList fixes the name-sorted order once. Null entries are skipped in the loop.
            var query = (from field in RecordSet.Fields
                         orderby field.Name
                         select field).ToList();
            for (int i = 0; i < query.Count; i++)
            {
                DbfFieldInfo field = query[i];
                if (field != null)
                {
                    TreeNode node = new TreeNode();
                    node.Text = field.Name;
                    // The field info is kept in Tag, although dragging and the buttons only pass
                    // on Text.
                    node.Tag = field;
                    switch (field.Type)
                    {
                        case DbfFieldType.Character:
                        case DbfFieldType.Varchar:
                            node.SelectedImageIndex = STRING_CFIELD_IMAGE;
                            node.ImageIndex = STRING_CFIELD_IMAGE;
                            break;
                        case DbfFieldType.Date:
                        case DbfFieldType.DateTime:
                            node.SelectedImageIndex = DATE_CFIELD_IMAGE;
                            node.ImageIndex = DATE_CFIELD_IMAGE;
                            break;
                        case DbfFieldType.Numeric:
                        case DbfFieldType.Int:
                        case DbfFieldType.Binary:
                            node.SelectedImageIndex = INT_CFIELD_IMAGE;
                            node.ImageIndex = INT_CFIELD_IMAGE;
                            break;
                        case DbfFieldType.Logic:
                            node.SelectedImageIndex = BOOL_CFIELD_IMAGE;
                            node.ImageIndex = BOOL_CFIELD_IMAGE;
                            break;
                        // These types set no image index, so their nodes fall back to the tree's
                        // default image.
                        case DbfFieldType.Integer:
                            break;
                        case DbfFieldType.Float:
                            break;
                        case DbfFieldType.General:
                            break;
                        case DbfFieldType.Memo:
                            break;
                        case DbfFieldType.Timestamp:
                            break;
                        case DbfFieldType.Currency:
                            break;
                    }
                    trvFields.Nodes.Add(node);
                }
            }
        }
        /// <summary>
        /// Carga los iconos en la lista de imagenes
        /// </summary>
        private void FillImageList()
        {
            // Converts the resource bitmap through an HBITMAP, painting transparent areas with
            // Color.Transparent, which is also the list's transparent colour.
            System.Drawing.Image image = System.Drawing.Image.FromHbitmap(SylaTra.Properties.Resources.DataPickerImages.GetHbitmap(Color.Transparent));

            this._imaheList = new System.Windows.Forms.ImageList();
            this._imaheList.TransparentColor = Color.Transparent;
            this._imaheList.ImageSize = new System.Drawing.Size(16, 16);
            // AddStrip cuts the strip into 16-pixel-wide images in order, so a strip 272 pixels
            // wide yields the 17 images indexed 0 to 16 by the constants above.
            this._imaheList.Images.AddStrip(image);
            this.trvFields.ImageList = this._imaheList;
        }
        /// <summary>
        /// Any field node can be dragged. The payload is only its name as text, with the Move
        /// effect, and the drop target decides where it goes.
        /// </summary>
        private void trvFields_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            if (node != null)
                this.DoDragDrop(node.Text, DragDropEffects.Move); 
        }
        private void trFunctions_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            // Only leaf nodes have a Parent, so group headings cannot be dragged and only function
            // names leave the tree.
            if (node != null && node.Parent != null)
                this.DoDragDrop(node.Text, DragDropEffects.Move);
        }

        private void trFunctions_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only when the pointer enters a different node, compared by reference, so moving
            // within one node does not reset the tooltip. Empty space returns null and leaves the
            // last tip in place.
            TreeNode node = trFunctions.GetNodeAt(e.Location);

            if (node != null)
                if ((object)node != (object)currentNode)
                {
                    currentNode = node;
                    string value = (node.Tag != null) ? node.Tag.ToString() : "";
                    tip.SetToolTip(trFunctions, value);
                    tip.ToolTipIcon = ToolTipIcon.Info;
                    tip.ToolTipTitle = node.Text;
                }
        }

        /// <summary>
        /// The upper button sends to the sort expression through OnSetToExpression, while btnExpr
        /// below sends to the for expression.
        /// </summary>
        private void btnTransferSort_Click(object sender, EventArgs e)
        {
            this.TransferToExpression();
        }

        private void btnExpr_Click(object sender, EventArgs e)
        {
            this.TransferToForExpression();
        }

        private void TransferToExpression()
        {
            this.RaiseSetToExpression(this.GetValue());
        }

        private void TransferToForExpression()
        {
            this.RaiseSetToForExpression(this.GetValue());
        }

        /// <summary>
        /// Obtiene el valor del columna o función seleccionados
        /// </summary>
        private string GetValue()
        {
            // Returns the text of the selected node on the visible tab. It returns "" when nothing
            // usable is selected, such as a group heading on the Functions tab, and the callers
            // raise their event even then. Clearing the selection after reading it means a second
            // click sends nothing until the user selects again.
            string value = "";
            if (this.tabAssist.SelectedTab == this.pageFields)
            {
                if (trvFields.SelectedNode != null)
                {
                    value = trvFields.SelectedNode.Text;
                    trvFields.SelectedNode = null;
                }
            }
            else if (this.tabAssist.SelectedTab == this.pageFunctions)
            {
                if (trFunctions.SelectedNode != null && trFunctions.SelectedNode.Parent != null)
                {
                    value = trFunctions.SelectedNode.Text;
                    trFunctions.SelectedNode = null;
                }
            }
            return value;
        }

        #endregion

        #region Interface

        /// <summary>
        /// Handlers receive the plain text of the field or function to insert.
        /// </summary>
        public delegate void EventSetToExpression(string value);

        /// <summary>
        /// Evento disparado cuando se
        /// transfiere el el texto seleccionado
        /// a la expresion sort.
        /// </summary>
        public event EventSetToExpression OnSetToExpression;

        /// <summary>
        /// Disparador del evento
        /// </summary>
        /// <param name="value"></param>
        private void RaiseSetToExpression(string value)
        {
            // With no subscriber the value is dropped without notice.
            if (this.OnSetToExpression != null)
            {
                //Notify everybody :3
                this.OnSetToExpression(value);
            }
        }

        public delegate void EventSetToForExpression(string value);

        /// <summary>
        /// Evento disparado cuando se
        /// transfiere el el texto seleccionado
        /// a la expresion for.
        /// </summary>
        public event EventSetToForExpression OnSetToForExpression;

        /// <summary>
        /// Disparador del evento
        /// </summary>
        /// <param name="value"></param>
        private void RaiseSetToForExpression(string value)
        {
            // As with the sort event, the value is discarded when no handler is attached.
            if (this.OnSetToForExpression != null)
            {
                //Notify everybody :3
                this.OnSetToForExpression(value);
            }
        }


        #endregion

    }
}
