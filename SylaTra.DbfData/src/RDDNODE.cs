namespace SylaTra.DbfData
{
    /// <summary>
    /// A registered driver: its id and the driver-wide data shared by every table on it.
    /// </summary>
    internal class RDDNODE
    {
        public int rddID;
        public DbfData lpvCargo = new DbfData();
    }
}
