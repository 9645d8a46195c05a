/*
 * Plain data holder with four settable properties (two expression strings, an ascending-order flag
 * and a name) and no behavior of its own.
 */
#region Using directives



#endregion


namespace SylaTra
{
    public class IndexItem
    {
        public string Expression { get; set; }
        public string ForExpression { get; set; }
        public bool Ascend { get; set; }
        public string Name { get; set; }
    }
}
