using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SylaTra.DbfData
{
    /// <summary>
    /// DBF table with DBT memo and NTX index files, one order a file. The keys of every order are
    /// held in memory by DbfOrders; an .ntx file is read whole when it opens and written whole
    /// again when its keys changed (on Flush and Close, and after create, reindex, pack and zap).
    /// On a shared open a file another handle has written is read again before its keys are
    /// used, and a key change is written at once under the file's lock.
    /// The default index, table.ntx, opens with the table.
    /// </summary>
    internal class NtxDbfTable : DbfDbtTable
    {
        public NtxDbfTable()
        {
            orders = new NtxOrders(this, SkipFilter);
        }

        public NtxDbfTable(DbfSession session)
            : base(session)
        {
            orders = new NtxOrders(this, SkipFilter);
        }

        /// <summary>
        /// Key length and decimals for the next index build; 0 takes them from the key value.
        /// </summary>
        public int DefaultKeyLen;
        public int DefaultKeyDec;

        NtxOrders orders;

        #region Keys
        class NtxOrders : DbfOrders
        {
            public NtxOrders(DbfTable area, Func<int, bool> skipFilter)
                : base(area, skipFilter)
            {
            }

            /// <summary>
            /// A numeric key takes its width from keyLen, else from the field the expression
            /// names, else 10 digits (13 with 2 decimals for a fraction).
            /// </summary>
            protected override void KeyInfo(DbfOrder order, object value, int keyLen, int keyDec)
            {
                order.KeyDec = 0;
                switch (order.KeyType)
                {
                    case 'C':
                        order.KeyLen = keyLen > 0 ? keyLen : pArea.Encoder.GetByteCount((string)value);
                        order.KeyLen = Math.Max(1, Math.Min(order.KeyLen, NtxConst.NTX_MAX_KEY));
                        break;
                    case 'N':
                        DbfFieldInfo field = pArea.Fields.Find(f => f.Name == order.KeyExpr.Trim().ToUpper());
                        if (keyLen > 0)
                        {
                            order.KeyLen = keyLen;
                            order.KeyDec = keyDec;
                        }
                        else if (field != null && field.InternalType == 'N')
                        {
                            order.KeyLen = (int)field.Len;
                            order.KeyDec = (int)field.Dec;
                        }
                        else
                        {
                            double d = Convert.ToDouble(value);
                            order.KeyDec = d == Math.Floor(d) ? 0 : 2;
                            order.KeyLen = order.KeyDec == 0 ? 10 : 13;
                        }
                        break;
                    case 'D':
                        order.KeyLen = 8;
                        break;
                    default:
                        order.KeyLen = 1;
                        break;
                }
            }

            /// <summary>
            /// Every NTX key is text: character keys padded with blanks, numbers as STR() with
            /// leading zeros (a negative number with its digits turned below '0'), dates as
            /// YYYYMMDD, logical 'T' or 'F'. A string seeks as it is in any order.
            /// </summary>
            protected override byte[] KeyBytes(DbfOrder order, object value, bool fSeek)
            {
                string text;
                if (value is string || order.KeyType == 'C')
                {
                    text = Convert.ToString(value);
                }
                else if (order.KeyType == 'N')
                {
                    text = NumKey(Convert.ToDouble(value), order.KeyLen, order.KeyDec);
                }
                else if (order.KeyType == 'D')
                {
                    DateTime d = (DateTime)value;
                    text = d == DateTime.MinValue ? "" : d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                }
                else
                {
                    text = (value is bool && (bool)value) ? "T" : "F";
                }
                byte[] bytes = pArea.Encoder.GetBytes(text);
                int len = (fSeek && bytes.Length < order.KeyLen) ? bytes.Length : order.KeyLen;
                byte[] key = new byte[len];
                for (int i = 0; i < len; i++)
                {
                    key[i] = i < bytes.Length ? bytes[i] : (byte)' ';
                }
                return key;
            }

            static string NumKey(double d, int len, int dec)
            {
                string text = Math.Abs(d).ToString("F" + dec, CultureInfo.InvariantCulture);
                bool fNegative = d < 0 && text.Trim('0', '.').Length > 0;
                if (text.Length > (fNegative ? len - 1 : len))
                {
                    return new string('*', len);
                }
                char[] key = text.PadLeft(len, '0').ToCharArray();
                if (fNegative)
                {
                    for (int i = 0; i < key.Length; i++)
                    {
                        if (key[i] >= '0' && key[i] <= '9')
                        {
                            key[i] = (char)('0' - (key[i] - '0') - 4);
                        }
                    }
                }
                return new string(key);
            }

            protected override void Changed(DbfOrder order)
            {
                ((NTXINDEX)order.Bag).Changed = true;
            }

            protected override bool Reread()
            {
                NtxDbfTable pTable = (NtxDbfTable)pArea;
                if (Current != null && pTable.Stale(Current))
                {
                    pTable.UnlockIdx(pTable.LockBag(Current));
                }
                return true;
            }
        }
        #endregion

        #region Index files
        string DefaultName()
        {
            string name = Path.ChangeExtension(DataFileName, NtxConst.NTX_INDEXEXT);
            string upper = Path.ChangeExtension(DataFileName, NtxConst.NTX_INDEXEXT.ToUpper());
            return (!File.Exists(name) && File.Exists(upper)) ? upper : name;
        }

        /// <summary>
        /// Full name of an index file: the table's folder and the .ntx extension when missing; ""
        /// is the default index.
        /// </summary>
        string BagFileName(string indexFile)
        {
            if (string.IsNullOrEmpty(indexFile))
            {
                return DefaultName();
            }
            if (string.IsNullOrEmpty(Path.GetExtension(indexFile)))
            {
                indexFile += NtxConst.NTX_INDEXEXT;
            }
            if (!Path.IsPathRooted(indexFile))
            {
                indexFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(DataFileName)), indexFile);
            }
            return indexFile;
        }

        DbfOrder FindBag(string fileName)
        {
            string full = Path.GetFullPath(fileName);
            return orders.Orders.Find(order => string.Compare(Path.GetFullPath(((NTXINDEX)order.Bag).RealName), full, StringComparison.OrdinalIgnoreCase) == 0);
        }

        NTXINDEX NewIndex(string fileName)
        {
            NTXINDEX pIndex = new NTXINDEX();
            pIndex.RealName = fileName;
            pIndex.IndexName = Path.GetFileNameWithoutExtension(fileName);
            pIndex.Owner = this;
            pIndex.fShared = fShared;
            pIndex.fReadonly = fReadonly;
            pIndex.iTags = 1;
            pIndex.lpTags = new List<TAGINFO>();
            return pIndex;
        }

        /// <summary>
        /// Copies an order's description into the tag of its file.
        /// </summary>
        static TAGINFO SetTag(DbfOrder order)
        {
            NTXINDEX pIndex = (NTXINDEX)order.Bag;
            TAGINFO pTag = pIndex.lpTags.Count > 0 ? pIndex.lpTags[0] : new TAGINFO();
            pTag.Owner = pIndex;
            pTag.TagName = order.TagName;
            pTag.KeyExpr = order.KeyExpr;
            pTag.ForExpr = order.ForExpr;
            pTag.AscendKey = order.Ascend;
            pTag.fUsrDescend = !order.Ascend;
            pTag.KeyType = order.KeyType;
            pTag.KeyLength = (ushort)order.KeyLen;
            pTag.KeyDec = (ushort)order.KeyDec;
            pTag.MaxKeys = (ushort)((NtxConst.NTXBLOCKSIZE - 2) / (order.KeyLen + 10) - 1);
            if ((pTag.MaxKeys & 1) != 0 && pTag.MaxKeys > 2)
            {
                pTag.MaxKeys--;
            }
            pTag.keyCount = (uint)order.Keys.Count;
            if (pIndex.lpTags.Count == 0)
            {
                pIndex.lpTags.Add(pTag);
            }
            return pTag;
        }

        /// <summary>
        /// On a shared open, another handle has written the file since this one read or wrote it:
        /// the version in its header changed.
        /// </summary>
        bool Stale(DbfOrder order)
        {
            NTXINDEX pIndex = (NTXINDEX)order.Bag;
            return fShared && File.Exists(pIndex.RealName) && rddFuncs.GetLEUInt16(ReadIdx(pIndex.RealName, 4), 2) != (ushort)pIndex.Version;
        }

        /// <summary>
        /// On a shared open takes the file's lock and, when it is stale, reads the keys again;
        /// returns the lock for UnlockIdx.
        /// </summary>
        Win32File LockBag(DbfOrder order)
        {
            NTXINDEX pIndex = (NTXINDEX)order.Bag;
            Win32File pLock = LockIdx(pIndex.RealName);
            if (Stale(order))
            {
                DbfOrder fresh = ReadBag(pIndex.RealName);
                order.Keys = fresh.Keys;
                pIndex.Version = ((NTXINDEX)fresh.Bag).Version;
            }
            return pLock;
        }

        void WriteBags(bool fAll)
        {
            foreach (DbfOrder order in orders.Orders)
            {
                if (fAll || ((NTXINDEX)order.Bag).Changed)
                {
                    WriteBag(order);
                }
            }
        }
        #endregion

        #region NTX file
        /* Page 0 is the header (NTXHEADER), the others B-tree pages of 1024 bytes: the key count,
         * MaxKeys + 1 offsets of the items in the page, then the items: the offset of the left
         * page (0 in a leaf), the record number and the key. The item after the last key holds
         * only the right page. Page numbers are file offsets.
         */

        /// <summary>
        /// Reads the keys of the tree under a page, in file order.
        /// </summary>
        static void ReadKeys(byte[] file, uint ulPage, TAGINFO pTag, List<DbfOrderKey> keys, int iDepth)
        {
            if (iDepth > NtxConst.NTX_STACKSIZE || ulPage < NtxConst.NTXBLOCKSIZE || ulPage + NtxConst.NTXBLOCKSIZE > file.Length)
            {
                throw new DbfException("Index file is corrupted.", pTag.Owner.RealName);
            }
            PAGEINFO page = new PAGEINFO();
            page.Page = ulPage;
            Array.Copy(file, ulPage, page.buffer, 0, NtxConst.NTXBLOCKSIZE);
            page.uiKeys = rddFuncs.GetLEUInt16(page.buffer, 0);
            if (page.uiKeys > pTag.MaxKeys)
            {
                throw new DbfException("Index file is corrupted.", pTag.Owner.RealName);
            }
            for (int i = 0; i <= page.uiKeys; i++)
            {
                KEYINFO pKey = GetKey(page, i, pTag.KeyLength);
                if (pKey.Tag != 0)
                {
                    ReadKeys(file, pKey.Tag, pTag, keys, iDepth + 1);
                }
                if (i < page.uiKeys)
                {
                    keys.Add(new DbfOrderKey(pKey.key, pKey.Xtra));
                }
            }
        }

        static KEYINFO GetKey(PAGEINFO page, int iKey, int keyLen)
        {
            int offset = rddFuncs.GetLEUInt16(page.buffer, 2 + iKey * 2);
            if (offset + 8 + keyLen > NtxConst.NTXBLOCKSIZE)
            {
                throw new DbfException("Index file is corrupted.");
            }
            KEYINFO pKey = new KEYINFO();
            pKey.Tag = rddFuncs.GetLEUint32(page.buffer, offset);
            pKey.Xtra = rddFuncs.GetLEUint32(page.buffer, offset + 4);
            pKey.key = rddFuncs.ByteArrayCopy(page.buffer, offset + 8, keyLen);
            return pKey;
        }

        DbfOrder ReadBag(string fileName)
        {
            byte[] file = ReadIdx(fileName, 0);
            if (file.Length < NtxConst.NTXBLOCKSIZE)
            {
                throw new DbfException("Index file is corrupted.", fileName);
            }
            NTXHEADER header = new NTXHEADER(file);
            NTXINDEX pIndex = NewIndex(fileName);
            pIndex.Version = header.version;
            pIndex.NextAvail = header.next_page;
            pIndex.HeaderBuff = rddFuncs.ByteArrayCopy(file, 0, NtxConst.NTXBLOCKSIZE);
            pIndex.fValidHeader = true;
            string tagName = string.IsNullOrEmpty(header.tag_name) ? pIndex.IndexName.ToUpper() : header.tag_name;
            string forExpr = string.IsNullOrEmpty(header.for_expr.Trim()) ? null : header.for_expr.Trim();
            DbfOrder order = orders.NewOrder(tagName, header.key_expr.Trim(), forExpr, header.descend == 0, header.key_size, header.key_dec);
            order.KeyLen = header.key_size;
            order.KeyDec = header.key_dec;
            order.Bag = pIndex;
            TAGINFO pTag = SetTag(order);
            pTag.MaxKeys = header.max_item;
            pTag.RootBlock = header.root;
            ReadKeys(file, header.root, pTag, order.Keys, 0);
            order.Keys.Sort(DbfOrders.CompareKeys);
            pTag.keyCount = (uint)order.Keys.Count;
            return order;
        }

        /// <summary>
        /// Adds the pages of a tree of the given height over keys[lo, hi) and returns the offset
        /// of its top page; the pages under a page come before it in the file.
        /// </summary>
        static uint WriteTree(List<PAGEINFO> pages, List<DbfOrderKey> keys, int lo, int hi, int iHeight, TAGINFO pTag)
        {
            PAGEINFO page = new PAGEINFO();
            int itemSize = pTag.KeyLength + 8;
            int n = hi - lo;
            List<uint> children = new List<uint>();
            List<DbfOrderKey> items = new List<DbfOrderKey>();
            if (iHeight == 1)
            {
                items = keys.GetRange(lo, n);
            }
            else
            {
                // The fewest children that hold the keys, the keys spread evenly among them
                long lSub = Capacity(pTag.MaxKeys, iHeight - 1);
                int iChildren = (int)((n + 1 + lSub) / (lSub + 1));
                int iBase = (n - iChildren + 1) / iChildren, iExtra = (n - iChildren + 1) % iChildren;
                int iPos = lo;
                for (int i = 0; i < iChildren; i++)
                {
                    int iSize = iBase + (i < iExtra ? 1 : 0);
                    children.Add(WriteTree(pages, keys, iPos, iPos + iSize, iHeight - 1, pTag));
                    iPos += iSize;
                    if (i < iChildren - 1)
                    {
                        items.Add(keys[iPos++]);
                    }
                }
            }
            page.uiKeys = (ushort)items.Count;
            rddFuncs.PutLEUint16(page.buffer, 0, page.uiKeys);
            int first = 2 + (pTag.MaxKeys + 1) * 2;
            for (int i = 0; i <= pTag.MaxKeys; i++)
            {
                int offset = first + i * itemSize;
                rddFuncs.PutLEUint16(page.buffer, 2 + i * 2, (ushort)offset);
                if (i < children.Count)
                {
                    rddFuncs.PutLEUInt32(page.buffer, offset, (int)children[i]);
                }
                if (i < items.Count)
                {
                    rddFuncs.PutLEUInt32(page.buffer, offset + 4, (int)items[i].RecNo);
                    Array.Copy(items[i].Key, 0, page.buffer, offset + 8, Math.Min(items[i].Key.Length, pTag.KeyLength));
                }
            }
            page.iUsed = first + (items.Count + 1) * itemSize;
            pages.Add(page);
            page.Page = (uint)(pages.Count * NtxConst.NTXBLOCKSIZE);
            return page.Page;
        }

        /// <summary>
        /// Keys a full tree of the given height holds: (MaxKeys + 1) ^ height - 1.
        /// </summary>
        static long Capacity(int maxKeys, int iHeight)
        {
            long l = 1;
            for (int i = 0; i < iHeight && l < int.MaxValue; i++)
            {
                l *= maxKeys + 1;
            }
            return l - 1;
        }

        /// <summary>
        /// Writes the whole file: the header, then the tree built from the keys (in the order's
        /// direction).
        /// </summary>
        void WriteBag(DbfOrder order)
        {
            NTXINDEX pIndex = (NTXINDEX)order.Bag;
            TAGINFO pTag = SetTag(order);
            List<DbfOrderKey> keys = order.Keys;
            if (!order.Ascend)
            {
                keys = new List<DbfOrderKey>(keys);
                keys.Reverse();
            }
            int iHeight = 1;
            while (Capacity(pTag.MaxKeys, iHeight) < keys.Count)
            {
                iHeight++;
            }
            pIndex.pages.Clear();
            pTag.RootBlock = WriteTree(pIndex.pages, keys, 0, keys.Count, iHeight, pTag);
            pIndex.ulPagesDepth = (uint)iHeight;
            pIndex.ulPages = (uint)pIndex.pages.Count;

            NTXHEADER header = new NTXHEADER();
            // The plain signature 6 even with a FOR condition: readers that know only Clipper's
            // value refuse any other, and the FOR text is read whatever the flags say.
            header.type = NtxConst.NTX_FLAG_DEFALUT;
            header.version = (ushort)++pIndex.Version;
            header.root = pTag.RootBlock;
            header.next_page = 0;
            header.item_size = (ushort)(pTag.KeyLength + 8);
            header.key_size = pTag.KeyLength;
            header.key_dec = pTag.KeyDec;
            header.max_item = pTag.MaxKeys;
            header.half_page = (ushort)(pTag.MaxKeys / 2);
            header.key_expr = pTag.KeyExpr;
            header.for_expr = pTag.ForExpr;
            header.descend = (byte)(pTag.AscendKey ? 0 : 1);
            header.tag_name = pTag.TagName;
            pIndex.HeaderBuff = header.GetBuffer();
            using (FileStream fs = new FileStream(pIndex.RealName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                fs.Write(pIndex.HeaderBuff, 0, NtxConst.NTXBLOCKSIZE);
                foreach (PAGEINFO page in pIndex.pages)
                {
                    fs.Write(page.buffer, 0, NtxConst.NTXBLOCKSIZE);
                }
            }
            pIndex.pages.Clear();
            pIndex.fValidHeader = true;
            pIndex.Changed = false;
        }
        #endregion

        #region Orders
        public List<TagInfo> TagList
        {
            get { return orders.TagList; }
        }

        public bool OrderCreate(string tagName, string keyExpr, string forExpr)
        {
            return OrderCreate(tagName, keyExpr, forExpr, null, true);
        }

        public bool OrderCreate(string tagName, string keyExpr, string forExpr, bool ascend)
        {
            return OrderCreate(tagName, keyExpr, forExpr, null, ascend);
        }

        public bool OrderCreate(string tagName, string keyExpr, string forExpr, string indexFile)
        {
            return OrderCreate(tagName, keyExpr, forExpr, indexFile, true);
        }

        /// <summary>
        /// Builds an index file (named after the order when none is given), replacing the order
        /// of that file when it is open, makes it the active order and goes to the top. A read-only
        /// open builds only a temporary index, in a file of its own.
        /// </summary>
        public bool OrderCreate(string tagName, string keyExpr, string forExpr, string indexFile, bool ascend, bool fTemporary = false)
        {
            if (fReadonly && !fTemporary)
            {
                throw new DbfException(DbfErrorMessage.FileOpenReadonly, DataFileName);
            }
            if (!GoCold())
            {
                return false;
            }
            string fileName = BagFileName(string.IsNullOrEmpty(indexFile) ? tagName : indexFile);
            if (string.IsNullOrEmpty(tagName))
            {
                tagName = Path.GetFileNameWithoutExtension(fileName);
            }
            tagName = tagName.Trim().ToUpper();
            if (tagName.Length > NtxConst.NTX_MAX_TAGNAME)
            {
                tagName = tagName.Substring(0, NtxConst.NTX_MAX_TAGNAME);
            }
            DbfOrder order = orders.NewOrder(tagName, keyExpr, forExpr, ascend, DefaultKeyLen, DefaultKeyDec);
            order.Bag = NewIndex(fileName);
            orders.Build(order);
            DbfOrder old = FindBag(fileName);
            if (old != null)
            {
                orders.Orders[orders.Orders.IndexOf(old)] = order;
                orders.Remove(old);
            }
            else
            {
                orders.Orders.Add(order);
            }
            WriteBag(order);
            orders.SetOrderTo(order);
            return GoTop();
        }

        /// <summary>
        /// The file of each open order, by tag name.
        /// </summary>
        internal Dictionary<string, string> BagNames()
        {
            Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (DbfOrder order in orders.Orders)
            {
                names[order.TagName] = ((NTXINDEX)order.Bag).RealName;
            }
            return names;
        }

        /// <summary>
        /// Closes an order and deletes its file.
        /// </summary>
        public bool OrderDestroy(string tagName)
        {
            DbfOrder order = orders.Find(tagName);
            if (order == null)
            {
                return false;
            }
            if (fReadonly)
            {
                throw new DbfException(DbfErrorMessage.FileOpenReadonly, DataFileName);
            }
            GoCold();
            orders.Remove(order);
            File.Delete(((NTXINDEX)order.Bag).RealName);
            return true;
        }

        /// <summary>
        /// Opens an index file; "" opens the default index when it exists. With no active order
        /// the order of a named file becomes active.
        /// </summary>
        public bool OrderListAdd(string indexFile)
        {
            string fileName = BagFileName(indexFile);
            if (FindBag(fileName) != null)
            {
                return true;
            }
            if (!File.Exists(fileName))
            {
                if (string.IsNullOrEmpty(indexFile))
                {
                    return true;
                }
                throw new DbfException(string.Format("Index file {0} not found.", fileName));
            }
            DbfOrder order = ReadBag(fileName);
            orders.Orders.Add(order);
            if (orders.Current == null && !string.IsNullOrEmpty(indexFile))
            {
                orders.SetOrderTo(order);
            }
            return true;
        }

        /// <summary>
        /// Closes every index file.
        /// </summary>
        public bool OrderListClear()
        {
            GoCold();
            WriteBags(false);
            orders.Orders.Clear();
            orders.SetOrderTo((DbfOrder)null);
            return true;
        }

        public bool Reindex()
        {
            if (fReadonly)
            {
                throw new DbfException(DbfErrorMessage.FileOpenReadonly, DataFileName);
            }
            foreach (DbfOrder order in orders.Orders)
            {
                orders.Build(order);
            }
            WriteBags(true);
            return GoTop();
        }

        public int OrdKeyNo()
        {
            return orders.KeyNo();
        }

        public bool OrdKeyGoto(uint ulKeyNo)
        {
            return orders.KeyGoto(ulKeyNo);
        }

        public int OrdKeyCount()
        {
            return orders.KeyCount();
        }

        public override bool OrderInfo(uint index, ref DBORDERINFO pInfo)
        {
            return orders.OrderInfo(index, ref pInfo);
        }
        #endregion

        #region DbfWorkArea overrides
        public override bool Open(DBOPENINFO pOpenInfo)
        {
            bool rc = base.Open(pOpenInfo);
            if (rc && Session.AutoOpenIndex && File.Exists(DefaultName()))
            {
                orders.Orders.Add(ReadBag(DefaultName()));
            }
            return rc;
        }

        public override bool Close()
        {
            if (dbfHandler != null)
            {
                GoCold();
                WriteBags(false);
            }
            orders.Orders.Clear();
            orders.Current = null;
            return base.Close();
        }

        public override bool Flush()
        {
            bool rc = base.Flush();
            WriteBags(false);
            return rc;
        }

        internal override bool GoCold()
        {
            bool fChanged = fRecordChanged;
            uint ulRec = ulRecNo;
            if (!base.GoCold())
            {
                return false;
            }
            if (fChanged)
            {
                List<Win32File> locks = orders.Orders.ConvertAll(LockBag);
                orders.Update(ulRec);
                if (fShared)
                {
                    WriteBags(false);
                }
                locks.ForEach(UnlockIdx);
            }
            return true;
        }

        public override bool GoTop()
        {
            return orders.Current == null ? base.GoTop() : orders.GoTop();
        }

        public override bool GoBottom()
        {
            return orders.Current == null ? base.GoBottom() : orders.GoBottom();
        }

        internal override bool SkipRaw(int lToSkip)
        {
            return (orders.Current == null || lToSkip == 0) ? base.SkipRaw(lToSkip) : orders.SkipRaw(lToSkip);
        }

        public override bool Seek(object eExpression)
        {
            return orders.Seek(eExpression, false, false);
        }

        public override bool Seek(bool p1, object p2, bool p3)
        {
            return orders.Seek(p2, p1, p3);
        }

        public override void SetOrderTo(string tagName)
        {
            orders.SetOrderTo(tagName);
        }

        public override void SetOrderTo(string tagName, string cdxFileName)
        {
            OrderListAdd(cdxFileName);
            SetOrderTo(tagName);
        }

        public override void SetOrderTo(int tagNumber)
        {
            orders.SetOrderTo(tagNumber);
        }

        public override void SetOrderTo(int tagNumber, string cdxFileName)
        {
            OrderListAdd(cdxFileName);
            SetOrderTo(tagNumber);
        }

        public override bool Pack()
        {
            if (!base.Pack())
            {
                return false;
            }
            return Reindex();
        }

        public override bool Zap()
        {
            if (!base.Zap())
            {
                return false;
            }
            orders.ClearKeys();
            WriteBags(false);
            return true;
        }
        #endregion
    }
}
