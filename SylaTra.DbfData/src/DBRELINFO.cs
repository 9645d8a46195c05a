namespace SylaTra.DbfData
{
    /// <summary>
    /// One parent/child relation; relations of a parent form a list through lpdbriNext.
    /// </summary>
    internal class DBRELINFO
    {
        public DBEVALINFO itmCobExpr;
        public string abKey;
        public bool isScoped;
        public bool isOptimized;
        public DbfWorkArea lpaParent;
        public DbfWorkArea lpaChild;
        public DBRELINFO lpdbriNext;
    }
}
