/*
 * Builds the eight-byte block header, with type written by rddFuncs.PutBEUInt32 at offset 0 and
 * size at offset 4.
 */
namespace SylaTra.DbfData
{
    class FPTBLOCK
    {
        public const int FptBlockSize = 8;

        public uint type;
        public uint size;

        public byte[] GetByteBuffer()
        {
            byte[] buff = new byte[FptBlockSize];

            rddFuncs.PutBEUInt32(buff, 0, type);
            rddFuncs.PutBEUInt32(buff, 4, size);

            return buff;
        }
    }
}
