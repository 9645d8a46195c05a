/*
 * Groups a filter's MACRO2EXT expression, its text, two flags and an object.
 */
namespace SylaTra.DbfData {
    internal class DBFILTERINFO {
        public MACRO2EXT itmCobExpr;
        public string abFilterText;
        public bool fFilter;
        public bool fOptimized;
        public object  lpvCargo;
    }
}
