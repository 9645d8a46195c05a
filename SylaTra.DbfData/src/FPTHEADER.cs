/*
 * Holds the fields of a memo header declared as 1024 bytes; the two reserved arrays, 492 and 482
 * bytes, cover byte runs that have no named field.
 */
namespace SylaTra.DbfData
{
    class FPTHEADER
    {
        public const int FptHeaderSize = 1024;

        public uint nextBlock;
        public uint blockSize;
        public string signature1;
        public uint nGCitems;
        public string signature2;
        public uint flexRev;
        public uint flexDir;
        public uint counter;
        public uint rootBlock;
        public uint flexSize;
        public byte[] reserved2 = new byte[492];
        public byte[] reserved4 = new byte[482];
    }
}
