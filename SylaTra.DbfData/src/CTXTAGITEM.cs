namespace SylaTra.DbfData
{
    #region CTXTAGITEM
    internal class CTXTAGITEM
    {
        // <param name="tag_name">12 chars - ASCII name - zero-terminated</param>
        //2 bytes empty
        // <param name="tag_header">4 bytes - 32-bit pointer to tag's header page</param>
        public const int SizeOf = 16;                         // размер элемента индекса

        public string tag_name;
        public uint tag_header;

        public CTXTAGITEM()
        {
        }
        public CTXTAGITEM(byte[] buffer)
        {
            SetBuffer(buffer, 0);
        }
        public void SetBuffer(byte[] buffer, int offset)
        {
            tag_name = rddFuncs.ToString(buffer, offset, 12);
            // Reads the little-endian pointer at offset+12, straight after the 12 name bytes.
            tag_header = rddFuncs.GetLEUint32(buffer, offset + 12); // 32-bit pointer in LIFO order
        }
    }
    #endregion
}
