/*
 * Tab control that owner-draws each tab's text with a red cross near its lower right corner and
 * closes a tab when that cross is left-clicked. A right click opens a menu that closes the
 * selected tab or every other tab. OnDrawItem and OnMouseClick place the cross box with the same
 * _ofsetX/_ofsetY offsets, so the drawn mark and the click area line up. Every close goes through
 * CloseTab, which first asks PreRemoveTabPage, then removes and disposes the page and raises
 * RemovedTabPage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTra
{
    public class TabControlExt : TabControl
    {

        #region Constructor


        public TabControlExt()
        {
            PreRemoveTabPage = null;
           
            // Owner drawing is what makes OnDrawItem run; without it the cross is not drawn, yet
            // clicks on its spot still close tabs.
            DrawMode = TabDrawMode.OwnerDrawFixed;
            ShowToolTips = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Handlers get the index of the page about to close and return false to keep it; with
        /// several handlers, only the last one's result counts.
        /// </summary>
        public delegate bool PreRemoveTab(int indx);
        public event PreRemoveTab PreRemoveTabPage;

        public delegate void RemovedTab(object sender, EventArgs e);
        public event RemovedTab RemovedTabPage;




        #endregion

        #region Overridden




        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Rectangle r;

            // Only a state exactly equal to Selected gets the white fill and uses GetTabRect; any
            // other state takes its size from e.Bounds.
            if (e.State == DrawItemState.Selected)
            {
                r = GetTabRect(e.Index);
                e.Graphics.FillRectangle(Brushes.White, r);
            }
            else
            {
                r = e.Bounds;
            }

            // Example: a tab 80 wide and 18 high puts the 7 by 7 cross box 70 right and 5 down
            // from its corner, the same box OnMouseClick tests.
            int ofx = r.Width - _ofsetX;
            int ofy = r.Height - _ofsetY;

            Rectangle xclr = e.Bounds;
            xclr.Offset(ofx, ofy);
            xclr.Width = 7;
            xclr.Height = 7;
            Brush btrush = new SolidBrush(Color.Red);
            Pen p = new Pen(btrush);

            e.Graphics.DrawLine(p, xclr.X, xclr.Y, xclr.X + xclr.Width, xclr.Y + xclr.Height);
            // Each stroke is drawn twice, one pixel apart vertically, so the cross is two pixels
            // thick.
            e.Graphics.DrawLine(p, xclr.X, xclr.Y + 1, xclr.X + xclr.Width, xclr.Y + 1 + xclr.Height);

            e.Graphics.DrawLine(p, xclr.X + xclr.Width, xclr.Y, xclr.X, xclr.Y + xclr.Height);
            e.Graphics.DrawLine(p, xclr.X + xclr.Width, xclr.Y + 1, xclr.X, xclr.Y + 1 + xclr.Height);
            p.Dispose();
            btrush.Dispose();

            string stabtext = TabPages[e.Index].Text;

            // The text is drawn one point smaller than the control's font, and that font is
            // disposed after use.
            Font nf = new Font(e.Font.FontFamily, this.Font.Size - 1);
            e.Graphics.DrawString(stabtext, nf, Brushes.Black, new PointF(r.X, r.Y));
            nf.Dispose();

        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                Point testpoint = e.Location;

                // The first tab whose cross box holds the point is closed and the loop stops; a
                // left click anywhere else does nothing.
                for (int i = 0; i < TabCount; i++)
                {
                    Rectangle tr = GetTabRect(i);

                    tr.Offset(tr.Width - _ofsetX, tr.Height - _ofsetY);
                    tr.Width = 7;
                    tr.Height = 7;

                    if (tr.Contains(testpoint))
                    {
                        CloseTab(i);
                        return;
                    }
                }
                return;
            }

            if (e.Button == MouseButtons.Right)
                PageMenu.Show(this, e.Location);
        }

        private void CloseTab(int i)
        {
            if (PreRemoveTabPage != null)
            {
                bool r = PreRemoveTabPage(i);
                if (!r)
                    return;
            }


            // The page is removed before RemovedTabPage fires, so handlers see the new TabCount.
            // Disposed, its grid paints no more; the page selected in its place may be left hidden.
            TabPage page = TabPages[i];
            TabPages.Remove(page);
            page.Dispose();
            if (SelectedTab != null)
                SelectedTab.Show();


            if (RemovedTabPage != null)
            {
                RemovedTabPage(this, EventArgs.Empty);
            }

            this.Invalidate();

        }

        private void CloseAllTabButThis(int i)
        {
            TabPage tp = TabPages[i];

            // Walks from the last index down, so removing a page never shifts the indices still to
            // visit; PreRemoveTabPage can keep any of them.
            for (int x = TabCount - 1; x > -1; x--)
            {
                if (tp.Equals(TabPages[x]) == false)

                    CloseTab(x);
            }

            this.Invalidate();
        }



        #endregion


        #region Properties


        int _ofsetX = 10;
        int _ofsetY = 13;


        #endregion

        #region Context Menu

        private ContextMenu _PageMenu;

        internal ContextMenu PageMenu
        {
            get
            {
                // The menu is built on first use and reused for every later right click.
                if (_PageMenu == null)
                    _PageMenu = GetPageMenu();
                return _PageMenu;
            }
        }


        private ContextMenu GetPageMenu()
        {
            ContextMenu rv = new ContextMenu();
            MenuItem mi = new MenuItem("Close");
            mi.Click += new EventHandler(item_Click);
            rv.MenuItems.Add(mi);
            mi = new MenuItem("Close All But This");
            mi.Click += new EventHandler(item_CloseAll);
            rv.MenuItems.Add(mi);
            return rv;
        }


        void item_Click(object sender, EventArgs e)
        {
            // Acts on the selected tab, which need not be the tab under the right click.
            CloseTab(SelectedIndex);
        }

        void item_CloseAll(object sender, EventArgs e)
        {
            CloseAllTabButThis(SelectedIndex);
        }

        #endregion


    }
}
