namespace SylaTra.DbfData
{
    /// <summary>
    /// Conditions for the next order created: FOR and WHILE texts and blocks, eval block and
    /// record ids.
    /// </summary>
    internal class DBORDERCONDINFO
    {
        public string abFor;
        public string abWhile;
        public DBEVALINFO itmCobFor;
        public DBEVALINFO itmCobWhile;
        public DBEVALINFO itmCobEval;
        public object itmRecID;
        public object itmStartRecID;
    }
}
