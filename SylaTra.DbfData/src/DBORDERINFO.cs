namespace SylaTra.DbfData
{
    /// <summary>
    /// Carries the arguments and result of an order-info request in one object.
    /// </summary>
    internal class DBORDERINFO
    {
        /// <summary>
        /// holding the name of the file for a non-production index file.
        /// </summary>
        public string atomBagName;

        // <param name="itmOrder">Specif ying an order name when used with DBOI_NAME or its position in the index file order list (ORDPOS).</param>
        public object itmOrder;

        // <param name="itmCobExpr">returning the expression name (when used with DBOI_EXPRESSION).</param>
        // and <param name="itmNewVal">Returning info (DBOI_CONDITION) primarily used to query or reassign the FOR expression.</param>
        public object itmCobExpr;

        // <param name="itmResult">used for the result of an ordInfo() call.</param>
        public object itmResult;

        public object itmNewVal;

        // <param name="fAllTags">useful to destroy all tags, or to query for Productionness.</param>
        public bool fAllTags;
    }
}
