namespace SylaTra.DbfData
{
    /// <summary>
    /// One 32-byte field descriptor as stored in the table header.
    /// </summary>
    internal class DBFFIELD
    {
        public string Name;
        public char Type;
        public byte[] Reserved1 = new byte[4];
        public uint Len;
        public uint Dec;
        public DbfFieldFlags FieldFlags;
        public int Counter;
        public int Step;
        public byte[] Reserved2 = new byte[7];
        public int HasTag;
    }
}
