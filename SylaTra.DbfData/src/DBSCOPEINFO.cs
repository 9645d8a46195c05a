namespace SylaTra.DbfData
{
    /// <summary>
    /// Scope of a locate, eval or transfer: FOR and WHILE conditions, NEXT count, one record id
    /// and the REST flag.
    /// </summary>
    internal class DBSCOPEINFO
    {
        public DBEVALINFO itmCobFor;
        public DBEVALINFO itmCobWhile;
        public string lpstrFor;
        public string lpstrWhile;
        public int lNext;
        public uint itmRecID;
        public bool fRest;
        public bool fIgnoreFilter;
        public bool fIncludeDeleted;
        public bool fLast;
        public bool fIgnoreDuplicates;
        public bool fBackward;
        public bool fOptimized;
    }
}
