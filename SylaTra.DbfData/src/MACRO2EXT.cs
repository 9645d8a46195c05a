using SylaTra.DbfData.Macro;

namespace SylaTra.DbfData
{
    /// <summary>
    /// A compiled expression: the module made from SourceExpr, evaluated by EvalBlock.
    /// </summary>
    internal class MACRO2EXT
    {
        public DbfModule Module;
        public string SourceExpr;
    }
}
