namespace SylaTra.DbfData
{
    /// <summary>
    /// Arguments of an open or create request: file name, alias, work area and sharing modes.
    /// </summary>
    internal class DBOPENINFO
    {
        public uint uiArea;
        public string abName;
        public string atomAlias;
        public bool fShared;
        public bool fReadonly;
        public DbfCodePage CodePageId;
        public uint ulConnection;
        public DbfHeader lpdbHeader;
    }
}
