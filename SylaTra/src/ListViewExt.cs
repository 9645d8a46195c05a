using System.Windows.Forms;

namespace SylaTra
{
    /// <summary>
    /// Проблема некорректного отображения ListView во время сортировки
    /// исчезает, если свойству DoubleBuffered присвоить значение true;
    /// </summary>
    public class ListViewExt:ListView
    {
        public ListViewExt():base()
        {
            // Turning on double buffering is what removes the flicker and broken redraw while the
            // list is being sorted.
            this.DoubleBuffered = true;
        }
    }
}
