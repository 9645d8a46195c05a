/*
 * Groups what a transfer between two DbfWorkArea instances needs: both areas, a scope, flags, and
 * source/destination pairs.
 */
using SylaTra.DbfData;

namespace SylaTra.DbfData
{
    class DBTRANSITEM
    {
        public uint uiSource;
        public uint uiDest;
    }

    class DBTRANSINFO
    {
        public DbfWorkArea lpaSource;
        public DbfWorkArea lpaDest;
        public DBSCOPEINFO dbsci;
        public uint uiFlags;
        public uint uiItemCount;
        public DBTRANSITEM[] lpTransItems;
    }
}
