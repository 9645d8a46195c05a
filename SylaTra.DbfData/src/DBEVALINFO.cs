namespace SylaTra.DbfData
{
    /// <summary>
    /// A compiled block with the scope it runs in.
    /// </summary>
    internal class DBEVALINFO
    {
        public MACRO2EXT itmBlock;
        public DBSCOPEINFO dbsci;
    }
}
