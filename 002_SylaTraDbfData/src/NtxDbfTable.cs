using System;
using System.Collections.Generic;
using System.IO;

namespace SylaTra.DbfData
{
    /// <summary>
    /// DBF table with DBT memo and NTX index files, one order a file.
    /// </summary>
    internal class NtxDbfTable : DbfDbtTable
    {
        public NtxDbfTable()
        {
        }

        public NtxDbfTable(DbfSession session)
            : base(session)
        {
        }

        /// <summary>
        /// Key length and decimals for the next index build; 0 takes them from the key value.
        /// </summary>
        public int DefaultKeyLen;
        public int DefaultKeyDec;

        List<NTXINDEX> lpIndexes = new List<NTXINDEX>();

        public List<TagInfo> TagList
        {
            get
            {
                List<TagInfo> list = new List<TagInfo>();
                foreach (NTXINDEX pIndex in lpIndexes)
                {
                    TAGINFO pTag = pIndex.lpTags[0];
                    list.Add(new TagInfo(pTag.TagName, pTag.KeyExpr, pTag.ForExpr, pTag.AscendKey));
                }
                return list;
            }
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

        public bool OrderCreate(string tagName, string keyExpr, string forExpr, string indexFile, bool ascend)
        {
            throw new DbfNotImplementedException();
        }

        public bool OrderDestroy(string tagName)
        {
            throw new DbfNotImplementedException();
        }

        public bool OrderListAdd(string indexFile)
        {
            throw new DbfNotImplementedException();
        }

        public bool OrderListClear()
        {
            lpIndexes.Clear();
            return true;
        }

        public bool Reindex()
        {
            throw new DbfNotImplementedException();
        }

        public int OrdKeyNo()
        {
            throw new DbfNotImplementedException();
        }

        public bool OrdKeyGoto(uint ulKeyNo)
        {
            throw new DbfNotImplementedException();
        }

        public int OrdKeyCount()
        {
            throw new DbfNotImplementedException();
        }
    }
}
