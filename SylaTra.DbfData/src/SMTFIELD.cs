/*
 * Holds a field's type, length and block values.
 */
namespace SylaTra.DbfData
{
    class SMTFIELD
    {
        public int type;
        public int length;
        public int block;

        public SMTFIELD()
        {
        }

        /// <summary>
        /// Reads 2 bytes for type at offset, then 4 bytes each at offset+2 and offset+6, using ten
        /// bytes.
        /// </summary>
        public SMTFIELD(byte[] buf, int offset)
        {
            type = rddFuncs.ToInt(buf, offset, 2);
            length = rddFuncs.ToInt(buf, offset + 2, 4);
            block = rddFuncs.ToInt(buf, offset + 6, 4);
        }
    }
}
