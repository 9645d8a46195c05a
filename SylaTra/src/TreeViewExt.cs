/*
 * Tree view that turns on double-buffered painting through both the DoubleBuffered property and
 * control styles, and adds an extended window style bit to its creation parameters.
 */
using System.Windows.Forms;

namespace SylaTra
{
    #region TreeViewExt
    public class TreeViewExt : System.Windows.Forms.TreeView
    {

        #region Constructor


        public TreeViewExt()
        {
            DoubleBuffered = true;

            SetStyle(ControlStyles.AllPaintingInWmPaint |
                        ControlStyles.OptimizedDoubleBuffer |
                            ControlStyles.DoubleBuffer,
                        true);
        }


        #endregion

        #region Overridden

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // These parameters are read when the window handle is created, so the added bit
                // takes effect from creation.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        #endregion
    }

    #endregion

}
