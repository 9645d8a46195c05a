/*
 * Stand-in for the outside WhitePage debugger window that CodeDebugger.Run opens on compiled
 * code; only its constructor is called, and it shows nothing.
 */
using SylaTra.DbfData.Macro;

namespace WhitePage.Forms
{
    internal class frmDebug
    {
        public frmDebug(CodeItems items, object functor)
        {
        }
    }
}
