using System;
using System.Windows.Forms;

namespace SylaTra
{
    /// <summary>
    /// A SplitContainer whose panels the user may fold away: a double click on the splitter
    /// folds the panel marked by IsPanel1Hide or IsPanel2Hide to its minimum size, and the next
    /// double click opens it again.
    /// </summary>
    public class SplitContainerExt : SplitContainer
    {
        public bool IsPanel1Hide { get; set; }
        public bool IsPanel2Hide { get; set; }

        int _OpenDistance;

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            int size = Orientation == Orientation.Vertical ? Width : Height;
            if (IsPanel1Hide)
                SplitterDistance = SplitterDistance > Panel1MinSize ? Fold(Panel1MinSize) : _OpenDistance;
            else if (IsPanel2Hide)
                SplitterDistance = SplitterDistance < size - Panel2MinSize - SplitterWidth ? Fold(size - Panel2MinSize - SplitterWidth) : _OpenDistance;
        }

        int Fold(int distance)
        {
            _OpenDistance = SplitterDistance;
            return distance;
        }
    }
}
