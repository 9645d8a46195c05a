/*
 * Keeps a table of MEMOGCITEM entries together with block links, page numbers, counters and the
 * memo file header they relate to.
 */
using System.Collections.Generic;

namespace SylaTra.DbfData
{
    class MEMOGCTABLE
    {
        public byte bType;
        public byte bChanged;
        public uint ulNextBlock;
        public uint ulPrevBlock;
        public uint ulRevPage;
        public uint ulDirPage;
        public uint ulCounter;
        public uint ulSize;
        public ushort usMaxItem;
        public int usItems;

        /// <summary>
        /// physical FPT header
        /// </summary>
        public FPTHEADER fptHeader;

        /// <summary>
        /// Starts as an empty list, so callers can add entries without first creating it.
        /// </summary>
        public List<MEMOGCITEM> pGCitems = new List<MEMOGCITEM>();

        /// <summary>
        /// Reset MemoGC table
        /// </summary>
        public void Clear()
        {
            throw new DbfNotImplementedException();
        }
    }
}
