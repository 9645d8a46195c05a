using System.Collections.Generic;

namespace SylaTra.DbfData
{
    /// <summary>
    /// Session settings (the SET values a table reads) and the registered driver nodes. Each
    /// setting keeps its xBase default until setSetItem changes it.
    /// </summary>
    internal class DbfSession
    {
        private int iMBlockSize = 0;
        private string szMFileExt = null;
        private bool fStrictRead = false;
        private bool fOptimize = true;
        private bool fAutOrder = false;
        private bool fAutoShare = false;
        private bool fForceOpt = false;
        private int iDBFLockScheme = DbfConst.DB_DBFLOCK_DEFAULT;
        private bool fHardCommit = true;
        private bool fDefExtension = true;
        private Dictionary<int, RDDNODE> rddNodes = new Dictionary<int, RDDNODE>();

        /// <summary>
        /// SET DELETED: true hides deleted records.
        /// </summary>
        public bool DeletedInaccessible = false;
        public bool AutoOpenIndex = true;
        public SetDateFormat setGetDateFormat = SetDateFormat.AMERICAN;

        /// <summary>
        /// Stores pItem under a HB_SET_ code; a value of the wrong type leaves the setting as it is.
        /// </summary>
        public void setSetItem(uint uiSet, ref object pItem)
        {
            switch (uiSet)
            {
                case DbfConst.SET_MBLOCKSIZE:
                    if (pItem is int) iMBlockSize = (int)pItem;
                    break;
                case DbfConst.SET_MFILEEXT:
                    if (pItem is string) szMFileExt = (string)pItem;
                    break;
                case DbfConst.SET_STRICTREAD:
                    if (pItem is bool) fStrictRead = (bool)pItem;
                    break;
                case DbfConst.SET_OPTIMIZE:
                    if (pItem is bool) fOptimize = (bool)pItem;
                    break;
                case DbfConst.SET_AUTORDER:
                    if (pItem is bool) fAutOrder = (bool)pItem;
                    break;
                case DbfConst.SET_AUTOSHARE:
                    if (pItem is bool) fAutoShare = (bool)pItem;
                    break;
                case DbfConst.SET_FORCEOPT:
                    if (pItem is bool) fForceOpt = (bool)pItem;
                    break;
                case DbfConst.SET_DBFLOCKSCHEME:
                    if (pItem is int) iDBFLockScheme = (int)pItem;
                    break;
            }
        }

        public int setGetMBlockSize() { return iMBlockSize; }
        public string setGetMFileExt() { return szMFileExt; }
        public bool setGetStrictRead() { return fStrictRead; }
        public bool setGetOptimize() { return fOptimize; }
        public bool setGetAutOrder() { return fAutOrder; }
        public bool setGetAutoShare() { return fAutoShare; }
        public bool setGetForceOpt() { return fForceOpt; }
        public int setGetDBFLockScheme() { return iDBFLockScheme; }
        public bool setGetHardCommit() { return fHardCommit; }
        public bool setGetDefExtension() { return fDefExtension; }

        /// <summary>
        /// The node of a driver id, made on first request, so every table of the session that uses
        /// the driver shares its DbfData.
        /// </summary>
        public RDDNODE rddGetNode(int rddID)
        {
            RDDNODE pNode;
            if (!rddNodes.TryGetValue(rddID, out pNode))
            {
                pNode = new RDDNODE();
                pNode.rddID = rddID;
                rddNodes.Add(rddID, pNode);
            }
            return pNode;
        }

        /// <summary>
        /// Returns the alias allocated for the area, or null when it is taken: the session keeps no
        /// alias table, so every alias is free.
        /// </summary>
        public string rddAllocWorkAreaAlias(string szAlias, uint uiArea)
        {
            return szAlias;
        }

        /// <summary>
        /// Relations are held by their parent area, which ends them on its own Close or
        /// ClearRelation; the session keeps no list of areas to search.
        /// </summary>
        public void rddCloseAllParentRelations(DbfWorkArea pArea)
        {
        }

        public void DeCrypt(byte[] pSrc, int srcOffset, byte[] pDst, int dstOffset, byte[] pKeyVal, uint ulLen)
        {
            sxcrypt.sxDeCrypt(pSrc, srcOffset, pDst, dstOffset, pKeyVal, ulLen);
        }
    }
}
