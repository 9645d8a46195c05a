/*
 * Stores the contents of memo, picture and general fields in a separate memo file made of 512-byte
 * blocks, while each table record keeps only the starting block number, read and written through
 * GetMemoBlock and PutMemoBlock. GetValue and PutValue handle those field types here and pass all
 * others to the base table. When the table is opened shared, reads hold a shared lock on the memo
 * file and writes an exclusive one. Block 0 is a header whose first four bytes hold the next free
 * block number. Each memo ends at its first 0x1A byte, and 0x1A fills the rest of its last block.
 */
using System.IO;

namespace SylaTra.DbfData
{
    /// <summary>
    /// Memo handling only applies once CreateMemFile or OpenMemFile has set memoHandler; while it
    /// is null, GetValue and PutValue fall back to the base table.
    /// </summary>
    class DbfDbtTable : DbfTable
    {
        public DbfDbtTable()
        {
        }

        public DbfDbtTable(DbfSession session)
            : base(session)
        {
        }

        /// <summary>
        /// A table not opened shared takes no lock and returns true at once. Otherwise Lock is
        /// called again with no delay until it succeeds, so the method only ever returns true and
        /// waits as long as another holder keeps the lock.
        /// </summary>
        protected bool DbtFileLockExclusive()
        {
            bool uiResult;
            if (!fShared)
            {
                uiResult = true;
            }
            else
            {
                do
                {
                    uiResult = memoHandler.Lock(0, 1, 512);
                } while (!uiResult);
            }
            return uiResult;
        }

        /// <summary>
        /// Works like DbtFileLockExclusive but passes the shared mode value to Lock; GetValue uses
        /// it around memo reads.
        /// </summary>
        bool DbtFileLockShared()
        {
            bool uiResult;
            if (!fShared)
            {
                uiResult = true;
            }
            else
            {
                uiResult = false;
                do
                {
                    uiResult = memoHandler.Lock(0, 1, 768);
                } while (!uiResult);
            }
            return uiResult;
        }

        /// <summary>
        /// Releases the lock by calling Lock on the same range with mode value 1; for tables not
        /// opened shared it does nothing and returns true.
        /// </summary>
        bool DbtFileUnLock()
        {
            if (!fShared)
            {
                return true;
            }
            return memoHandler.Lock(0, 1, 1);
        }

        /// <summary>
        /// Scans from the memo's first block in 512-byte chunks for the 0x1A terminator, and a full
        /// chunk without one means the memo continues. For example, a 700-byte memo counts 512
        /// bytes from the first chunk and 188 from the second. Block 0 means no memo and gives
        /// length 0. uiIndex is the zero-based field index and is reused below as the scan
        /// position.
        /// </summary>
        uint DbtGetMemoLen(uint uiIndex)
        {
            uint ulBlockPos;
            uint ulDbtOffset = 0;

            ulBlockPos = GetMemoBlock(uiIndex);
            if (ulBlockPos == 0)
            {
                return 0;
            }
            memoHandler.Seek((int)ulBlockPos * 512, SeekOrigin.Begin);
            ulBlockPos = 0;
            do
            {
                uiIndex = 0;
                byte[] tmp = memoHandler.ReadBytes(512);
                // A chunk shorter than 512 bytes also ends the loop, because the scan stops at
                // tmp.Length and uiIndex then stays below 512.
                for (int end = tmp.Length; (uiIndex < end) && (tmp[uiIndex] != 0x1A); uiIndex++)
                {
                    ;
                }
                ulDbtOffset += uiIndex;
            }
            while (uiIndex == 512);
            return ulDbtOffset;
        }

        /// <summary>
        /// Returns the raw bytes, or an empty array when there is no memo; nothing is decoded, so
        /// GetValue gives a byte array even for memo text.
        /// </summary>
        void DbtGetMemo(uint uiIndex, ref object pItem)
        {
            uint ulLen = DbtGetMemoLen(uiIndex), ulBlock;
            byte[] bString;

            if (ulLen > 0)
            {
                // The length scan moved the file position, so the block is looked up again and
                // reading restarts at its first byte.
                ulBlock = GetMemoBlock(uiIndex);
                memoHandler.Seek((int)ulBlock * 512, SeekOrigin.Begin);
                bString = memoHandler.ReadBytes((int)ulLen);
            }
            else
            {
                bString = new byte[0];
            }
            pItem = bString;
        }

        /// <summary>
        /// Writes ulLen bytes of pItem, then enough 0x1A bytes to end on a block boundary, and
        /// returns the block used in ulStoredBlock. A memo with no block yet, or one of 511 bytes
        /// or more, goes to the header's next free block, and the header is then advanced. Shorter
        /// memos overwrite the first block of the existing memo in place.
        /// </summary>
        protected void DbtWriteMemo(uint ulBlock, ref object pItem, uint ulLen, ref uint ulStoredBlock)
        {
            byte[] bBlockLen = new byte[4];
            bool fNewFile;

            if ((fNewFile = ((ulBlock == 0) || (ulLen >= 512 - 1))) != false)
            {
                memoHandler.Seek(0, SeekOrigin.Begin);
                bBlockLen = memoHandler.ReadBytes(4);
                ulBlock = rddFuncs.GetLEUint32(bBlockLen);
            }
            ulStoredBlock = ulBlock;
            memoHandler.Seek((int)(ulBlock * 512), SeekOrigin.Begin);
            byte[] bBlock = new byte[512];
            rddFuncs.MemSet(bBlock, 0x1A, 512);
            memoHandler.WriteBytes((byte[])pItem, (int)ulLen);
            // A 700-byte memo gets 512 - 188 = 324 padding bytes and so fills two blocks. A length
            // that is a multiple of 512 gets a whole extra block, so a terminator always follows
            // the data.
            memoHandler.WriteBytes(bBlock, (int)(512 - ulLen % 512));
            fMemoFlush = true;
            if (fNewFile)
            {
                // With the header at 10 and a 700-byte memo, the memo lands at block 10 and the
                // header becomes 10 + 1 + 1 = 12.
                ulBlock += ulLen / 512 + 1;
                rddFuncs.PutLEUInt32(bBlockLen, (int)ulBlock);
                memoHandler.Seek(0, SeekOrigin.Begin);
                memoHandler.WriteBytes(bBlockLen, 4);
                fMemoFlush = true;
            }
        }

        /// <summary>
        /// uiIndex is zero-based here. pItem must be a string or a byte array, which PutValue
        /// checks before calling.
        /// </summary>
        protected bool DbtPutMemo(ushort uiIndex, ref object pItem)
        {
            uint ulLen;
            uint ulBlock;
            // Text is written in the table's encoding; bytes, as DbtGetMemo gives them, as they are.
            object bString = pItem as byte[] ?? Encoder.GetBytes((string)pItem);

            ulLen = (uint)((byte[])bString).Length;
            if (ulLen > 0)
            {
                ulBlock = GetMemoBlock(uiIndex);
                // ulBlock is passed as both the current block and the out value, so afterward it
                // holds the block actually written, which may be a new one.
                DbtWriteMemo(ulBlock, ref bString, ulLen, ref ulBlock);
            }
            else
            {
                // An empty value stores block 0, which DbtGetMemoLen reads back as length 0, and
                // the memo file is not written.
                ulBlock = 0;
            }
            PutMemoBlock(uiIndex, ulBlock);
            return true;
        }

        protected bool DbtGetVarLen(ushort uiIndex, ref uint pLength)
        {
            throw new DbfNotImplementedException();
        }

        public override bool Info(uint uiIndex, ref object pItem)
        {
            switch (uiIndex)
            {
                case (uint)DBI.MEMOEXT:
                    if (fHasMemo && (memoHandler != null))
                    {
                        pItem = Path.GetExtension(MemoFileName);
                    }
                    else
                    {
                        // pItem is passed through unchanged, so a string in it would be taken by
                        // RddInfo as a new extension; CreateMemFile and OpenMemFile pass null.
                        return RddInfo(RddNode, (uint)RDDI.MEMOEXT, 0, ref pItem);
                    }
                    break;
                case (uint)DBI.MEMOBLOCKSIZE:
                    if (fHasMemo && (memoHandler != null))
                    {
                        pItem = uiMemoBlockSize;
                    }
                    else
                    {
                        pItem = DBT_BLOCKSIZE;
                    }
                    break;
                case (uint)DBI.MEMOTYPE:
                    if (fHasMemo && (memoHandler != null)) 
                        pItem = bMemoType;
                    else
                        pItem = DBT_MEMOTYPE;
                    break;
                default:
                    return base.Info(uiIndex, ref pItem);
            }
            return true;
        }

        protected bool DbtStructSize(ref ushort uiSize)
        {
            throw new DbfNotImplementedException();
        }

        /// <summary>
        /// uiIndex is one-based, as the Fields lookup shows, while the memo helpers take the
        /// zero-based index. A memo-type field of a deleted record returns false without reading.
        /// </summary>
        public override bool GetValue(uint uiIndex, ref object pItem)
        {
            DbfFieldInfo lpField = Fields[(int)uiIndex - 1];

            if (fHasMemo && (memoHandler != null) && ((lpField.uiType == DBFieldType.Memo) || (lpField.uiType == DBFieldType.Picture) || (lpField.uiType == DBFieldType.General)))
            {
                if (Deleted())
                {
                    return false;
                }
                if (DbtFileLockShared())
                {
                    DbtGetMemo(uiIndex - 1, ref pItem);
                    DbtFileUnLock();
                }
                else
                {
                    throw new DbfException(DbfErrorMessage.ErrorLockFile);
                }
                return true;
            }
            return base.GetValue(uiIndex, ref pItem);
        }

        /// <summary>
        /// A memo-type field accepts only a string or a byte array and raises a data-type error for
        /// anything else. A deleted record returns false, and an unpositioned table returns true
        /// without writing.
        /// </summary>
        public override bool PutValue(uint uiIndex, object pItem)
        {
            if (fHasMemo && (memoHandler != null) && ((Fields[(int)uiIndex - 1].uiType == DBFieldType.Memo) || (Fields[(int)uiIndex - 1].uiType == DBFieldType.Picture) || (Fields[(int)uiIndex - 1].uiType == DBFieldType.General)))
            {
                if (pItem is string || pItem is byte[])
                {
                    if (Deleted())
                    {
                        return false;
                    }
                    if (!fPositioned)
                    {
                        return true;
                    }
                    // GoHot is called only when the record is not yet changed; if it fails, the
                    // write stops before the memo file is touched.
                    if (!fRecordChanged)
                    {
                        if (!GoHot())
                        {
                            return false;
                        }
                    }
                    if (DbtFileLockExclusive())
                    {
                        if (!DbtPutMemo((ushort)(uiIndex - 1), ref pItem))
                        {
                            throw new DbfException(DbfErrorMessage.ErrorDataType);
                        }
                        DbtFileUnLock();
                    }
                    else
                    {
                        throw new DbfException(DbfErrorMessage.ErrorLockFile);
                    }
                    // Byte 0 of the record buffer holds the deletion flag, '*' or a space, and is
                    // rewritten from fDeleted after the new block number has gone into the record.
                    pRecord[0] = (byte)(fDeleted ? '*' : ' ');
                }
                else
                {
                    throw new DbfException(DbfErrorMessage.ErrorDataType);
                }
                return true;
            }
            return base.PutValue(uiIndex, pItem);
        }

        /// <summary>
        /// Creates an empty memo file, or truncates the current one when pCreateInfo is null. It
        /// then writes a 512-byte header whose first value is 1, so block 0 stays the header and
        /// the first memo lands in block 1.
        /// </summary>
        protected override bool CreateMemFile(DBOPENINFO pCreateInfo)
        {
            byte[] bTemp = new byte[512];
            string szFileName;

            uiMemoBlockSize = DBT_BLOCKSIZE;
            if (pCreateInfo != null)
            {
                szFileName = pCreateInfo.abName;
                // Temporary tables keep the given name as it is; other tables whose name has no
                // extension get the memo extension from Info.
                if (!fTemporary)
                {
                    FNAME pFileName = new FNAME(pCreateInfo.abName);
                    if (string.IsNullOrEmpty(pFileName.szExtension))
                    {
                        object pItem = null;
                        Info((uint)DBI.MEMOEXT, ref pItem);
                        pFileName.szExtension = (string)pItem;
                        szFileName = pFileName.FNameMerge();
                    }
                    pFileName = null;
                }
                if (File.Exists(szFileName))
                {
                    File.Delete(szFileName);
                }
                FileStream cFile = File.Create(szFileName);
                cFile.Close();

                memoHandler = new Win32File(szFileName, pCreateInfo.fShared, pCreateInfo.fReadonly);
                if (fTemporary)
                {
                    memoHandler.Temporary = true;
                }
                MemoFileName = szFileName;
            }
            else
            {
                memoHandler.SetLength(0);
            }

            rddFuncs.Int32ToByte4(bTemp, 1);
            if (!memoHandler.WriteBytes(bTemp, 512))
            {
                return false;
            }
            memoHandler.Commit();
            fMemoFlush = true;
            return true;
        }

        internal override bool OpenMemFile(DBOPENINFO pOpenInfo)
        {
            // The memo file always shares the table's directory and base name, with the memo
            // extension from Info, as CreateMemFile gives it.
            object pItem = null;
            // Info is asked before the current handler is closed, so an open memo file's own
            // extension is reused; with none open, the RDD-level extension applies.
            Info((uint)DBI.MEMOEXT, ref pItem);
            string szFileName =
                Path.Combine(Path.GetDirectoryName(pOpenInfo.abName),
                Path.GetFileNameWithoutExtension(pOpenInfo.abName) + (string)pItem);

            if (memoHandler != null)
            {
                memoHandler.Close();
            }
            memoHandler = new Win32File();
            if (!memoHandler.Open(szFileName, pOpenInfo.fShared, pOpenInfo.fReadonly))
            {
                return false;
            }
            // MemoFileName and the block size are set only after the new file opens successfully.
            MemoFileName = szFileName;
            uiMemoBlockSize = DBT_BLOCKSIZE;
            return true;
        }

        /// <summary>
        /// For RDDI.MEMOEXT, pItem carries an optional new extension in and the previous one out.
        /// With nothing stored, passing ".mem" returns ".dbt" and stores ".mem", while "mem" or "."
        /// is ignored. The extension is kept in the DbfData held as cargo by the RDD node, not in
        /// this table.
        /// </summary>
        public override bool RddInfo(RDDNODE pRDD, uint uiIndex, uint ulConnect, ref object pItem)
        {
            DbfData pData;
            string szExt;

            switch (uiIndex)
            {
                case (uint)RDDI.MEMOEXT:
                    pData = (DbfData)pRDD.lpvCargo;
                    szExt = pItem as string;
                    if (!string.IsNullOrEmpty(szExt))
                    {
                        if (szExt[0] != '.' || szExt.Length <= 1)
                        {
                            szExt = null;
                        }
                    }
                    pItem = string.IsNullOrEmpty(pData.szMemoExt) ? DBT_MEMOEXT : pData.szMemoExt;
                    if (!string.IsNullOrEmpty(szExt))
                    {
                        pData.szMemoExt = szExt;
                    }
                    break;
                case (uint)RDDI.MEMOBLOCKSIZE:
                    pItem = DBT_BLOCKSIZE;
                    break;
                case (uint)RDDI.MEMOTYPE:
                    pItem = DBT_MEMOTYPE;
                    break;
                case (uint)RDDI.MEMOVERSION:
                    pItem = 0;
                    break;
                case (uint)RDDI.MULTITAG:
                case (uint)RDDI.RESETTAGS:
                    pItem = false;
                    break;
                default:
                    return base.RddInfo(pRDD, uiIndex, ulConnect, ref pItem);
            }
            return true;
        }

        const int DBT_MEMOTYPE = 1;
        /// <summary>
        /// Info and RddInfo report this value, but DbtGetMemoLen and DbtWriteMemo do their block
        /// arithmetic with the literal 512, so the two must stay equal.
        /// </summary>
        const int DBT_BLOCKSIZE = 512;
        const string DBT_MEMOEXT = ".dbt";
    }
}
