/*
 * One table entry: an offset, a size and a changed flag.
 */
namespace SylaTra.DbfData
{
    class MEMOGCITEM
    {
        public uint ulOffset;
        public uint ulSize;
        public bool fChanged;
    }
}
