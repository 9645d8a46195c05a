/*
 * Pairs a page number with a key index; ToString prints them as page=… ikey=….
 */
namespace SylaTra.DbfData
{
    #region TREESTACK
    internal class TREESTACK
    {
        public uint page;
        public ushort ikey;
        public override string ToString()
        {
            return string.Format("page={0} ikey={1}", page, ikey);
        }
    }
    #endregion
}
