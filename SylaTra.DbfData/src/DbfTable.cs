/*
 * Manages one table made of a 32-byte file header, a list of 32-byte field descriptors and
 * fixed-length records, and keeps the current record in a single buffer. Open and _Create build
 * the field list, giving each field a byte offset in pFieldOffset, and size the record buffer
 * pRecord from the final record length. Moves such as GoTo, Skip and GoTop only set ulRecNo and
 * clear fValidBuffer; ReadRecord loads the bytes later, when GetValue, Deleted, PutValue or
 * RecInfo needs them. Edits are allowed by GoHot, which checks the read-only and lock rules, and
 * GoCold writes them through WriteRecord and PutRec before any move, lock change, flush or close.
 * In shared mode the record count is recomputed from the file length, and RawLock places
 * byte-range locks at offsets that LockData takes from the lock scheme.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using System.Data;

#endregion

namespace SylaTra.DbfData
{
    /// <summary>
    /// Work area bound to one data file, plus memo handles when memo fields exist. It holds one
    /// record buffer and the list of record locks for this handle. Dispose only closes the data
    /// file handle, while Close also writes pending changes, releases locks and resets every cached
    /// value so the object can be reused.
    /// </summary>
    internal class DbfTable : DbfWorkArea, IDisposable
    {
        #region Variables
        #region Constructors, Destructors

        /// <summary>
        /// Creates its own DbfSession, so the hard-commit and default-extension settings this table
        /// reads come from a new session object rather than one passed in by the caller.
        /// </summary>
        internal DbfTable()
        {
            Session = new DbfSession();
            Init();
        }

        /// <summary>
        /// Uses the caller's session, so several tables read the same session settings, such as
        /// hard commit, default extension and DeletedInaccessible.
        /// </summary>
        internal DbfTable(DbfSession session)
        {
            Session = session;
            Init();
        }

        #endregion
        #region UserVariables

        /// <summary>
        /// Numeric field text is parsed with '.' as the decimal separator whatever the thread
        /// culture is, because Init fixes the separator; GetValue passes this format to
        /// Double.Parse.
        /// </summary>
        protected NumberFormatInfo _NumberFormat;
        private DbfCodePage _CodePage;

        #endregion
        #region RecordFields

        /// <summary>
        /// Handle to the open data file. Null means the table is closed: Opened reports that,
        /// CalcRecCount returns 0, Info 136 falls back to the driver default, and Close and Dispose
        /// skip their file work.
        /// </summary>
        internal Win32File dbfHandler;
        internal Win32File memoHandler;
        internal Win32File memoTmpHandler;
        public Win32File pMemoTmpFile;

        public string DataFileName, MemoFileName;

        /// <summary>
        /// Byte offset of record 1, which covers the 32-byte header, the descriptors and the bytes
        /// after them. It is read from the file header on open and computed as 32 plus descriptors
        /// plus tail in _Create.
        /// </summary>
        internal UInt32 uiHeaderLen;
        /// <summary>
        /// Length of one record including the leading deletion-flag byte, which is why both Open
        /// and _Create start it at 1 before the field widths are added.
        /// </summary>
        internal UInt32 uiRecordLen;
        internal UInt32 uiMemoBlockSize;
        internal UInt32 uiNewBlockSize;

        internal UInt32 _uiMemoVersion;
        internal UInt32 uiDirtyRead;

        internal int TableType;
        internal int _bMemoType;
        /// <summary>
        /// Lock scheme number. Open and _Create take it from Info 128 and fall back to 1; LockData
        /// turns it into lock offsets and sizes, and Close resets it to Noset so the next open asks
        /// again.
        /// </summary>
        internal int LockType;
        internal Byte bCryptType;

        internal DbfHeader Header;
        /// <summary>
        /// Byte offset of each field inside pRecord, indexed by zero-based field number. Offset 0
        /// is the deletion flag, so the first field always starts at 1. SetFieldExtent allocates
        /// the array.
        /// </summary>
        internal UInt32[] pFieldOffset;
        /// <summary>
        /// Holds the current record, exactly uiRecordLen bytes. After GetRec has run, byte 0 is '*'
        /// for a deleted record or ' ' for a live one; the encrypted markers 'D' and 'E' appear
        /// only in the bytes on disk.
        /// </summary>
        internal Byte[] pRecord;
        /// <summary>
        /// Cached record count. Shared handles recompute it from the file length before uses that
        /// must see appends made by other handles, because the header may lag behind the file.
        /// </summary>
        internal UInt32 ulRecCount;
        /// <summary>
        /// One-based. The value ulRecCount + 1 is the position past the last record that GoTo uses
        /// for EOF, where the buffer holds a blank record.
        /// </summary>
        internal UInt32 ulRecNo;              // Current RecNo

        internal Boolean fAutoInc;            // Does this workarea contain an autoincrement field?
        internal Boolean fHasMemo;            // Does this workarea have a memo field?
        internal Boolean fHasTags;
        internal Boolean fModStamp;           // Is any of the fields TimeStamp, ModTime or RowVersion?
        internal Boolean fDataFlush;     // Data buffer flush required on close?
        internal Boolean fMemoFlush;  // Memo buffer flush required on close?
        internal Boolean fShared;             // Is this workarea shared?
        internal Boolean fReadonly;           // Is this workarea readonly?
        internal Boolean fTemporary;          // Is this workarea temporary use mode?
        internal Boolean fValidBuffer;        // Is record in the record buffer valid?
        internal Boolean fPositioned;           // Is there a current record in the WorkArea (EOF() returns FALSE)?
        internal Boolean fRecordChanged;      // Has the current record buffer been changed?
        internal Boolean fAppend;             // Should a new record be added to the WorkArea?
        internal Boolean fDeleted;            // Is current record deleted?
        internal Boolean fEncrypted;
        internal Boolean fTableEncrypted;     // Is table encrypted?
        internal Boolean fUpdateHeader;       // Should the header be rewritten on close?
        internal Boolean fFLocked;       // Is the file locked?
        internal Boolean fHeaderLocked;       // Is the header locked?
        internal Boolean fPackMemo;       // Should we pack the memos when encountering issues ?
        internal Boolean fTrigger;            // Should call triggers ?

        private DBOPENINFO lpdbOpenInfo;
        internal DBRELINFO lpdbPendingRel;  // Pointer to parent rel struct.

        /// <summary>
        /// Record numbers this handle has locked, in the order they were locked. ulNumLocksPos is
        /// the count every loop uses as its bound, so each add or remove must change the list and
        /// the counter together.
        /// </summary>
        List<UInt32> pLocksPos;
        UInt32 ulNumLocksPos;

        /// <summary>
        /// When this is non-null and bCryptType is 1, PutRec encrypts every byte after the flag
        /// into a separate array before writing, and GetRec decrypts the buffer in place after a
        /// read.
        /// </summary>
        private Byte[] pCryptKey;  // Encryption key (if any)
        #endregion

        #endregion

        /// <summary>
        /// Runs from both constructors before any file is opened; it only sets up the number format
        /// used to parse numeric field text.
        /// </summary>
        protected virtual void Init()
        {
            _NumberFormat = new NumberFormatInfo();
            _NumberFormat.NumberDecimalSeparator = ".";
        }

        public DbfCodePage CodePage
        {
            get { return _CodePage; }
            set { _CodePage = value; }
        }

        public Boolean Opened { get { return (dbfHandler != null); } }

        internal UInt32 uiMemoVersion
        {
            get
            {
                return _uiMemoVersion;
            }
            set
            {
                _uiMemoVersion = value;
            }
        }

        internal int bMemoType
        {
            get { return _bMemoType; }
            set
            {
                _bMemoType = value;
            }
        }

        /// <summary>
        /// Function : Reads the version field for the specified row.
        /// </summary>
        /// <param name="iField">The index of the Version Field to read.</param>
        /// <param name="pValue">The current row version.</param>
        /// <returns>True for Success.</returns>
        private Boolean GetRowVer(int iField, out UInt32 pValue)
        {
            // In shared mode, when neither a file lock nor a header lock is held, the header lock
            // (action 5) is taken first so that two handles cannot read the same counter.
            // Reserved2 bytes 0 to 3 of the descriptor hold the counter, which is read, increased
            // by one and written back: a stored 41 gives pValue 42. If ReadField returns null,
            // pValue stays 0 and the call still reports success.
            Boolean fLockedHeader = false;
            pValue = 0;
            if (fShared && !fFLocked && !fHeaderLocked)
            {
                if (!RawLock(5, 0))
                {
                    return false;
                }
                fLockedHeader = true;
            }
            DBFFIELD pField = ReadField(iField);
            if (pField != null)
            {
                pValue = rddFuncs.GetLEUint32(pField.Reserved2, 0) + 1;
                rddFuncs.PutLEUInt32(pField.Reserved2, (Int32)pValue);
                WriteField(pField, iField);
            }
            // Releases only the header lock taken by this call; a header or file lock that the
            // caller already held stays in place.
            if (fLockedHeader && !RawLock(6, 0))
            {
                return false;
            }
            return true;
        }

        private int GetNextValue(UInt32 uiField)
        {
            // Returns the descriptor's Counter as it was before Step is added. With Counter 5 and
            // Step 1 the caller gets 5 and the file keeps 6. The descriptor is read from and
            // written to disk on every call.
            DBFFIELD pField = ReadField((Int32)uiField);
            Int32 nNextValue = pField.Counter;
            pField.Counter += pField.Step;
            WriteField(pField, (Int32)uiField);
            return (nNextValue);
        }

        private int SetNextValue(UInt32 uiField, int nNextValue)
        {
            // Replaces the stored counter and returns the old one. Zap uses this to restart
            // autoincrement fields at 0, so the next GetNextValue call returns 0.
            DBFFIELD pField = ReadField((Int32)uiField);
            Int32 nRetValue = pField.Counter;
            pField.Counter = nNextValue;
            WriteField(pField, (Int32)uiField);
            return (nRetValue);
        }

        private void UpdateStampFields()
        {
            // nValue and ulVersion cache one value per call. The first stamp field fetches the
            // date-time pair and the first row-version field fetches a version, and later fields
            // of the same kind in this record reuse them. As a result, one write gets one
            // consistent stamp and raises the row version only once.
            Int32 nValue = 0, nRecord = 0;
            UInt32 ulVersion = 0;

            for (Int32 i = 0; i < this.FieldCount; i++)
            {
                DbfFieldInfo pField = this.Fields[i];
                Int32 Offset;

                switch (pField.uiType)
                {
                    case 9:
                    case 10:    // DateTimeStamp data type.
                        // A stamp field is two little-endian 32-bit words at the field offset: the
                        // first value from DateTimeStamp, then the second value at offset + 4.
                        Offset = (Int32)pFieldOffset[i];
                        if (nValue == 0)
                        {
                            rddFuncs.DateTimeStamp(out nValue, out nRecord);
                        }
                        rddFuncs.PutLEUInt32(pRecord, Offset, nValue);
                        Offset += 4;
                        rddFuncs.PutLEUInt32(pRecord, Offset, nRecord);
                        break;

                    case 11:    // Row version data type.
                        Offset = (Int32)pFieldOffset[i];
                        if (ulVersion == 0)
                        {
                            // If GetRowVer fails, ulVersion stays 0, so 0 is stored in this field
                            // and the next row-version field of the same record asks again.
                            GetRowVer(i, out ulVersion);
                        }
                        rddFuncs.PutLEUInt32(pRecord, Offset, (Int32)ulVersion);
                        break;
                }
            }
        }

        private void SetBlankRecord(UInt32 iType)
        {
            // cBlank is the fill byte of the pending run and fieldLen is its length. Starting with
            // a space run of length 1 covers the deletion-flag byte, so the following fields that
            // also blank to spaces join that run and are filled with a single MemSet.
            Byte cBlank = 32, cNull;

            UInt32 fieldLen = 1;
            Int32 recordPos = 0;

            for (Int32 fieldNo = 0; fieldNo < this.FieldCount; fieldNo++)
            {
                DbfFieldInfo pField = this.Fields[fieldNo];

                UInt32 fieldSize = pField.Len;

                switch (pField.uiType)
                {
                    case 16:   // Memo data type
                    case 18:   // Picture data type
                    case 19:   // Blob data type.
                    case 20:   // OLE data type.
                        // Memo-like fields blank to spaces only in the 10-byte text form; the
                        // 4-byte binary block form blanks to zero, which GetMemoBlock reads as
                        // block 0.
                        cNull = (Byte)((fieldSize == 10) ? 32 : 0);
                        break;

                    case 3:                 // Date data type
                        // An 8-byte date is stored as text and blanks to spaces; 3- and 4-byte
                        // dates are binary and blank to zero.
                        cNull = (Byte)((fieldSize == 8) ? 32 : 0);
                        break;

                    case 1:                 // Character data type
                    case 2:                 // Logical data type
                        cNull = 32;
                        break;

                    case 4:            // Numeric data type
                    case 5:            // Float data type
                        // iType 1 comes from Append and iType 3 from Info 130 when a pending
                        // append is discarded. The values 101 and 100 are not fill bytes: they
                        // tell the loop below to generate a counter value or to skip the field.
                        if ((pField.Flags & DbfFieldFlags.Autoinc) != 0)
                        {
                            if (iType == 1)          // Append mode
                                cNull = 101;         // 'e'
                            else if (iType == 3) // Blank buffer mode
                                cNull = 100;         // 'd'
                            else
                                cNull = 32;
                        }
                        else
                            cNull = 32;
                        break;

                    case 12:
                        if (iType == 1)          // Append mode
                            cNull = 101;         // 'e'
                        else if (iType == 3) // Blank buffer mode
                            cNull = 100;         // 'd'
                        else
                            cNull = 0;
                        break;

                    case 6:                       // Integer data type
                    case 7:                       // Double data type
                        if ((pField.Flags & DbfFieldFlags.Autoinc) != 0)
                        {
                            if (iType == 1)          // Append mode
                                cNull = 101;         // 'e'
                            else if (iType == 3) // Blank buffer mode
                                cNull = 100;         // 'd'
                            else
                                cNull = 0;
                        }
                        else
                            cNull = 0;
                        break;

                    default:
                        cNull = 0;
                        break;
                }
                // same fill byte as the pending run: extend it
                if (cNull == cBlank)
                {
                    // Example: a flag byte, then C(5), L(1) and I(4). The space run grows 1 → 6 →
                    // 7. The integer's 0 does not match, so 7 spaces are written at offset 0, and
                    // a zero run of length 4 starts at offset 7; the MemSet after the loop writes
                    // it.
                    fieldLen += fieldSize;
                }
                else
                {
                    // fieldLen is 0 when the field before was generated or skipped, because those
                    // fields advance recordPos themselves and no run is pending.
                    if (fieldLen > 0)
                    {
                        // fill the pending run of fields with its fill byte
                        rddFuncs.MemSet(pRecord, recordPos, cBlank, (Int32)fieldLen);
                        recordPos += (Int32)fieldLen;
                        fieldLen = 0;
                    }
                    // blank buffer mode: leave the field untouched
                    if (cNull == 100)
                    {
                        // Keeps the old bytes of the field, so discarding a pending append keeps
                        // the autoincrement value that was already assigned instead of taking
                        // another counter value.
                        recordPos += (Int32)fieldSize;
                    }
                    // if the field must have an autoincrement value, calculate it
                    else if (cNull == 101)
                    {
                        // Takes the next counter from the descriptor on disk, which moves the
                        // stored counter on. When the field has decimals, the value is passed
                        // through NumDecConv with the negative decimal count before it is stored.
                        Int32 tempValue = GetNextValue((UInt32)fieldNo);
                        if (pField.Dec != 0)
                            tempValue = (Int32)rddFuncs.NumDecConv(tempValue, -(Int32)pField.Dec);
                        if (pField.uiType == 6 || pField.uiType == 12)
                        {
                            if (fieldSize == 1)
                                pRecord[recordPos] = (Byte)tempValue;
                            else if (fieldSize == 2)
                                rddFuncs.PutLEUint16(pRecord, recordPos, (Int16)tempValue);
                            else if (fieldSize == 3)
                                rddFuncs.PutLEUInt24(pRecord, recordPos, tempValue);
                            else if (fieldSize == 4)
                                rddFuncs.PutLEUInt32(pRecord, recordPos, tempValue);
                            else if (fieldSize == 8)
                                rddFuncs.PutLEUInt64(pRecord, recordPos, tempValue);
                        }
                        else if (pField.uiType == 7)
                            rddFuncs.PutLEDouble(pRecord, recordPos, (Double)tempValue);
                        else
                        {
                            // Text numeric fields get ASCII digits written from the last byte
                            // backward, so the number is right-aligned. The loop ends when the
                            // digits run out or the field is full. Example: 42 in a 5-byte field
                            // puts '4' and '2' in the last two bytes, and 0 writes a single '0' in
                            // the last byte. The field is cleared to spaces first, so no digits of
                            // the record the buffer held before are left in front.
                            UInt32 j = fieldSize;
                            rddFuncs.MemSet(pRecord, recordPos, 32, (Int32)fieldSize);
                            do
                            {
                                pRecord[recordPos + --j] = (Byte)(tempValue % 10 + '0');
                                tempValue /= 10;
                            } while (j != 0 && tempValue >= 1);
                        }
                        recordPos += (Int32)fieldSize;
                    }
                    else
                    {
                        fieldLen = fieldSize;
                        cBlank = cNull;
                    }
                }
            }
            // Writes the last pending run. Any bytes past the end of that run up to uiRecordLen
            // belong to no field and are zeroed.
            rddFuncs.MemSet(pRecord, recordPos, cBlank, (Int32)fieldLen);
            if (fieldLen < uiRecordLen)
            {
                rddFuncs.MemSet(pRecord, recordPos + (Int32)fieldLen, 0, (Int32)(uiRecordLen - recordPos - fieldLen));
            }
        }

        private Boolean TriggerDo(Int32 iEvent, UInt32 iField, Object pItem)
        {
            throw new DbfNotImplementedException(DbfErrorMessage.NotImplementedTriger);
        }

        private UInt32 CalcRecCount()
        {
            // A closed table counts as empty.
            if (dbfHandler == null)
            {
                return 0;
            }
            // The count comes from the file size rather than the header: (length − header) /
            // record length, rounded down, so the single end byte written by WriteDBHeader is
            // ignored. Example: length 1291, header 290 and record length 100 give 10 records.
            UInt32 ulLength = (UInt32)dbfHandler.Length;
            if (uiRecordLen == 0 || ulLength < uiHeaderLen)
            {
                return 0;
            }
            return (ulLength - uiHeaderLen) / uiRecordLen;
        }

        private Boolean ReadRecord()
        {
            // With no current record (the EOF position), the buffer already holds the blank record
            // that GoTo built, so it is only marked valid and nothing is read.
            if (!fPositioned)
            {
                fValidBuffer = true;
                return true;
            }
            // A record number past the cached count may belong to a record another handle has
            // appended, so shared tables measure the file again before setting EOF.
            if (ulRecNo > ulRecCount)
            {
                if (fShared)
                {
                    ulRecCount = CalcRecCount();
                }
                if (ulRecNo > ulRecCount)
                {
                    fEof = fValidBuffer = true;
                    return true;
                }
            }
            // Record n starts at header + (n − 1) × record length. Record 3 with a 290-byte header
            // and 100-byte records starts at byte 490.
            UInt32 uiOffset = uiHeaderLen + (ulRecNo - 1) * uiRecordLen;
            pRecord = dbfHandler.ReadBytes((Int32)uiOffset, (Int32)uiRecordLen);
            if (pRecord.Length != uiRecordLen)
            {
                throw new DbfException(DbfErrorMessage.ErrorReadDBF);
            }
            // GetRec(null) turns the encrypted markers 'D' and 'E' in byte 0 back into '*' and ' '
            // and decrypts the rest of the buffer in place, which must happen before fDeleted is
            // read from byte 0.
            if (!GetRec(null))
            {
                return false;
            }
            fValidBuffer = fPositioned = true;
            fDeleted = pRecord[0] == '*';
            return true;
        }

        private Boolean WriteRecord()
        {
            // PutRec(null) writes pRecord at ulRecNo. Clearing fRecordChanged afterwards stops
            // GoCold from writing the same buffer again, and fDataFlush tells Flush and Close that
            // a commit is due.
            if (!PutRec(null))
            {
                return false;
            }
            fRecordChanged = false;
            fDataFlush = true;
            return true;
        }

        private Boolean PasswordSet(string pPasswd, Boolean fRaw)
        {
            return true;
        }

        Boolean UnlockAllRecords()
        {
            Boolean rc = true;
            if (pLocksPos != null)
            {
                // Pending edits are written before any lock is dropped, so no other handle can
                // take a record while this buffer still differs from disk. rc reports only the
                // GoCold result; the RawLock results are not checked.
                rc = GoCold();
                for (UInt32 i = 0; i < ulNumLocksPos; i++)
                {
                    RawLock(4, pLocksPos[(Int32)i]);
                }
                pLocksPos = null;
            }
            ulNumLocksPos = 0;
            return rc;
        }

        public Boolean UnlockRecord(UInt32 ulRecNo)
        {
            Boolean rc = true;
            UInt32 i = 0;
            // Searches the held locks for the record. If it is not held, nothing is written or
            // unlocked and the call returns true.
            while (i < ulNumLocksPos && pLocksPos[(Int32)i] != ulRecNo)
            {
                i++;
            }
            if (i < ulNumLocksPos)
            {
                rc = GoCold();
                RawLock(4, ulRecNo);
                if (ulNumLocksPos == 1)
                {
                    pLocksPos = null;
                    ulNumLocksPos = 0;
                }
                else
                {
                    // List.Remove drops the first entry equal to ulRecNo. _LockRecord adds a
                    // record number only when it is not already in the list, so this is the entry
                    // found above.
                    pLocksPos.Remove(ulRecNo);
                    ulNumLocksPos--;
                }
            }
            return rc;
        }

        public Boolean LockRecord()
        {
            // Locks the current record and keeps every other record lock this handle holds.
            return LockRecord(RecNo());
        }

        public Boolean LockRecord(UInt32 ulRecNo)
        {
            Boolean pResult = false;
            Boolean bExclusive = false;
            _LockRecord(ulRecNo, ref pResult, bExclusive);
            return pResult;
        }

        protected Boolean _LockRecord(UInt32 ulRecNo, ref Boolean pResult, Boolean bExclusive)
        {
            // The return value says whether the call could run at all; pResult says whether the
            // lock is now held. A file lock already covers every record, so the call succeeds
            // without adding a record lock.
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }
            if (fFLocked)
            {
                pResult = true;
                return true;
            }
            // Record 0 stands for the current record.
            if (ulRecNo == 0)
            {
                ulRecNo = this.ulRecNo;
            }

            // In exclusive mode every other record lock is dropped first, so the handle ends up
            // holding only this record.
            if (bExclusive)
            {
                UnlockAllRecords();
            }
            else
            {
                if (ulNumLocksPos > 0)
                {
                    // A record already in the list counts as locked, and no second OS lock is
                    // placed on it.
                    for (int i = 0; i < ulNumLocksPos; i++)
                        if (pLocksPos[i] == ulRecNo)
                        {
                            pResult = true;
                            return true;
                        }
                }
            }
            if (RawLock(3, ulRecNo))
            {
                // The list grows by a placeholder that is then overwritten through the count
                // index, which keeps the list length equal to ulNumLocksPos.
                if (ulNumLocksPos == 0)
                {
                    pLocksPos = new List<UInt32>();
                    pLocksPos.Add(0);
                }
                else
                {
                    pLocksPos.Add(0);
                }
                pLocksPos[(Int32)ulNumLocksPos++] = ulRecNo;
                pResult = true;
                // Locking the current record forces a fresh read. An unpositioned area retries
                // GoTo, and a buffer with no edits is invalidated so the next access rereads bytes
                // that another handle may have written before the lock. A buffer with pending
                // edits is kept.
                if (ulRecNo == this.ulRecNo)
                {
                    if (!fPositioned)
                    {
                        if (!GoTo(this.ulRecNo))
                        {
                            return false;
                        }
                    }
                    else if (!fRecordChanged)
                    {
                        if (!GoCold())
                        {
                            return false;
                        }
                        fValidBuffer = false;
                    }
                }
            }
            else
            {
                pResult = false;
            }
            return true;
        }

        private Boolean UnlockFile()
        {
            // Writes pending edits and then releases the file lock range with action 2; RawLock
            // clears fFLocked.
            Boolean rc = true;
            if (fFLocked)
            {
                rc = GoCold();
                RawLock(2, 0);
            }
            return rc;
        }

        private Boolean IsLocked(UInt32 ulRecNo)
        {
            // Searches from the newest lock backward. It returns true only for record locks held
            // by this handle, not for a file lock, so callers such as GoHot and Append check
            // fFLocked separately.
            for (UInt32 i = ulNumLocksPos; i > 0; i--)
            {
                if (pLocksPos[(Int32)i - 1] == ulRecNo)
                {
                    return true;
                }
            }
            return false;
        }

        protected UInt32 GetMemoBlock(UInt32 uiIndex)
        {
            // A 4-byte memo field holds the block number as a binary integer read with ToInt. A
            // 10-byte field holds decimal text, where only digit bytes count and spaces are
            // skipped: '        37' gives 37, and all spaces give 0.
            UInt32 ulBlock = 0;
            if (Fields[(Int32)uiIndex].Len == 4)
            {
                ulBlock = (UInt32)rddFuncs.ToInt(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], 4);
            }
            else
            {
                for (UInt32 i = 0; i < 10; i++)
                {
                    Byte bData = pRecord[(Int32)pFieldOffset[(Int32)uiIndex] + i];
                    if (bData >= '0' && bData <= '9')
                    {
                        ulBlock = ulBlock * 10 + (UInt32)(bData - '0');
                    }
                }
            }
            return ulBlock;
        }

        protected void PutMemoBlock(UInt32 uiIndex, UInt32 ulBlock)
        {
            // The text form writes digits from the last byte backward and pads the left with
            // spaces, so block 0 becomes ten spaces, which GetMemoBlock reads back as 0. Example:
            // 1234 becomes six spaces followed by '1234'.
            if (Fields[(Int32)uiIndex].Len == 4)
            {
                rddFuncs.PutLEUInt32(this.pRecord, (Int32)this.pFieldOffset[(Int32)uiIndex], (Int32)ulBlock);
            }
            else
            {
                for (Int16 k = 9; k >= 0; k--)
                {
                    if (ulBlock > 0)
                    {
                        pRecord[pFieldOffset[(Int32)uiIndex] + k] = (Byte)((ulBlock % 10) + '0');
                        ulBlock /= 10;
                    }
                    else
                    {
                        pRecord[pFieldOffset[(Int32)uiIndex] + k] = Convert.ToByte(' ');
                    }
                }
            }
        }

        internal Boolean GetMemoData(int uiIndex, ref UInt32 pulBlock, ref UInt32 pulSize, ref UInt32 pulType)
        {
            // All three outputs are zeroed first, so a false return or an empty field leaves
            // block, size and type at 0.
            pulType = pulSize = pulBlock = 0;

            // uiIndex is zero-based here, unlike in GetValue and PutValue. The test relies on &&
            // binding tighter than ||, so an index at or past FieldCount fails before Fields is
            // read.
            if (uiIndex >= FieldCount || Fields[uiIndex].uiType != 16      // Memo
                && Fields[uiIndex].uiType != 18                            // Picture
                && Fields[uiIndex].uiType != 19                            // Blob
                && Fields[uiIndex].uiType != 20)                           // OLE
            {
                return false;
            }

            // The 4-byte form holds only a little-endian block number; size and type stay 0.
            if (Fields[uiIndex].Len == 4)
            {
                pulBlock = rddFuncs.GetLEUint32(pRecord, (Int32)pFieldOffset[uiIndex]);
                return true;
            }

            if (Fields[uiIndex].Len == 10)
            {
                UInt32 ulType, ulBlock;
                UInt32 i;

                // Memo type 3 reads type, length and block through SMTFIELD from the 10 bytes that
                // SetMemoData fills in this form. A type of 0x2020 counts as empty and leaves the
                // outputs at 0; that is the 16-bit word formed by two bytes of 32, the fill
                // SetBlankRecord gives 10-byte memo fields.
                if (bMemoType == 3)
                {
                    SMTFIELD smt = new SMTFIELD(pRecord, (Int32)pFieldOffset[uiIndex]);
                    ulType = (UInt32)smt.type;
                    if (ulType != 0x2020)
                    {
                        pulType = ulType;
                        pulSize = (UInt32)smt.length;
                        pulBlock = (UInt32)smt.block;
                    }
                }
                else if (pRecord[pFieldOffset[uiIndex]] != 0)
                {
                    // Other memo types use decimal text, and a zero first byte means there is no
                    // block. Leading spaces are allowed, but any other byte, or a space after a
                    // digit, raises DbfException naming the memo file. Example: '       105' gives
                    // block 105, while '  12 3    ' throws.
                    ulBlock = 0;
                    for (i = 0; i < 10; i++)
                    {
                        Char bData = (Char)pRecord[pFieldOffset[uiIndex] + i];
                        if (bData >= '0' && bData <= '9')
                        {
                            ulBlock = ulBlock * 10 + (UInt32)(bData - '0');
                        }
                        else if (bData != ' ' || ulBlock != 0)
                        {
                            throw new DbfException(string.Format("{0} {1}", DbfErrorMessage.FPTCorrupt, MemoFileName));
                        }
                    }
                    pulBlock = ulBlock;
                }
                return true;
            }
            return false;
        }

        protected Boolean SetMemoData(UInt32 uiIndex2, UInt32 ulBlock, UInt32 ulSize, UInt32 ulType)
        {
            Int32 uiIndex = (Int32)uiIndex2;
            if (uiIndex >= FieldCount || Fields[uiIndex].uiType != 16      // Memo
                && Fields[uiIndex].uiType != 18                            // Picture
                && Fields[uiIndex].uiType != 19                            // Blob
                && Fields[uiIndex].uiType != 20)                           // OLE
            {
                return false;
            }
            // The 4-byte form stores only the block number; ulSize and ulType are not kept.
            if (Fields[uiIndex].Len == 4)
            {
                rddFuncs.PutLEUInt32(pRecord, (Int32)pFieldOffset[uiIndex], (Int32)ulBlock);
                return true;
            }
            else if (Fields[uiIndex].Len == 10)
            {
                // Stores a 2-byte type at offset 0, a 4-byte size at offset 2 and a 4-byte block
                // at offset 6, all little-endian, which fills the 10 bytes exactly.
                if (bMemoType == 3)
                {
                    rddFuncs.PutLEUint16(pRecord, (Int32)(pFieldOffset[uiIndex]), (Int16)ulType);
                    rddFuncs.PutLEUInt32(pRecord, (Int32)(pFieldOffset[uiIndex] + 2), (Int32)ulSize);
                    rddFuncs.PutLEUInt32(pRecord, (Int32)(pFieldOffset[uiIndex] + 6), (Int32)ulBlock);
                }
                else
                {
                    // Same right-aligned digit form as PutMemoBlock, so block 0 clears the field
                    // to spaces.
                    for (Int16 k = 9; k >= 0; k--)
                    {
                        if (ulBlock > 0)
                        {
                            pRecord[pFieldOffset[uiIndex] + k] = (Byte)(ulBlock % 10 + 48);
                            ulBlock /= 10;
                        }
                        else
                        {
                            pRecord[pFieldOffset[uiIndex] + k] = Convert.ToByte(' ');
                        }
                    }
                }
                return true;
            }
            // Field widths other than 4 and 10 are left untouched and reported as false.
            return false;
        }

        protected Boolean LockIdxGetData(Int32 bScheme, ref UInt32 ulPos, ref UInt32 ulPool)
        {
            // Maps an index lock scheme to a base offset and a pool size. A non-zero pool lets
            // LockIdxFile spread lockers over the bytes just past the base. Unknown schemes return
            // false and leave both outputs unchanged.
            switch (bScheme)
            {
                case 1:
                    ulPos = 1000000000;
                    ulPool = 0;
                    break;

                case 2:
                    ulPos = 0xFFFFFFFF - 65536;
                    ulPool = 65536;
                    break;

                case 4:
                    ulPos = 0xFFFFFFFF - 65536;
                    ulPool = 65536;
                    break;

                case 3:
                    ulPos = 0x7FFFFFFF - 1;
                    ulPool = 0;
                    break;

                default:
                    return false;
            }
            return true;
        }

        internal Boolean LockIdxFile(Win32File pFile, Int32 bScheme, UInt32 usMode, out UInt32 pPoolPos)
        {
            // ulFlSize defaults to one byte. The low byte of usMode selects the action, and the
            // bits above it are flags: 0x100 asks for a random pool slot and 0x200 asks for a
            // retry loop.
            UInt32 ulPos = 0, ulPool = 0,
            ulFlSize = 1;
            Boolean rc = false;

            pPoolPos = 0;
            if (!LockIdxGetData(bScheme, ref ulPos, ref ulPool))
            {
                return rc;
            }

            do
            {
                switch (usMode & 0xff)   // mask out flag bits
                {
                    case 0:                  // try to lock a file pool
                        if (ulPool != 0)
                        {
                            // The slot is GetRandomNum() × pool + 1, truncated. It is added to
                            // ulPos and returned in pPoolPos, so the caller can release the same
                            // byte later.
                            if ((usMode & 0x100) != 0)  // lock a random position in the pool
                            {
                                pPoolPos = (UInt32)(DbfWorkArea.GetRandomNum() * ulPool) + 1;
                            }
                            else                     // try the whole pool first
                            {
                                // Without the random flag the whole pool is locked: pool + 1 bytes
                                // starting at the base. pPoolPos 0 tells the caller that the whole
                                // range was taken.
                                pPoolPos = 0;
                                ulFlSize = ulPool + 1;
                            }
                        }
                        else
                        {
                            pPoolPos = 0;
                        }
                        break;

                    case 1:                  // Lock only a specific pool position
                        // Mode 1 locks the slot the caller passes in pPoolPos, or the whole pool
                        // when that slot is 0. Schemes without a pool always lock the single base
                        // byte.
                        if (ulPool != 0)
                        {
                            if (pPoolPos == 0)  // if pool position is not specified, lock the whole pool
                            {
                                ulFlSize = ulPool + 1;
                            }
                        }
                        else
                        {
                            pPoolPos = 0;
                        }
                        break;

                    default:
                        return false;
                }

                // The full usMode, flags included, is passed to Win32File.Lock. The loop repeats
                // only for mode 0 with the 0x200 flag, and in random mode each retry picks a new
                // slot.
                rc = pFile.Lock(ulPos + pPoolPos, ulFlSize, usMode);

            } while (!rc && ((usMode & 0x200) != 0 && (usMode & 0xff) == 0));

            return rc;
        }

        /// <summary>
        /// On a shared open locks an existing index file by the table's lock scheme, waiting for
        /// the lock, and returns the handle that holds it; otherwise null. UnlockIdx gives it back.
        /// </summary>
        internal Win32File LockIdx(String fileName)
        {
            if (!fShared || !File.Exists(fileName))
            {
                return null;
            }
            UInt32 ulPoolPos;
            Win32File pFile = new Win32File(fileName, true, fReadonly);
            LockIdxFile(pFile, LockType, 0x200, out ulPoolPos);
            return pFile;
        }

        internal void UnlockIdx(Win32File pFile)
        {
            UInt32 ulPoolPos;
            if (pFile != null)
            {
                LockIdxFile(pFile, LockType, 1, out ulPoolPos);
                pFile.Close();
            }
        }

        /// <summary>
        /// The first count bytes of an index file (all of it for 0), zeros past its end; other
        /// handles may hold the file open, and lock it, meanwhile.
        /// </summary>
        internal static Byte[] ReadIdx(String fileName, Int32 count)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Byte[] buffer = new Byte[count > 0 ? count : fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        public Boolean LockData(ref UInt32 ulPos, ref UInt32 ulFlSize, ref UInt32 ulRlSize, ref Int32 iDir)
        {
            // Fills the lock layout for LockType. ulPos is the base offset, ulFlSize is the byte
            // count of a file lock, ulRlSize is the size of one record lock, and iDir tells
            // RawLock where record locks go: a positive value puts them above the base, a negative
            // value below it, and 2 puts them at the base plus the record's own file offset.
            switch (LockType)
            {
                case 1:
                    ulPos = 1000000000;
                    iDir = 1;
                    ulFlSize = 1000000000;
                    ulRlSize = 1;
                    break;

                case 2:
                    ulPos = 1000000000;
                    iDir = 1;
                    ulFlSize = 1000000000;
                    ulRlSize = 1;
                    break;

                case 4:
                    ulPos = 4000000000;
                    iDir = 1;
                    ulFlSize = 294967295;
                    ulRlSize = 1;
                    break;

                // Scheme 3 depends on fHasTags: with tags, locks grow downward from the base;
                // without tags, each record lock sits at the base plus that record's data offset.
                case 3:
                    if (fHasTags)
                    {
                        ulPos = 0x7FFFFFFF - 1;
                        iDir = -1;
                        ulFlSize = 134217727;
                        ulRlSize = 1;
                    }
                    else
                    {
                        ulPos = 1073741824;
                        iDir = 2;
                        ulFlSize = 1073741821;
                        ulRlSize = 1;
                    }
                    break;

                // An unknown scheme zeroes every output and returns false, which makes every
                // RawLock action fail for a shared handle.
                default:
                    ulPos = ulFlSize = ulRlSize = 0;
                    iDir = 0;
                    return false;
            }
            return true;
        }

        public virtual Boolean GoBottom() // DBFSKIPERAW
        {
            // Pending edits are written before the move, because the buffer belongs to the old
            // record.
            if (!GoCold())
            {
                return false;
            }
            // Shared tables measure the file again so that the last record includes appends made
            // by other handles.
            if (fShared)
            {
                ulRecCount = CalcRecCount();
            }

            // fTop and fBottom are set before GoTo, and SkipFilter(-1) then settles the position
            // moving backward. On an empty table, GoTo(0) lands on the position past the end.
            fTop = false;
            fBottom = true;
            if (!GoTo(ulRecCount))
                return false;

            return SkipFilter(-1);
        }

        public override Boolean GoTo(UInt32 ulRecNo) // DBFGOTO
        {

            // Pending edits are written before the position changes, because the buffer belongs to
            // the old record.
            if (!GoCold())
            {
                return false;
            }

            // A pending relation is resolved only when it is scoped. Otherwise it is dropped,
            // because this explicit move replaces the position the relation would have set.
            if (lpdbPendingRel != null)
            {
                if (lpdbPendingRel.isScoped)            // Relation is Scoped.
                {
                    if (!ForceRel())
                    {
                        return false;
                    }
                }
                else
                {
                    lpdbPendingRel = null;
                }
            }

            // The file is measured again only when the target is past the cached count, so
            // ordinary moves make no file-length query.
            if (ulRecNo > ulRecCount && fShared)
            {
                ulRecCount = CalcRecCount();
            }

            // For a valid target only the number is recorded, and ReadRecord reads the bytes
            // later. Any other target, including 0, goes to ulRecCount + 1 with both BOF and EOF
            // set and a blank buffer that counts as valid. With 10 records, GoTo(0) and GoTo(25)
            // both give RecNo 11.
            if (ulRecNo <= ulRecCount && ulRecNo >= 1)
            {
                this.ulRecNo = ulRecNo;
                fBof = fEof = fValidBuffer = false;
                fPositioned = true;
            }
            else
            {
                this.ulRecNo = ulRecCount + 1;
                fBof = fEof = fValidBuffer = true;
                fPositioned = fDeleted = fEncrypted = false;

                SetBlankRecord(2);
            }
            fFound = false;
            // When relations exist, child areas are synchronised after every move.
            return ((lpdbRelations != null) ? SyncChildren() : true);
        }

        internal override bool GoToId(UInt32 ulRecId) // DBFGOTOID
        {
            // In this table a record id is the record number.
            return GoTo(ulRecId);
        }

        public override Boolean GoTop() // DBFSKIPERAW
        {
            // On an empty table GoTo(1) lands on the position past the end with EOF set;
            // SkipFilter(1) then moves forward from wherever GoTo left the area.
            fTop = true;
            fBottom = false;
            if (!GoTo(1))
                return false;

            return SkipFilter(1);
        }

        public override Boolean Skip(Int32 lToSkip)
        {
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }
            fTop = fBottom = false;

            // Catch Special Circumstances
            if (lToSkip == 0 || dbfi.itmCobExpr != null || dbfi.fFilter || Session.DeletedInaccessible)
            {
                // A zero move, a scope expression, a filter or hidden deleted records go through
                // the base class skip. The direct path below adds the count to the record number
                // without looking at the records in between.
                return base.Skip(lToSkip);
            }
            Boolean rc = SkipRaw(lToSkip);
            // Moving back past record 1 lands on record 1 with BOF set. GoTop then applies
            // SkipFilter from the top, and BOF is set again because GoTop clears it through GoTo.
            if (rc && fBof && lToSkip < 0)
            {
                rc = GoTop();
                fBof = true;
            }
            // Only the flag in the direction of travel is kept: a backward move clears EOF and a
            // forward move clears BOF, even though an out-of-range GoTo sets both.
            if (lToSkip < 0)
            {
                fEof = false;
            }
            else
            {
                fBof = false;
            }
            return rc;
        }

        internal override Boolean SkipRaw(Int32 lToSkip) // DBFSKIPERAW
        {
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }

            Boolean rc;
            // A skip of 0 rereads the current position. GoTo resets BOF and EOF, so the saved
            // flags are restored, which keeps, for example, a BOF reached by an earlier backward
            // skip.
            if (lToSkip == 0)
            {
                Boolean fSavedBof = this.fBof;
                Boolean fSavedEof = this.fEof;
                rc = GoTo(this.ulRecNo);
                this.fBof = fSavedBof;
                this.fEof = fSavedEof;
            }
            else
            {
                // Moving back by at least the record number would reach 0 or wrap in unsigned
                // arithmetic, so the move stops at record 1 with BOF set. At record 3, Skip(-3)
                // goes to 1 with BOF, while Skip(-2) goes to 1 without it.
                if (lToSkip < 0 && (UInt32)(-lToSkip) >= ulRecNo)
                {
                    rc = GoTo(1);
                    fBof = true;
                }
                else
                {
                    // A negative count cast to UInt32 wraps, and the unsigned addition wraps back,
                    // so ulRecNo 5 plus (UInt32)(-2) gives 3. Targets past the end are handled by
                    // GoTo.
                    rc = GoTo(ulRecNo + (UInt32)lToSkip);
                }
            }
            return rc;
        }

        public override bool AddField(DbfFieldInfo pFieldInfo)
        {
            // Memo type 3 always stores the 10-byte packed form, so memo-like fields are widened
            // to 10 before the offset and record length are worked out.
            if (bMemoType == 3)
            {
                if (pFieldInfo.uiType == 16         // Memo
                    || pFieldInfo.uiType == 18      // Picture
                    || pFieldInfo.uiType == 19      // Blob
                    || pFieldInfo.uiType == 20)     // OLE
                {
                    pFieldInfo.Len = 10;
                }
            }
            // Offsets follow the order in which fields are added: each field starts at the current
            // record length, which then grows by its width. Open resets uiRecordLen to 1 first, so
            // the first field lands right after the flag byte.
            pFieldOffset[FieldCount] = uiRecordLen;
            uiRecordLen += pFieldInfo.Len;
            return base.AddField(pFieldInfo);
        }

        public override Boolean Append(Boolean bUnLockAll)
        {
            if (!GoCold())
            {
                return false;
            }

            if (fTrigger && !TriggerDo(4, 0, null))     // before append
            {
                return false;
            }

            if (fReadonly)
            {
                throw new DbfException(DbfErrorMessage.FileOpenReadonly, DataFileName);
            }

            if (lpdbPendingRel != null)
            {
                if (lpdbPendingRel.isScoped)           // Relation is Scoped.
                {
                    if (!ForceRel())
                    {
                        return false;
                    }
                }
                else
                {
                    lpdbPendingRel = null;
                }
            }
            // The file may not grow past 0x7fffffff bytes, because offsets are handled as Int32.
            // Example: with a 290-byte header, 100-byte records and 21474833 records, the next
            // record would end at 290 + 21474834 × 100 = 2147483690, which exceeds the limit and
            // throws.
            Int64 ullMaxPos = uiHeaderLen + (ulRecCount + 1) * uiRecordLen;
            if (ullMaxPos > 0x7fffffff)
            {
                throw new DbfException(string.Format("File {0} is too large.", DataFileName));
            }

            // A shared append takes the header lock (action 7), measures the file again and locks
            // the record number that is about to be created, so two handles cannot claim the same
            // slot. When a file lock or a lock on that number is already held, no further lock is
            // needed.
            if (fShared)
            {
                UInt32 ulNewRecNo;
                Boolean fResult = false;
                if (RawLock(7, 0))  /* Header Shared Lock */
                {
                    ulRecCount = CalcRecCount();
                    ulNewRecNo = ulRecCount + 1;
                    if (fFLocked || IsLocked(ulNewRecNo))
                    {
                        fResult = true;
                    }
                    else if (!_LockRecord(ulNewRecNo, ref fResult, bUnLockAll))
                    {
                        // If locking failed after reporting the lock as held, that record lock is
                        // released together with the header lock.
                        if (fResult)
                        {
                            UnlockRecord(ulNewRecNo);
                        }
                        RawLock(8, 0);
                        return false;
                    }
                }
                // This is also reached when the header lock itself failed, since fResult then
                // stays false. The header unlock does nothing in that case, because RawLock skips
                // it while fHeaderLocked is clear.
                if (!fResult)
                {
                    RawLock(8, 0);
                    throw new DbfException(DbfErrorMessage.ErrorAppendLock);
                }
            }

            // Builds the new record in memory with its autoincrement values assigned. Nothing is
            // written until GoCold, which writes the record at the new ulRecNo and marks the
            // header for rewriting.
            SetBlankRecord(1);
            fValidBuffer = fUpdateHeader = fRecordChanged = fAppend = fPositioned = true;
            ulRecCount++;
            ulRecNo = ulRecCount;
            fDeleted = fBof = fEof = fFound = false;
            // A new record is encrypted only when a key is set and the table has no memo fields.
            fEncrypted = pCryptKey != null && !fHasMemo;
            // In shared mode the record is written at once, while the header lock is still held,
            // so the file length grows before other handles measure it again. Only then is the
            // header lock released.
            if (fShared)
            {
                Boolean rc;
                rc = GoCold();
                RawLock(8, 0);
                return rc;
            }
            return true;
        }

        public override bool DeleteRec()
        {
            if (fTrigger && !TriggerDo(5, 0, null))     // before delete
            {
                return false;
            }
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }
            if (!fValidBuffer && !ReadRecord())
            {
                return false;
            }
            // With no current record there is nothing to delete, and the call still succeeds.
            if (!fPositioned)
            {
                return true;
            }
            // GoHot checks the read-only and lock rules once per edit; later changes to the same
            // buffer skip it because fRecordChanged is already set.
            if (!fRecordChanged && !GoHot())
            {
                return false;
            }
            // Only the flag byte changes in memory; the next GoCold writes it, and Pack later
            // drops every record marked this way.
            pRecord[0] = Convert.ToByte('*');
            fDeleted = true;
            return true;
        }

        public override Boolean Deleted()
        {
            Boolean fDeleted = false;
            _Deleted(ref fDeleted);
            return fDeleted;
        }

        internal override bool _Deleted(ref Boolean pDeleted)
        {
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }
            // The record is read first if needed, because ReadRecord sets fDeleted from the flag
            // byte of the buffer.
            if (!fValidBuffer && !ReadRecord())
            {
                return false;
            }
            pDeleted = fDeleted;
            return true;
        }

        public override Boolean Flush()
        {
            // Pending record edits and, if needed, the header are written first. The OS commit
            // runs only when the session has hard commit on, and only for files with unflushed
            // writes; each flag is cleared after its commit.
            Boolean rc = GoCold();
            if (rc && fUpdateHeader)
            {
                rc = WriteDBHeader();
            }
            // Without hard commit, Flush only writes the buffers through GoCold and WriteDBHeader,
            // and fDataFlush stays set.
            if (Session.setGetHardCommit())
            {
                if (rc)
                {
                    if (fDataFlush)
                    {
                        dbfHandler.Commit();
                        fDataFlush = false;
                    }

                    if (fHasMemo && memoHandler != null && fMemoFlush)
                    {
                        memoHandler.Commit();
                        fMemoFlush = false;
                    }
                }
            }
            return rc;
        }

        public override Boolean GetRec(Byte[] pBuffer)
        {
            // With a non-null buffer the current record is loaded first and copied into it. With
            // null, the method post-processes pRecord after a raw read from ReadRecord.
            if (pBuffer != null)
            {
                if (!fValidBuffer && !ReadRecord())
                {
                    return false;
                }
                rddFuncs.MemCopy(pBuffer, this.pRecord, (Int32)uiRecordLen);
            }
            else if (pRecord[0] == 'D' || pRecord[0] == 'E')
            {
                // The flag byte 'D' or 'E' marks an encrypted record. It is mapped to '*' or ' '
                // so that fDeleted reads correctly, and the remaining bytes are decrypted in place
                // when a type-1 key is set.
                fEncrypted = true;
                pRecord[0] = (Byte)((pRecord[0] == 'D') ? '*' : ' ');
                if (pCryptKey != null && bCryptType == 1)
                {
                    Session.DeCrypt(pRecord, 1, pRecord, 1, pCryptKey, uiRecordLen - 1);
                }
            }
            else
            {
                fEncrypted = false;
            }
            return true;
        }


        public override Boolean GetValue(UInt32 uiIndex, ref Object pItem)
        {
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }
            if (!fValidBuffer && !ReadRecord())
            {
                return false;
            }
            Boolean fOutVar = false;

            // uiIndex arrives one-based and is made zero-based here. The value is decoded straight
            // from pRecord at the field's offset, by uiType.
            uiIndex--;
            DbfFieldInfo pField = Fields[(Int32)uiIndex];
            switch (pField.uiType)
            {
                case 1:     // Character
                    // Binary character fields return a copy of the bytes; all other character
                    // fields are decoded with the table Encoder, trailing spaces included.
                    if ((pField.Flags & DbfFieldFlags.Binary) != 0)
                    {
                        var pData = new Byte[pField.Len];
                        Array.Copy(pRecord, pFieldOffset[(Int32)uiIndex], pData, 0, (Int32)pField.Len);
                        pItem = pData;
                    }
                    else
                    {
                        pItem = Encoder.GetString(pRecord, (Int32)(pFieldOffset[(Int32)uiIndex]), (Int32)(pField.Len));
                    }
                    break;

                case 2:     // Logical
                    // 'T', 't', 'Y' and 'y' are true; any other byte, including the space of a
                    // blank record, is false.
                    pItem = (pRecord[pFieldOffset[(Int32)uiIndex]] == 'T' || pRecord[pFieldOffset[(Int32)uiIndex]] == 't' || pRecord[pFieldOffset[(Int32)uiIndex]] == 'Y' || pRecord[pFieldOffset[(Int32)uiIndex]] == 'y');
                    break;

                case 3:     // Date
                    // 3- and 4-byte dates hold the Julian day PutValue stores; a blank (zero) day
                    // returns DateTime.MinValue, the same as a blank text date.
                    if (pField.Len == 3)
                    {
                        Int32 lDate = rddFuncs.ToInt(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], 3);
                        pItem = (lDate != 0) ? rddFuncs.ToDateTime(lDate, 0) : DateTime.MinValue;
                    }
                    else if (pField.Len == 4)
                    {
                        Int32 lDate = rddFuncs.ToInt(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], 4);
                        pItem = (lDate != 0) ? rddFuncs.ToDateTime(lDate, 0) : DateTime.MinValue;
                    }
                    else if (pField.Len == 8)
                    {
                        // Text dates are trimmed, and an 8-character value with nulls in it has
                        // them turned into spaces and is trimmed again. Anything that is not 8
                        // characters long, such as a blank date, returns DateTime.MinValue.
                        String szDate = Encoder.GetString(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], (Int32)(pField.Len)).Trim();
                        if (szDate.Length == 8 && szDate.IndexOf('\0') != -1)
                        {
                            szDate = szDate.Replace('\0', ' ').Trim();
                        }
                        if (szDate.Length == 8)
                        {
                            pItem = rddFuncs.ToDateTime(szDate);
                        }
                        else
                        {
                            pItem = DateTime.MinValue;
                        }
                    }
                    else
                    {
                        throw new DbfException(string.Format("Error Date field {1} type='{2}' len={0}.", pField.Len, pField.Name, pField.InternalType));
                    }
                    break;

                case 21:    // 4 byte time
                    // Milliseconds since midnight, returned as that time of day on DateTime.MinValue.
                    pItem = DateTime.MinValue.AddMilliseconds(rddFuncs.ToInt(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], 4));
                    break;

                case 8:     // Time
                case 9:     // TimeStamp
                case 10:    // ModTime
                    // Two 32-bit words: the date value at the offset and the time at offset + 4. A
                    // zero date word returns DateTime.MinValue, whatever the time word holds.
                    Int32 iValue = rddFuncs.ToInt(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], 4);
                    Int32 iTime = rddFuncs.ToInt(pRecord, (Int32)pFieldOffset[(Int32)uiIndex] + 4, 4);
                    if (iValue != 0)
                    {
                        pItem = rddFuncs.ToDateTime(iValue, iTime);
                    }
                    else
                    {
                        pItem = DateTime.MinValue;
                    }
                    break;

                case 6:     // Integer
                case 11:    // Row version
                case 12:    // AutoInc
                case 13:    // Currency
                    // With decimals, the stored integer goes through NumDecConv with the decimal
                    // count, so the caller gets the scaled number. Reads are signed: a 2-byte
                    // field holding 0xFFFF gives −1.
                    if (pField.Dec != 0)
                    {
                        Double ulValue;
                        switch (pField.Len)
                        {
                            case 1:
                                ulValue = (SByte)pRecord[pFieldOffset[(Int32)uiIndex]];
                                break;

                            case 2:
                                ulValue = (Int16)rddFuncs.GetLEUInt16(pRecord, (Int32)pFieldOffset[(Int32)uiIndex]);
                                break;

                            case 3:
                                ulValue = rddFuncs.GetLEInt24(pRecord, (Int32)pFieldOffset[(Int32)uiIndex]);
                                break;

                            case 4:
                                ulValue = (Int32)rddFuncs.GetLEUint32(pRecord, (Int32)pFieldOffset[(Int32)uiIndex]);
                                break;

                            case 8:
                                ulValue = rddFuncs.GetLEInt64(pRecord, (Int32)pFieldOffset[(Int32)uiIndex]);
                                break;

                            // Widths other than 1, 2, 3, 4 and 8 set fOutVar, which ends in
                            // DbfException after the switch.
                            default:
                                ulValue = 0;
                                fOutVar = true;
                                break;
                        }
                        pItem = rddFuncs.NumDecConv(ulValue, (Int32)pField.Dec);
                    }
                    else
                    {
                        switch (pField.Len)
                        {
                            case 1:
                                pItem = (Int32)(SByte)pRecord[pFieldOffset[(Int32)uiIndex]];
                                break;

                            case 2:
                                pItem = (Int32)(Int16)rddFuncs.ToInt(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], 2);
                                break;

                            case 3:
                                pItem = rddFuncs.GetLEInt24(pRecord, (Int32)pFieldOffset[(Int32)uiIndex]);
                                break;

                            case 4:
                                pItem = rddFuncs.ToInt(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], 4);
                                break;

                            case 8:
                                pItem = rddFuncs.GetLEInt64(pRecord, (Int32)pFieldOffset[(Int32)uiIndex]);
                                break;

                            default:
                                fOutVar = true;
                                break;
                        }
                    }
                    break;

                case 7:     // Double
                case 14:
                    pItem = BitConverter.ToDouble(pRecord, (Int32)pFieldOffset[(Int32)uiIndex]);
                    break;

                case 4:     // Numeric
                case 5:     // Float
                    // Numeric text is trimmed and nulls become '0'. Empty text gives 0, and text
                    // holding '*' without a '.', which is what PutValue writes when formatting
                    // fails, also gives 0. Text without a '.' gives an Int32 when it is in range
                    // and a Double otherwise; text with a '.' gives a Double. Examples: '   123' →
                    // 123, ' 12.50' → 12.5.
                    String szNum = Encoder.GetString(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], (Int32)(pField.Len)).Trim();
                    if (szNum.IndexOf('\0') != -1)
                    {
                        szNum = szNum.Replace('\0', '0').Trim();
                    }
                    if (szNum.Length == 0)
                    {
                        pItem = 0;
                    }
                    else if (szNum.IndexOf('.') == -1)
                    {
                        if (szNum.IndexOf('*') != -1)
                        {
                            pItem = 0;
                        }
                        else
                        {
                            Double value = Double.Parse(szNum, _NumberFormat);
                            // The range check is strict, so exactly Int32.MaxValue or
                            // Int32.MinValue comes back as a Double.
                            if (value > Int32.MinValue && value < Int32.MaxValue)
                            {
                                pItem = Convert.ToInt32(value);
                            }
                            else
                            {
                                pItem = value;
                            }
                        }
                    }
                    else
                    {
                        pItem = Double.Parse(szNum, _NumberFormat);
                    }
                    break;

                case 17:
                    throw new DbfNotImplementedException(DbfErrorMessage.ErrorAnyDataType);

                default:
                    fOutVar = true;
                    break;
            }

            if (fOutVar)
            {
                throw new DbfException(string.Format("Invalid data type field {0} type='{1}'.", pField.Name, pField.InternalType));
            }

            // If the field has the NULL flag set, overrite the pItem with a null value.
            uiIndex = this.uNullFlagField;
            // A nullable field's bNullPos is its bit number in the hidden null-flag field, low bit
            // of the first byte first; a set bit turns the value into null. A null-flag field
            // index of 0 skips the check.
            if (uiIndex != 0 && (pField.Flags & DbfFieldFlags.Nullable) != 0 && (pRecord[pFieldOffset[(Int32)uiIndex] + (pField.bNullPos >> 3)] & (1 << (pField.bNullPos & 7))) != 0)
            {
                pItem = null;
            }

            if (fTrigger && !TriggerDo(10, uiIndex + 1, pItem))     // after retrieve
            {
                return false;
            }
            return true;
        }

        internal virtual bool GoCold()
        {
            // Does nothing unless the buffer has changed. Stamp fields are filled just before the
            // write, so every write carries a fresh stamp and row version.
            if (fRecordChanged)
            {
                if (fTrigger)
                {
                    DBRELINFO pRelInfo = lpdbPendingRel;
                    lpdbPendingRel = null;
                    TriggerDo(3, 0, null);      // before update
                    lpdbPendingRel = pRelInfo;
                }
                if (fModStamp)
                {
                    UpdateStampFields();
                }
                if (!WriteRecord())
                {
                    return false;
                }
                // The first write of an appended record is what extends the file, so the header
                // must then be rewritten with the new count.
                if (fAppend)
                {
                    fUpdateHeader = true;
                    fAppend = false;
                }
                // Shared tables rewrite the header at once so other handles see the new count;
                // exclusive tables leave it to Flush or Close, through fUpdateHeader.
                if (fShared && fUpdateHeader)
                {
                    return WriteDBHeader();
                }
            }
            return true;
        }

        protected virtual Boolean GoHot()
        {
            // Called before the first change to a buffer. Read-only handles throw, and shared
            // handles must hold a file lock or a lock on this record. Success only sets
            // fRecordChanged and writes nothing.
            if (fReadonly)
            {
                throw new DbfException(DbfErrorMessage.FileOpenReadonly, DataFileName);
            }
            if (fShared && !fFLocked && !IsLocked(ulRecNo))
            {
                throw new DbfException(DbfErrorMessage.RecordNotLocked, DataFileName);
            }
            fRecordChanged = true;
            return true;
        }

        public override bool PutRec(Byte[] pBuffer)
        {
            // With a buffer, its bytes replace pRecord after the same positioning and lock checks
            // as any other edit, and the flag bytes 'D' and 'E' are mapped back to '*' and ' '.
            // With null, pRecord is written to disk at ulRecNo.
            if (pBuffer != null)
            {
                if (lpdbPendingRel != null && !ForceRel())
                {
                    return false;
                }
                if (!fPositioned)
                {
                    return true;
                }
                if (!fRecordChanged && !GoHot())
                {
                    return false;
                }
                rddFuncs.MemCopy(pRecord, pBuffer, (Int32)uiRecordLen);
                if (pRecord[0] == Convert.ToByte('D') || pRecord[0] == Convert.ToByte('E'))
                {
                    if (!fHasMemo)
                    {
                        fEncrypted = true;
                    }
                    pRecord[0] = (pRecord[0] == Convert.ToByte('D')) ? Convert.ToByte('*') : Convert.ToByte(' ');
                }
                fDeleted = pRecord[0] == Convert.ToByte('*');
            }
            else
            {
                // pData starts as the record buffer itself. When a type-1 key is set and the
                // record is encrypted, the encrypted bytes go into a new array, so pRecord stays
                // readable after the write.
                Byte[] pData = pRecord;
                if (pCryptKey != null)
                {
                    if (bCryptType == 1 && !fHasMemo)
                    {
                        fEncrypted = true;
                    }
                    if (bCryptType == 1 && fEncrypted)
                    {
                        pData = new Byte[uiRecordLen];
                        // Encrypted records carry 'D' or 'E' in place of '*' or ' ' so GetRec can
                        // recognise them; the key covers every byte after the flag.
                        pData[0] = Convert.ToByte(fDeleted ? 'D' : 'E');
                        sxcrypt.sxEnCrypt(pRecord, 1, pData, 1, pCryptKey, uiRecordLen - 1);
                    }
                }
                // Same offset rule as ReadRecord: header + (n − 1) × record length.
                dbfHandler.WriteBytes((Int32)uiHeaderLen + ((Int32)ulRecNo - 1) * (Int32)uiRecordLen, pData, 0, (Int32)uiRecordLen);
                pData = null;
            }
            return true;
        }

        public override Boolean PutValue(UInt32 uiIndex, Object pItem)
        {
            // Triggers allowed.
            if (fTrigger && !TriggerDo(9, uiIndex, pItem))    // before assign, uiIndex still 1 based.
            {
                return false;
            }
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }
            if (!fValidBuffer && !ReadRecord())
            {
                return false;
            }
            if (!fPositioned)
            {
                return true;
            }
            if (!fRecordChanged && !GoHot())
            {
                return false;
            }
            UInt32 ulSize;
            DbfFieldInfo pField;
            Byte[] pBuffer;
            Boolean fOutVar = false;

            // uiIndex is one-based. Memo, picture, blob and OLE fields are rejected here, because
            // only their block reference is stored in the record.
            uiIndex--;
            pField = Fields[(Int32)uiIndex];
            if (pField.uiType == 16 || pField.uiType == 18          // Memo, Picture
                || pField.uiType == 19 || pField.uiType == 20)      // Blob, OLE
            {
                throw new DbfException(DbfErrorMessage.ErrorDataType, DataFileName);
            }

            if (pItem is String)
            {
                // Text longer than the field is cut to the field width, and shorter text is padded
                // with spaces: 'ABC' in C(5) is stored as 'ABC  '.
                if (pField.uiType == 1)         // Character
                {
                    Byte[] bText = Encoder.GetBytes((String)pItem);
                    ulSize = (UInt32)bText.Length;
                    if (ulSize > pField.Len)
                    {
                        ulSize = pField.Len;
                    }
                    rddFuncs.MemCopy(pRecord, (Int32)pFieldOffset[(Int32)uiIndex],
                        bText, 0, (Int32)ulSize);
                    rddFuncs.MemSet(pRecord, (Int32)(pFieldOffset[(Int32)uiIndex] + ulSize), Convert.ToByte(32), (Int32)(pField.Len - ulSize));
                }
                else
                {
                    throw new DbfException(DbfErrorMessage.ErrorDataType, DataFileName);
                }
            }
            else if (pItem is DateTime)
            {
                // Dates follow the field width: 3 or 4 bytes store DateEncode's integer
                // little-endian, while 8 bytes store the text from DateStrPut, the form GetValue
                // parses back.
                if (pField.uiType == 3)                 // Date: store Long Integer: 3,4 or 8 byte.
                {
                    if (pField.Len == 3)
                    {
                        Int32 iDate = rddFuncs.DateEncode((DateTime)pItem);
                        rddFuncs.PutLEUInt24(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], iDate);
                    }
                    else if (pField.Len == 4)
                    {
                        Int32 iDate = rddFuncs.DateEncode((DateTime)pItem);
                        rddFuncs.PutLEUInt32(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], iDate);
                    }
                    else
                    {
                        Byte[] bDate = new Byte[8];
                        rddFuncs.DateStrPut(bDate, (DateTime)pItem);
                        rddFuncs.MemCopy(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], bDate, 0, 8);
                    }
                }
                else if (pField.uiType == 8)                  // Time: store date and time.
                {
                    // Time and TimeStamp fields store DateEncode at the offset and TimeEncode at
                    // offset + 4, the two-word layout GetValue reads back.
                    Int32 iDate = rddFuncs.DateEncode((DateTime)pItem);
                    rddFuncs.PutLEUInt32(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], iDate);
                    iDate = rddFuncs.TimeEncode((DateTime)pItem);
                    rddFuncs.PutLEUInt32(pRecord, (Int32)pFieldOffset[(Int32)uiIndex] + 4, iDate);
                }
                else if (pField.uiType == 9)                  // TimeStamp
                {
                    Int32 iDate = rddFuncs.DateEncode((DateTime)pItem);
                    rddFuncs.PutLEUInt32(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], iDate);
                    iDate = rddFuncs.TimeEncode((DateTime)pItem);
                    rddFuncs.PutLEUInt32(pRecord, (Int32)pFieldOffset[(Int32)uiIndex] + 4, iDate);
                }
                else if (pField.uiType == 17 && pField.Len == 3)
                {
                    rddFuncs.SixDateToInt24(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], (DateTime)pItem);
                }
                else
                {
                    throw new DbfException(DbfErrorMessage.ErrorDataType, DataFileName);
                }
            }
            else if (rddFuncs.ObjectIsNumber(pItem))
            {
                if (pField.uiType == 4 || pField.uiType == 5)      // Numeric, Float
                {
                    // ConvertNumericToPaddedString formats the value into Len + 1 bytes and the
                    // first Len are copied. When it reports failure, the field is filled with '*',
                    // which GetValue reads back as 0.
                    pBuffer = new Byte[pField.Len + 1];
                    if (rddFuncs.ConvertNumericToPaddedString(pBuffer, 0,
                        pItem, (Int32)pField.Len, (Int32)pField.Dec))
                    {
                        rddFuncs.MemCopy(pRecord, (Int32)pFieldOffset[(Int32)uiIndex],
                            pBuffer, 0, (Int32)pField.Len);
                    }
                    else
                    {
                        rddFuncs.MemSet(pRecord, (Int32)pFieldOffset[(Int32)uiIndex],
                            Convert.ToByte('*'), (Int32)pField.Len);
                    }
                }
                else if (pField.uiType == 6)        // Integer
                {
                    Int64 lValue;
                    Double dValue;
                    Int32 iLimitSize;
                    // iLimitSize is the smallest byte width that holds the value, or 99 when a
                    // Double is outside the Int64 range. A value that needs more bytes than the
                    // field has throws. Example: 300 needs 2 bytes, so it fits I(2) but not I(1).
                    if (pField.Dec != 0)
                    {
                        dValue = rddFuncs.NumDecConv(Convert.ToDouble(pItem), -(Int32)pField.Dec);
                        lValue = (Int64)dValue;
                        if (!rddFuncs.DoubleLimitInt64(dValue))
                        {
                            iLimitSize = 99;
                        }
                        else
                        {
                            iLimitSize = rddFuncs.LimitInt8(lValue) ? 1 : rddFuncs.LimitInt16(lValue) ? 2
                                : rddFuncs.LimitInt24(lValue) ? 3 : rddFuncs.LimitInt32(lValue) ? 4 : 8;
                        }
                    }
                    else if (pItem is Double)
                    {
                        dValue = Convert.ToDouble(pItem);
                        lValue = (Int64)dValue;
                        if (!rddFuncs.DoubleLimitInt64(dValue))
                        {
                            iLimitSize = 99;
                        }
                        else
                        {
                            iLimitSize = rddFuncs.LimitInt8(lValue) ? 1 : rddFuncs.LimitInt16(lValue) ? 2
                                : rddFuncs.LimitInt24(lValue) ? 3 : rddFuncs.LimitInt32(lValue) ? 4 : 8;
                        }
                    }
                    else
                    {
                        lValue = Convert.ToInt64(pItem);
                        dValue = lValue;
                        iLimitSize = rddFuncs.LimitInt8(lValue) ? 1 : rddFuncs.LimitInt16(lValue) ? 2
                            : rddFuncs.LimitInt24(lValue) ? 3 : rddFuncs.LimitInt32(lValue) ? 4 : 8;
                    }
                    if (iLimitSize > (Int32)pField.Len)
                    {
                        throw new DbfException(DbfErrorMessage.DataWidthInvalid);
                    }
                    switch (pField.Len)
                    {
                        case 1:
                            pRecord[(Int32)pFieldOffset[(Int32)uiIndex]] = (Byte)lValue;
                            break;

                        case 2:
                            rddFuncs.PutLEUint16(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], (Int16)lValue);
                            break;

                        case 3:
                            rddFuncs.PutLEUInt24(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], (Int32)lValue);
                            break;

                        case 4:
                            rddFuncs.PutLEUInt32(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], (Int32)lValue);
                            break;

                        case 8:
                            rddFuncs.PutLEUInt64(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], lValue);
                            break;

                        default:
                            throw new DbfException(DbfErrorMessage.ErrorDataType);
                    }
                }
                else if (pField.uiType == 7)                // Double: store Double.
                {
                    rddFuncs.PutLEDouble(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], Convert.ToDouble(pItem));
                }
                else if (pField.uiType == 17 && pField.Len == 4)
                {
                    // Width-4 fields of uiType 17 take a 32-bit integer that must pass the Int32
                    // range check; everything else throws DbfException.
                    Int32 iValue = Convert.ToInt32(pItem);
                    if (pItem is Double ? rddFuncs.DoubleLimitInt32(Convert.ToDouble(pItem)) : rddFuncs.LimitInt32(iValue))
                    {
                        rddFuncs.PutLEUInt32(pRecord, (Int32)pFieldOffset[(Int32)uiIndex], iValue);
                    }
                    else
                    {
                        throw new DbfException(DbfErrorMessage.DataWidthInvalid);
                    }
                }
                else
                {
                    throw new DbfException(DbfErrorMessage.ErrorDataType);
                }
            }
            else if (pItem is Boolean)
            {
                if (pField.uiType == 2)                     // Logical: store Boolean.
                {
                    // Logical values are stored as 'T' or 'F', both of which GetValue maps back to
                    // the same Boolean.
                    pRecord[(Int32)pFieldOffset[(Int32)uiIndex]] = Convert.ToByte(((Boolean)pItem) ? 'T' : 'F');
                }
                else
                {
                    throw new DbfException(DbfErrorMessage.ErrorDataType);
                }
            }
            else
            {
                throw new DbfException(DbfErrorMessage.ErrorDataType);
            }

            if (fOutVar)
            {
                throw new DbfException(DbfErrorMessage.ErrorDataType);
            }
            return true;
        }

        internal Boolean Recall()       // DBFRECALL
        {
            if (fTrigger && !TriggerDo(6, 0, null))     // before recall
            {
                return false;
            }
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }
            if (!fValidBuffer && !ReadRecord())
            {
                return false;
            }
            if (!fPositioned)
            {
                return true;
            }
            if (!fRecordChanged && !GoHot())
            {
                return false;
            }

            // Clears the deletion flag in the buffer only; the next GoCold writes it.
            pRecord[0] = Convert.ToByte(' ');
            fDeleted = false;
            return true;
        }

        public virtual UInt32 RecCount
        {
            get
            {
                UInt32 ulRecCount = 0;
                _RecCount(ref ulRecCount);
                return ulRecCount;
            }
        }

        internal override bool _RecCount(ref UInt32 pRecCount)
        {
            // Shared tables always measure the file, so the count includes appends made by other
            // handles.
            if (fShared)
            {
                ulRecCount = CalcRecCount();
            }
            pRecCount = ulRecCount;
            return true;
        }

        public override UInt32 RecNo()
        {
            UInt32 ulRecNo = 0;
            _RecNo(ref ulRecNo);
            return ulRecNo;
        }

        internal override bool _RecNo(ref UInt32 ulRecNo)
        {
            // A pending relation is resolved first, because resolving it may move this area to
            // another record.
            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }
            ulRecNo = this.ulRecNo;
            return true;
        }

        public override Boolean SetFieldExtent(UInt32 uiFieldExtent) // SELF_SETFIELDEXTENT
        {
            if (!base.SetFieldExtent(uiFieldExtent))
            {
                return false;
            }

            // An extent of 0 keeps the existing array. Otherwise the array is made one slot larger
            // than the extent.
            if (uiFieldExtent > 0) // Set Field Extent.
            {
                pFieldOffset = new UInt32[uiFieldExtent + 1];
            }
            return true;
        }

        public override Boolean Close() // DBFCLOSE
        {
            if (fTrigger && !TriggerDo(11, 0, null))    // before table close
            {
                return false;
            }
            lpdbPendingRel = null;

            // Order matters here: edits are written, locks released and the header rewritten while
            // the handle is still open, and only after that are the files closed.
            if (dbfHandler != null)
            {
                GoCold();
                UnLock(0);
                if (fUpdateHeader)
                {
                    WriteDBHeader();
                }
                if (Session.setGetHardCommit())
                {
                    Flush();
                }
            }
            base.Close();

            if (this.dbfHandler != null)
            {
                this.dbfHandler.Close();
                // Temporary tables have their files deleted after closing.
                if (fTemporary)
                {
                    dbfHandler.Delete();
                }
                dbfHandler = null;
            }

            if (this.fHasMemo && this.memoHandler != null)
            {
                this.memoHandler.Close();
                if (fTemporary)
                {
                    memoHandler.Delete();
                }
                memoHandler = null;
            }

            // Every cached value is reset so the same object can open or create another table.
            // LockType goes back to Noset so the next open asks Info 128 again.
            fTemporary = false;
            pFieldOffset = null;
            Fields.Clear();
            pRecord = null;

            if (pCryptKey != null)
            {
                pCryptKey = null;
            }
            DataFileName = null;
            MemoFileName = null;

            LockType = DBFLockScheme.Noset;
            this.fHasMemo = false;
            this.fHasTags = false;
            fPositioned = false;
            TableType = DBFTableType.None;
            uiHeaderLen = 0;
            uiRecordLen = 0;
            ulRecNo = 0;
            ulRecCount = 0;
            bMemoType = DBFMemoType.None;
            _uiMemoVersion = 0;
            uiMemoBlockSize = 0;
            this.Header = null;
            uiFieldExtent = 0;

            this.valResult = 0;

            if (fTrigger)
            {
                TriggerDo(12, 0, null);     // after table close
                fTrigger = false;
            }

            return true;
        }

        public Boolean Create(String szFileName, List<DbfFieldInfo> pStruct, DbfCodePage codePage, VersionDbfTable dbfType)
        {
            // Always creates an exclusive, writable table. The name may lack an extension, which
            // _Create adds when the session asks for default extensions.
            DBOPENINFO pInfo = new DBOPENINFO();
            pInfo.abName = szFileName;
            pInfo.fShared = false;
            pInfo.fReadonly = false;
            pInfo.CodePageId = codePage;
            pInfo.lpdbHeader = null;
            return _Create(pInfo, pStruct, dbfType);
        }

        private Boolean _Create(DBOPENINFO pCreateInfo, List<DbfFieldInfo> pStruct, VersionDbfTable dbfType) // DBFCREATE
        {
            Boolean rc = true;
            Int32 iEofPos, i;
            Boolean fDirectory;
            String szFileName = "";
            List<DBFFIELD> pFieldHeaders;
            Byte[] bBlank = null;
            Object ulValue = null;

            // Steps run in this order: field list, file name, table type, lock scheme and memo
            // type, then the file itself, header and descriptors, memo file, base open, and
            // finally a move to the top.
            if (!CreateFields(pStruct))
            {
                return false;
            }
            lpdbOpenInfo = pCreateInfo;
            if (!fTemporary)
            {
                FNAME fname = new FNAME(pCreateInfo.abName);
                // An extension is added only when the name has none and the session setting asks
                // for it. Info 9 supplies it through RddInfo 5, which gives '.dbf' unless another
                // extension was set.
                if (String.IsNullOrEmpty(fname.szExtension) && Session.setGetDefExtension())
                {
                    ulValue = null;
                    if (!Info(9, ref ulValue))      // table extension
                    {
                        lpdbOpenInfo = null;
                        return false;
                    }
                    fname.szExtension = (String)ulValue;
                    szFileName = fname.FNameMerge();
                }
                else
                {
                    szFileName = pCreateInfo.abName;
                }
                fname = null;
            }

            ulValue = false;
            // When RddInfo 37 reports true, fDirectory skips creating the data file and writing
            // the header, and fHasMemo is switched on later.
            fDirectory = (RddInfo(RddNode, 37, pCreateInfo.ulConnection, ref ulValue)
                && (Boolean)ulValue);
            // An explicit version overrides any table type already set; any version other than
            // Auto, VisualFoxPro or CliperCA throws.
            if (dbfType != VersionDbfTable.Default)
            {
                if (dbfType == VersionDbfTable.VisualFoxPro)
                {
                    TableType = DBFTableType.VisualFox;
                }
                else if (dbfType == VersionDbfTable.CliperCA)
                {
                    TableType = DBFTableType.Clipper;
                }
                else
                {
                    throw new DbfException(string.Format("Invalid version '{0}' dbf in Create.", dbfType));
                }
            }

            // With no type set, Info 136 supplies one, and while no file is open that is the
            // driver default.
            if (TableType == DBFTableType.None)
            {
                ulValue = 0;
                if (!Info(136, ref ulValue))        // table type
                {
                    lpdbOpenInfo = null;
                    return false;
                }
                TableType = (Int32)ulValue;
            }

            // A lock scheme that is still Noset after Info 128 falls back to scheme 1.
            if (LockType == DBFLockScheme.Noset)
            {
                ulValue = 0;
                if (!Info(128, ref ulValue))        // lock scheme
                {
                    lpdbOpenInfo = null;
                    return false;
                }
                LockType = (Int32)ulValue;
                if (LockType == DBFLockScheme.Noset)
                {
                    LockType = 1;
                }
            }

            // Visual FoxPro tables use memo type 2 unless fDirectory is set. Other tables ask Info
            // 133, which this class answers with 0.
            if (TableType == DBFTableType.VisualFox && !fDirectory)
            {
                bMemoType = 2;
            }
            else if (bMemoType == DBFMemoType.None)
            {
                ulValue = 0;
                if (!Info(133, ref ulValue))        // memo type
                {
                    lpdbOpenInfo = null;
                    return false;
                }
                bMemoType = (Int32)ulValue;
            }

            bCryptType = 0;
            ulValue = null;
            // The 16-bit header length must hold 32 bytes per field, plus the 32-byte header, plus
            // the tail (264 bytes for Visual FoxPro, otherwise 2). 2046 fields give 65472 + 34 =
            // 65506, which fits; 2047 give 65538, which throws.
            if (FieldCount * 32 + 32 + (TableType == DBFTableType.VisualFox ? 264 : 2) > 0xffff)
            {
                throw new DbfException(string.Format("Error data widh falure {0}", pCreateInfo.abName));
            }
            if (!fDirectory)
            {
                // Any existing file with this name is deleted and replaced by an empty file before
                // Win32File opens it.
                if (File.Exists(szFileName))
                {
                    File.Delete(szFileName);
                }
                FileStream fs = File.Create(szFileName);
                fs.Close();
                dbfHandler = new Win32File(szFileName, pCreateInfo.fShared, pCreateInfo.fReadonly);
                if (fTemporary)
                {
                    dbfHandler.Temporary = true;
                }
                if (dbfHandler == null)
                {
                    lpdbOpenInfo = null;
                    return false;
                }
            }

            DataFileName = szFileName;
            // iEofPos counts the descriptors plus the tail, and uiHeaderLen later becomes 32 +
            // iEofPos. Five fields in a table that is not Visual FoxPro give 5 × 32 + 2 = 162, so the
            // header length is 194.
            iEofPos = FieldCount * 32 + (TableType == DBFTableType.VisualFox ? 264 : 2);
            this.fHasMemo = false;
            // Offsets restart after the flag byte. bFlagCount counts the bit positions that Visual
            // FoxPro nullable and 'Q' fields need in the hidden flag field.
            uiRecordLen = 1;
            bFlagCount = 0;

            pFieldHeaders = new List<DBFFIELD>();
            for (i = 0; i < FieldCount; i++)
            {
                DbfFieldInfo pField = this.Fields[i];
                DBFFIELD pFieldHeader = new DBFFIELD();
                pFieldHeaders.Add(pFieldHeader);
                pFieldHeader.Name = pField.Name;
                pFieldOffset[i] = uiRecordLen;

                if (TableType == DBFTableType.VisualFox)
                {
                    // Visual FoxPro descriptors also store the field's offset in Reserved1.
                    rddFuncs.PutLEUint16(pFieldHeader.Reserved1, (Int16)uiRecordLen);
                }
                pFieldHeader.FieldFlags = pField.Flags;
                switch (pField.uiType)
                {
                    case 1:         // Character data type.
                        pFieldHeader.Type = 'C';
                        // Character widths over 255 are split: the low byte goes in Len and the
                        // high byte in Dec, which Open joins again. Width 300 is stored as Len 44
                        // and Dec 1.
                        pFieldHeader.Len = pField.Len & 0xff;
                        pFieldHeader.Dec = pField.Len >> 8;
                        uiRecordLen += pField.Len;
                        break;

                    case 2:         // Logical data type.
                        pFieldHeader.Type = 'L';
                        pFieldHeader.Len = 1;
                        uiRecordLen++;
                        break;

                    case 16:       // Memo data type.
                        pFieldHeader.Type = 'M';
                        // Memo fields keep width 4 only when the memo type is not 3; any other
                        // width becomes the 10-byte form.
                        if (pField.Len != 4 || bMemoType == 3)
                        {
                            pField.Len = 10;
                        }
                        pFieldHeader.Len = pField.Len;
                        uiRecordLen += pField.Len;
                        this.fHasMemo = true;
                        break;

                    case 19:       // Blob data type.
                        throw new DbfNotImplementedException("Not Implemented Blob data type.");

                    case 18:          // Picture data type.
                        throw new DbfNotImplementedException("Not Implemented Picture data type.");

                    case 20:       // OLE data type.
                        pFieldHeader.Type = 'G';
                        if (pField.Len != 4 || bMemoType == 3)
                        {
                            pField.Len = 10;
                        }
                        pFieldHeader.Len = pField.Len;
                        pFieldHeader.FieldFlags |= DbfFieldFlags.Binary;
                        uiRecordLen += pField.Len;
                        this.fHasMemo = true;
                        break;

                    case 17:
                        throw new DbfNotImplementedException("Not Implemented any data type.");

                    case 3:           // Date data type.
                        pFieldHeader.Type = 'D';
                        // Dates keep the binary widths 3 and 4; every other width becomes 8-byte
                        // text.
                        if (pField.Len != 3 && pField.Len != 4)
                        {
                            pField.Len = pFieldHeader.Len = 8;
                        }
                        else
                        {
                            pFieldHeader.Len = pField.Len;
                        }
                        uiRecordLen += pField.Len;
                        break;

                    case 4:        // Numeric data type.
                        pFieldHeader.Type = 'N';
                        pFieldHeader.Len = pField.Len;
                        pFieldHeader.Dec = pField.Dec;
                        uiRecordLen += pField.Len;
                        break;

                    case 5:  // Float data type.
                        pFieldHeader.Type = 'F';
                        pFieldHeader.Len = pField.Len;
                        pFieldHeader.Dec = pField.Dec;
                        uiRecordLen += pField.Len;
                        break;

                    case 7:       // Double data type.
                    case 14:
                        pFieldHeader.Type = 'B';
                        pField.Len = 8;
                        pFieldHeader.Len = pField.Len;
                        pFieldHeader.Dec = pField.Dec;
                        uiRecordLen += pField.Len;
                        break;

                    case 6:       // Integer data type.
                    case 13:      // Currency data type.
                        // Integer and currency fields are stored as 'I', except an 8-byte field
                        // with 4 decimals in Visual FoxPro, which is stored as 'Y'. A width of
                        // 0, or over 4 but not 8, becomes 4.
                        pFieldHeader.Type = (TableType == DBFTableType.VisualFox && pField.Len == 8 && pField.Dec == 4) ? 'Y' : 'I';
                        if ((pField.Len > 4 && pField.Len != 8) || pField.Len == 0)
                        {
                            pField.Len = 4;
                        }
                        pFieldHeader.Len = pField.Len;
                        pFieldHeader.Dec = pField.Dec;
                        uiRecordLen += pField.Len;
                        break;

                    case 8:           // Time data type.
                    case 21:
                        pFieldHeader.Type = 'T';
                        // Time fields keep a width of 4; any other width becomes 8 and is flagged
                        // binary.
                        if (pField.Len != 4)
                        {
                            pField.Len = 8;
                            pFieldHeader.FieldFlags |= DbfFieldFlags.Binary;
                        }
                        pFieldHeader.Len = pField.Len;
                        uiRecordLen += pField.Len;
                        break;

                    case 9:           // TimeStamp data type.
                        throw new DbfNotImplementedException("Not Implemented TimeStamp data type.");

                    case 10:           // ModTime data type.
                        throw new DbfNotImplementedException("Not Implemented ModTime data type.");

                    case 11:           // Row version data type.
                        throw new DbfNotImplementedException("Not Implemented RowVersion data type.");

                    case 12:          // AutoIncrement data type.
                        throw new DbfNotImplementedException("Not Implemented AutoInc data type.");

                    case 15:
                        pFieldHeader.Type = 'Q';
                        pFieldHeader.Len = pField.Len;
                        // 'Q' fields split their width into Len and Dec the same way character
                        // fields do.
                        pFieldHeader.Dec = pField.Len >> 8;
                        uiRecordLen += pField.Len;
                        break;

                    default:
                        throw new DbfException(string.Format("Data Type Error {0} '{1}' in create {2}",
                            pField.Name, pField.uiType, pCreateInfo.abName));
                }

                // Autoincrement fields start with Step 1 in their descriptor, and hidden fields
                // are counted in uiFieldHidden.
                if ((pFieldHeader.FieldFlags & DbfFieldFlags.Autoinc) != 0)
                {
                    fAutoInc = true;
                    pFieldHeader.Step = 1;
                }
                else if ((pFieldHeader.FieldFlags & DbfFieldFlags.Hidden) != 0)
                {
                    uiFieldHidden++;
                }

                // In Visual FoxPro tables each nullable field and each 'Q' field takes the next
                // bit position in the hidden flag field.
                if (TableType == DBFTableType.VisualFox)
                {
                    if ((pFieldHeader.FieldFlags & DbfFieldFlags.Nullable) != 0)
                    {
                        pField.bNullPos = bFlagCount++;
                    }
                    if (pField.uiType == 15)
                    {
                        pField.bVarPos = bFlagCount++;
                    }
                }
            }

            // The flag bits need one byte per 8 bits, rounded up: 10 bits → 2 bytes, and 8 bits →
            // 1 byte.
            if (bFlagCount > 0)
            {
                DbfFieldInfo pField = new DbfFieldInfo();
                i = bFlagCount;
                pField.Len = 0;
                while (i > 8)
                {
                    i -= 8;
                    pField.Len++;
                }
                if (i > 0)
                {
                    pField.Len++;
                }
                pField.uiTypeExtended = 0;
                // The name and the '0' type are how Open finds this hidden field again and stores
                // its index in uNullFlagField.
                pField.Name = "_NullFlags";
                pField.Dec = 0;
                pField.Flags = DbfFieldFlags.Hidden;
                pField.uiType = 0;
                if (!AddField(pField))
                {
                    return false;
                }

                // AddField has already set the field's offset and added its width to uiRecordLen.
                DBFFIELD pFieldHeader = new DBFFIELD();
                pFieldHeaders.Add(pFieldHeader);
                pFieldHeader.Name = pField.Name;

                if (TableType == DBFTableType.VisualFox)
                {
                    rddFuncs.PutLEUint16(pFieldHeader.Reserved1, (Int16)pFieldOffset[FieldCount - 1]);
                }
                pFieldHeader.FieldFlags = pField.Flags;
                pFieldHeader.Type = '0';
                pFieldHeader.Len = pField.Len & 0xff;
                pFieldHeader.Dec = pField.Len >> 8;
            }

            // The table stays exclusive and writable while its structure is written.
            this.fShared = false;
            this.fReadonly = false;
            this.ulRecCount = 0;
            this.uiHeaderLen = (UInt32)(32 + iEofPos);
            if (fDirectory)
                this.fHasMemo = true;
            // Without memo fields the memo type is cleared, so WriteDBHeader picks the plain
            // version byte.
            if (!this.fHasMemo)
                this.bMemoType = 0;
            this.uiMemoBlockSize = 0;
            // Codepage setting.
            if (pCreateInfo.CodePageId > DbfCodePage.None)
            {
                // A known code page sets both Encoder and CodePage. Otherwise the system default
                // encoding is used and CodePage keeps its earlier value.
                Encoder = Encoding.GetEncoding((Int32)pCreateInfo.CodePageId);
                CodePage = pCreateInfo.CodePageId;
            }
            else
            {
                Encoder = Encoding.Default;
            }

            ulValue = null;
            if (RddInfo(RddNode, 41, pCreateInfo.ulConnection, ref ulValue))
            {
                throw new DbfNotImplementedException("Not Implemented Password.");
            }
            if (RddInfo(RddNode, 42, pCreateInfo.ulConnection, ref ulValue))
            {
                throw new DbfNotImplementedException("Not Implemented Password.");
            }

            if (!fDirectory)
            {
                // Visual FoxPro tables first get a zero-filled area of uiHeaderLen bytes, so every
                // byte after the descriptors and terminator is zero.
                if (TableType == DBFTableType.VisualFox)
                {
                    bBlank = new Byte[uiHeaderLen];
                    dbfHandler.WriteBytes(bBlank, (Int32)uiHeaderLen);
                }

                fUpdateHeader = true;
                // The header is written first (WriteDBHeader leaves the position at byte 32), then
                // the descriptors one after another, then a 13 byte, which ReadField treats as the
                // end of the list.
                rc = WriteDBHeader();
                if (!rc)
                {
                    Close();
                    return rc;
                }
                for (i = 0; i < pFieldHeaders.Count; i++)
                {
                    WriteField(pFieldHeaders[i]);
                }
                dbfHandler.WriteByte(13);
                dbfHandler.Commit();
                fDataFlush = true;

                bBlank = null;
            }

            // The memo file name is the data file name with its extension cleared. CreateMemFile
            // is virtual, and this class's version throws for a non-null argument.
            if (fHasMemo)
            {
                FNAME fname = new FNAME(szFileName);
                fname.szExtension = "";
                szFileName = fname.FNameMerge();
                fname = null;
                pCreateInfo.abName = szFileName;
                rc = CreateMemFile(pCreateInfo);
            }
            if (rc)
            {
                rc = base.Open(pCreateInfo);
            }
            if (!rc)
            {
                Close();
                lpdbOpenInfo = null;
                return rc;
            }
            // The record buffer is sized only after the structure is final. The new table is
            // empty, so GoTop lands on the position past the end.
            pRecord = new Byte[uiRecordLen];
            fValidBuffer = false;
            ulRecCount = CalcRecCount();
            lpdbOpenInfo = null;
            return GoTop();
        }

        public override Boolean Info(UInt32 uiIndex, ref Object pItem) // DBFINFO
        {
            Boolean rc = true;

            // uiIndex selects a property. Several cases also take a new value in pItem and hand
            // back the old one, and unknown indexes go to the base class.
            switch (uiIndex)
            {
                case 1:
                case 2:     // can put record
                    pItem = true;
                    break;

                case 3:     // header length
                    pItem = uiHeaderLen;
                    break;

                case 4:     // last update
                    // The header stores the year as an offset from 1900, the same form
                    // WriteDBHeader writes.
                    pItem = new DateTime(1900 + Header.Year, Header.Month, Header.Day);
                    break;

                case 7:     // record length
                    pItem = uiRecordLen;
                    break;

                case 8:
                    throw new DbfNotImplementedException(uiIndex.ToString());

                case 9:     // table extension
                    pItem = null;
                    // Delegates to RddInfo 5, which returns the configured extension or '.dbf'.
                    return RddInfo(RddNode, 5, 0, ref pItem);

                case 10:    // data file
                case 23:    // full path
                    pItem = DataFileName;
                    break;

                case 20:    // file locked
                    pItem = fFLocked;
                    break;

                case 31:    // lock count
                    pItem = ulNumLocksPos;
                    break;

                case 32:
                    pItem = fValidBuffer;
                    break;

                case 35:    // lock position
                    {
                        UInt32 ulPos = 0, ulFlSize = 0, ulRlSize = 0;
                        Int32 iDir = 0;
                        LockData(ref ulPos, ref ulFlSize, ref ulRlSize, ref iDir);
                        pItem = ulPos;
                    }
                    break;

                case 36:    // shared
                    {
                        // Sets shared mode only when pItem is a Boolean, and always returns the
                        // previous setting.
                        Boolean fOldShared = fShared;
                        if (pItem is Boolean)
                        {
                            fShared = (Boolean)pItem;
                        }
                        pItem = fOldShared;
                    }
                    break;

                case 38:    // memo file
                    pItem = MemoFileName;
                    break;

                case 101:
                case 102:
                    {
                        // pItem 1 and 2 select the longer version strings; any other number gives
                        // "0.1".
                        Int32 x = (Int32)pItem;
                        String szVersion;
                        switch (x)
                        {
                            case 1:
                                szVersion = "0.1 (DBF)";
                                break;

                            case 2:
                                szVersion = String.Format("0.1 (DBF:{0})", rddID);
                                break;

                            default:
                                szVersion = "0.1";
                                break;
                        }
                        pItem = szVersion;
                    }
                    break;

                case 128:   // lock scheme
                    {
                        // Returns the active scheme, or the driver default from RddInfo 16 when
                        // none is set. An Int32 from 1 to 5 in pItem becomes the new scheme after
                        // the old one has been returned.
                        Int32 iIndex = 0;
                        if (pItem != null && pItem is Int32)
                        {
                            iIndex = (Int32)pItem;
                        }
                        if (LockType != DBFLockScheme.Noset)
                        {
                            pItem = LockType;
                        }
                        else
                        {
                            RddInfo(RddNode, 16, 0, ref pItem);
                        }

                        if (iIndex >= 1 && iIndex <= 5)
                        {
                            LockType = iIndex;
                        }
                    }
                    break;

                case 129:   // read only
                    pItem = fReadonly;
                    break;

                case 130:   // discard pending changes
                    // Discards unsaved edits. A pending append is blanked again with mode 3, which
                    // keeps autoincrement bytes already assigned; an edit of an existing record
                    // just invalidates the buffer so the next access rereads it from disk.
                    if (fRecordChanged)
                    {
                        if (fAppend)
                        {
                            SetBlankRecord(3);
                            fDeleted = false;
                        }
                        else
                        {
                            fRecordChanged = fValidBuffer = false;
                        }
                    }
                    break;

                case 131:
                    throw new DbfNotImplementedException(uiIndex.ToString());

                case 132:   // table encrypted
                    pItem = fTableEncrypted;
                    break;

                case 133:   // memo type
                    // Always reports memo type 0, so _Create sets memo type 0 when it asks here.
                    pItem = 0;
                    break;

                case 136:   // table type
                    // Before a file is open, the driver default comes from RddInfo 13; afterwards
                    // the type read from the header is returned.
                    if (dbfHandler == null)
                    {
                        RddInfo(RddNode, 13, 0, ref pItem);
                    }
                    else
                    {
                        pItem = TableType;
                    }
                    break;

                case 138:
                    throw new DbfNotImplementedException(uiIndex.ToString());

                case 139:   // open info
                    pItem = lpdbOpenInfo;
                    break;

                case 140:
                    pItem = fTableEncrypted;
                    break;

                case 141:
                    throw new DbfNotImplementedException(uiIndex.ToString());

                case 143:
                    throw new DbfNotImplementedException(uiIndex.ToString());

                case 144:   // positioned
                    pItem = fPositioned;
                    break;

                case 146:   // temporary
                    // The temporary flag can be set only while no file is open. In every other
                    // case the current flag is returned in pItem.
                    if (dbfHandler == null && memoHandler == null && pItem is Boolean)
                    {
                        fTemporary = (Boolean)pItem;
                    }
                    else
                    {
                        pItem = fTemporary;
                    }
                    break;

                default:
                    return base.Info(uiIndex, ref pItem);
            }
            return rc;
        }

        public virtual Boolean RecInfo(UInt32 recNo, UInt32 uiInfoType, ref Object pInfo)
        {
            UInt32 ulSavedRecNo = 0;
            Boolean rc = true;
            Boolean fDeleted = false;

            if (lpdbPendingRel != null && !ForceRel())
            {
                return false;
            }

            // recNo 0 means the current record. For another record, the kinds that need its bytes
            // move there first and come back afterwards; the other kinds answer from lock and size
            // data without moving.
            if (recNo == 0)
            {
                recNo = this.ulRecNo;
            }
            else if (recNo != this.ulRecNo)
            {
                switch (uiInfoType)
                {
                    case 1:     // deleted
                    case 6:     // encrypted
                    case 7:     // raw record
                    case 8:     // raw memos
                    case 9:     // raw data
                        ulSavedRecNo = this.ulRecNo;
                        rc = GoTo(recNo);
                        if (!rc)
                        {
                            return rc;
                        }
                        break;
                }
            }

            switch (uiInfoType)
            {
                case 1:     // deleted
                    rc = _Deleted(ref fDeleted);
                    if (rc)
                    {
                        pInfo = fDeleted;
                    }
                    break;

                case 2:     // locked
                    // Exclusive tables report every record as locked.
                    pInfo = !fShared || IsLocked(recNo);
                    break;

                case 3:     // record size
                    pInfo = uiRecordLen;
                    break;

                case 4:     // record number
                    pInfo = recNo;
                    break;

                case 5:     // updated
                    // Only the current record can have unsaved changes.
                    pInfo = (recNo == this.ulRecNo) && fRecordChanged;
                    break;

                case 6:     // encrypted
                    if (!fValidBuffer && !ReadRecord())
                    {
                        rc = false;
                    }
                    else
                    {
                        pInfo = fEncrypted;
                    }
                    break;

                case 7:     // raw record
                    if (!fValidBuffer && !ReadRecord())
                    {
                        rc = false;
                    }
                    else
                    {
                        // Returns the whole buffer, flag byte included, decoded with the table
                        // Encoder.
                        pInfo = this.Encoder.GetString(this.pRecord);
                    }
                    break;

                case 8:     // raw memos
                case 9:     // raw data
                    throw new DbfNotImplementedException(uiInfoType.ToString());

                default:
                    throw new DbfNotImplementedException(uiInfoType.ToString());
            }
            // The original position is restored after the answer is taken, and a failed restore
            // turns a successful result into false.
            if (ulSavedRecNo != 0)
            {
                if (!GoTo(ulSavedRecNo))
                {
                    if (rc)
                    {
                        rc = false;
                    }
                }
            }
            return rc;
        }

        public override Boolean Open(DBOPENINFO pOpenInfo)
        {
            // The open info is kept in lpdbOpenInfo while the table opens, so Info 139 can return
            // it during that time.
            lpdbOpenInfo = pOpenInfo;

            Boolean rc;
            UInt32 ulBits, uiFields, uiFieldHidden;
            Boolean fDirectory;
            Object ulValue = new Object();
            String szFileName;

            if (this.RddInfo(this.RddNode, 40, pOpenInfo.ulConnection, ref ulValue) && ulValue is String)
            {
                throw new DbfNotImplementedException(DbfErrorMessage.NotImplementedTriger);
            }

            // Call RDD Triger.
            if (!this.fTrigger && this.RddInfo(this.RddNode, 19, pOpenInfo.ulConnection, ref ulValue) && ulValue is String)
            {
                throw new DbfNotImplementedException(DbfErrorMessage.NotImplementedTriger);
            }

            // Table Triggers Before Use
            if (this.fTrigger)
            {
                ulValue = pOpenInfo.abName;
                if (!TriggerDo(1, 0, ulValue))      // before table open
                {
                    lpdbOpenInfo = null;
                    return false;
                }
                szFileName = (String)ulValue;
            }
            else
            {
                szFileName = pOpenInfo.abName;
            }

            // Same lock-scheme fallback as _Create: ask Info 128, then use scheme 1.
            if (this.LockType == DBFLockScheme.Noset)
            {
                ulValue = null;
                if (!this.Info(128, ref ulValue))       // lock scheme
                {
                    lpdbOpenInfo = null;
                    return false;
                }
                this.LockType = (Int32)ulValue;
                if (this.LockType == DBFLockScheme.Noset)
                    this.LockType = 1;
            }

            if (pOpenInfo.CodePageId > DbfCodePage.None)
            {
                Encoder = Encoding.GetEncoding((Int32)pOpenInfo.CodePageId);
            }
            else
            {
                Encoder = Encoding.Default;
            }
            List<DBFFIELD> pFieldHeaders = new List<DBFFIELD>();

            fShared = pOpenInfo.fShared;
            fReadonly = pOpenInfo.fReadonly;

            // A name with no extension gets the configured extension appended when the session
            // asks for default extensions.
            if (String.IsNullOrEmpty(Path.GetExtension(szFileName)) && Session.setGetDefExtension())
            {
                if (!Info(9, ref ulValue))      // table extension
                {
                    lpdbOpenInfo = null;
                    return false;
                }
                String szExt = (String)ulValue;
                szFileName += szExt;
            }

            // Set the alias if none was given.
            String szAlias = System.IO.Path.GetFileNameWithoutExtension(szFileName);
            // When no alias is given, the file name without its extension, trimmed and
            // upper-cased, becomes the alias: 'Cust.dbf' gives 'CUST'.
            if (String.IsNullOrEmpty(pOpenInfo.atomAlias) && !String.IsNullOrEmpty(szAlias))
            {
                pOpenInfo.atomAlias = szAlias.Trim().ToUpper();
            }

            ulValue = null;
            fDirectory = RddInfo(RddNode, 37, pOpenInfo.ulConnection, ref ulValue)
                && ulValue is Boolean && (Boolean)ulValue;
            ulValue = null;
            if (fDirectory)
            {
                ulBits = uiFields = uiFieldHidden = 0;
                fHasMemo = true;
            }
            else
            {
                // ReadDBHeader sets the table type, memo type, encryption flags, encoding, header
                // length and cached count from the first 32 bytes.
                dbfHandler = new Win32File(szFileName, fShared, fReadonly);
                this.DataFileName = szFileName;
                rc = ReadDBHeader();   // DBF File Header.
                if (!rc)
                {
                    Close();
                    lpdbOpenInfo = null;
                    return rc;
                }

                uiFieldHidden = 0;
                ulBits = (uiHeaderLen - 32) / 32;
                uiFields = ulBits * 32;

                DBFFIELD pFieldHeader;
                // Descriptors are read one after another until the 13 terminator byte.
                while ((pFieldHeader = ReadField()) != null)
                {
                    pFieldHeaders.Add(pFieldHeader);
                    if (TableType == DBFTableType.VisualFox && (pFieldHeader.FieldFlags & DbfFieldFlags.Hidden) != 0)
                    {
                        ++uiFieldHidden;
                    }
                }
                ulBits = (UInt32)pFieldHeaders.Count;
                // A header length too short for the descriptors found means the file is
                // inconsistent, so the table is closed and the open fails. Four descriptors need
                // at least 32 + 4 × 32 = 160 bytes.
                if (uiHeaderLen < 32 + ulBits * 32)
                {
                    Close();
                    lpdbOpenInfo = null;
                    return false;
                }
            }

            rc = SetFieldExtent(ulBits); // Size for the field structure.
            if (!rc)
            {
                Close();
                return rc;
            }

            this.uiFieldHidden = 0;
            // Offsets are rebuilt by AddField from 1, in descriptor order, rather than taken from
            // the descriptors.
            uiRecordLen = 1;

            for (Int32 i = 0; i < ulBits; i++)
            {
                DBFFIELD pFieldHeader = pFieldHeaders[i];
                DbfFieldInfo pField = new DbfFieldInfo();
                pField.Name = pFieldHeader.Name;
                pField.Len = pFieldHeader.Len;
                pField.Dec = 0;
                pField.uiTypeExtended = 0;
                // Field flags are taken from the descriptor only in Visual FoxPro tables; other
                // table types start with no flags.
                if (TableType == DBFTableType.VisualFox)
                {
                    pField.Flags = pFieldHeader.FieldFlags;
                }
                else
                {
                    pField.Flags = DbfFieldFlags.None;
                }
                pField.InternalType = pFieldHeader.Type;
                switch (pFieldHeader.Type)
                {
                    case 'C':
                        pField.uiType = 1;      // Character
                        // Character widths join Len and Dec as low and high byte: Len 44 and Dec 1
                        // give 300.
                        pField.Len = pFieldHeader.Len + pFieldHeader.Dec * 256;
                        break;

                    case 'L':
                        pField.uiType = 2;      // Logical
                        pField.Len = 1;
                        break;

                    case 'D':
                        pField.uiType = 3;      // Date
                        if (pField.Len != 3 && pField.Len != 4)
                        {
                            pField.Len = 8;
                        }
                        break;

                    // Integer widths 1 to 4 and 8 are kept and any other width becomes 4; for
                    // currency below, the fallback width is 8.
                    case 'I':
                        pField.uiType = 6;      // Integer
                        if ((pField.Len > 4 && pField.Len != 8) || pField.Len == 0)
                        {
                            pField.Len = 4;
                        }
                        pField.Dec = pFieldHeader.Dec;
                        break;

                    case 'Y':
                        pField.uiType = 13;     // Currency
                        if ((pField.Len > 4 && pField.Len != 8) || pField.Len == 0)
                        {
                            pField.Len = 8;
                        }
                        pField.Dec = pFieldHeader.Dec;
                        break;

                    case '2':
                    case '4':
                        // The type letters '2' and '4' are integers whose width is the digit
                        // itself.
                        pField.uiType = 6;      // Integer
                        pField.Len = (UInt32)Int32.Parse("" + pFieldHeader.Type);
                        break;

                    case 'N':
                        pField.uiType = 4;      // Numeric
                        pField.Dec = pFieldHeader.Dec;
                        break;

                    case 'F':
                        pField.uiType = 5;      // Float
                        pField.Dec = pFieldHeader.Dec;
                        break;

                    case '8':
                    case 'B':
                        pField.uiType = 7;      // Double
                        pField.Dec = pFieldHeader.Dec;
                        // A width the type cannot have sets rc to false, which skips AddField and
                        // leaves the loop.
                        if (pField.Len != 8)
                            rc = false;
                        break;

                    case 'T':
                        if (pField.Len == 4)
                        {
                            pField.uiType = 21;
                        }
                        else if (pField.Len == 8)
                        {
                            pField.uiType = 8;  // Time
                        }
                        else
                        {
                            rc = false;
                        }
                        break;

                    case '@':
                        pField.uiType = 9;      // TimeStamp
                        if (pField.Len != 8)
                        {
                            rc = false;
                        }
                        // Stamp and row-version types set fModStamp, so GoCold fills them on every
                        // write.
                        fModStamp = true;
                        break;

                    case '=':
                        pField.uiType = 10;     // ModTime
                        if (pField.Len != 8)
                        {
                            rc = false;
                        }
                        fModStamp = true;
                        break;

                    case '^':
                        pField.uiType = 11;     // Row version
                        if (pField.Len != 8)
                        {
                            rc = false;
                        }
                        fModStamp = true;
                        break;

                    case '+':
                        pField.uiType = 12;     // AutoInc
                        if (pField.Len != 4)
                        {
                            rc = false;
                        }
                        fAutoInc = true;
                        break;

                    case 'Q':
                        pField.uiType = 15;
                        pField.Flags |= DbfFieldFlags.Binary;
                        break;

                    // In Visual FoxPro tables 'V' gets uiType 15. In other tables it gets uiType
                    // 17, and a width of 6 or more also sets memo version 2 and fHasMemo.
                    case 'V':
                        if (TableType == DBFTableType.VisualFox)
                        {
                            pField.uiType = 15;
                        }
                        else
                        {
                            pField.uiType = 17;
                            if (pField.Len >= 6)
                            {
                                uiMemoVersion = 2;
                                fHasMemo = true;
                            }
                        }
                        break;

                    case 'M':
                        pField.uiType = 16;     // Memo
                        fHasMemo = true;
                        break;

                    case 'P':
                        pField.uiType = 18;     // Picture
                        pField.Flags |= DbfFieldFlags.Binary;
                        fHasMemo = true;
                        break;

                    case 'W':
                        pField.uiType = 19;     // Blob
                        pField.Flags |= DbfFieldFlags.Binary;
                        fHasMemo = true;
                        break;

                    case 'G':
                        pField.uiType = 20;     // OLE
                        pField.Flags |= DbfFieldFlags.Binary;
                        fHasMemo = true;
                        break;

                    case '0':
                        // The hidden flag field is matched by name, ignoring case, and its index
                        // is saved for GetValue. A '0' field with any other name keeps uiType 0.
                        if (pField.Name.ToUpper() == "_NullFlags".ToUpper())
                        {
                            pField.uiType = 0;
                            pField.Flags |= DbfFieldFlags.Hidden;
                            this.uNullFlagField = (UInt32)i;
                        }
                        break;

                    default:
                        rc = false;
                        break;
                }
                if (rc)
                {
                    rc = AddField(pField);
                }
                if (!rc)
                {
                    break;
                }

                // Autoincrement fields copy Step from the descriptor; the counter itself stays in
                // the file, where GetNextValue reads it.
                if ((pField.Flags & DbfFieldFlags.Autoinc) != 0)
                {
                    fAutoInc = true;
                    pField.Step = pFieldHeader.Step;
                }
            }
            if (!rc)
            {
                Close();
                lpdbOpenInfo = null;
                return rc;
            }
            ulValue = null;
            if (RddInfo(RddNode, 41, pOpenInfo.ulConnection, ref ulValue))
            {
                PasswordSet((String)ulValue, false);
            }
            else
            {
                ulValue = null;
                if (RddInfo(RddNode, 42, pOpenInfo.ulConnection, ref ulValue))
                {
                    PasswordSet((String)ulValue, false);
                }
            }

            ulValue = null;
            // Tables with memo fields open their memo file through OpenMemFile, which this class
            // answers with DbfException.
            if (fHasMemo)
            {
                pOpenInfo.abName = szFileName;
                rc = OpenMemFile(pOpenInfo);
            }
            if (rc)
            {
                rc = base.Open(pOpenInfo);
            }

            // The record buffer is sized from the final record length. GoTop loads the first
            // position, and its result becomes the return value.
            pRecord = new Byte[uiRecordLen];
            fValidBuffer = false;
            ulRecCount = CalcRecCount();
            rc = GoTop();

            if (fTrigger)
            {
                TriggerDo(2, 0, null);      // after table open
            }
            lpdbOpenInfo = null;
            return rc;
        }
        protected virtual Boolean PackRec(UInt32 ulRecNo, out Boolean fWritten)
        {
            // Keeps a record when it is not deleted. fWritten tells Pack whether to write it at
            // the next free slot; ulRecNo is not used here.
            fWritten = !fDeleted;
            return true;
        }

        public virtual Boolean Pack()     // DBFPACK
        {
            // Pack needs an exclusive, writable handle, because records are moved in place.
            if (this.fReadonly)
            {
                throw new DbfException(DbfErrorMessage.FileOpenReadonly);
            }
            if (this.fShared)
            {
                throw new DbfException(DbfErrorMessage.FileOpenNotExclusive);
            }

            valResult = null;
            if (fTrigger && !TriggerDo(7, 0, null))     // before pack
            {
                return false;
            }

            Boolean rc = GoCold();
            if (!rc)
            {
                return rc;
            }

            UInt32 ulRecord, ulWrite = 0;

            // Compacts in place: each kept record is written at slot ulWrite, which never passes
            // the record being read, so no unread record is overwritten. Records 1 to 5 with 2 and
            // 4 deleted: 1 stays, 3 moves to 2, 5 moves to 3, and the count becomes 3.
            for (ulRecord = 1; ulRecord <= ulRecCount; ulRecord++)
            {
                if (!GoTo(ulRecord))
                {
                    return false;
                }
                if (!ReadRecord())
                {
                    return false;
                }
                Boolean fWritten;
                if (!PackRec(ulWrite + 1, out fWritten))
                {
                    return false;
                }
                if (fWritten)
                {
                    ulWrite++;
                    // A record that is already at its slot and has no edits is not rewritten.
                    if (this.ulRecNo != ulWrite || this.fRecordChanged)
                    {
                        // Setting ulRecNo and fRecordChanged directly makes WriteRecord write this
                        // buffer at the new slot.
                        this.ulRecNo = ulWrite;
                        this.fRecordChanged = true;
                        if (!WriteRecord())
                        {
                            return false;
                        }
                    }
                }
            }

            // Lowering the count and rewriting the header also cuts the file after the last kept
            // record, because exclusive header writes set the file length.
            if (ulRecCount != ulWrite)
            {
                ulRecCount = ulWrite;
                fUpdateHeader = true;
                if (!WriteDBHeader())
                {
                    return false;
                }
            }
            return GoTo(1);
        }

        public virtual Boolean Zap()  // DBFZAP
        {
            if (this.fReadonly)
            {
                throw new DbfException(DbfErrorMessage.FileOpenReadonly);
            }
            if (this.fShared)
            {
                throw new DbfException(DbfErrorMessage.FileOpenNotExclusive);
            }

            if (fTrigger && !TriggerDo(8, 0, null))     // before zap
            {
                return false;
            }
            Boolean rc = GoCold();
            if (!rc)
            {
                return rc;
            }

            // The count becomes 0 and autoincrement counters restart at 0. The WriteDBHeader call
            // below then cuts the file to the header plus one byte.
            fUpdateHeader = true;
            this.ulRecCount = 0;
            if (this.fAutoInc)
            {
                for (Int32 i = 0; i < FieldCount; i++)
                {
                    if ((Fields[i].Flags & DbfFieldFlags.Autoinc) != 0 || Fields[i].uiType == 12)
                    {
                        SetNextValue((UInt32)i, 0);
                    }
                }
            }

            rc = WriteDBHeader();
            if (!rc)
            {
                return rc;
            }

            // GoTo(0) is out of range, so it lands on position 1 past the now empty table, with
            // BOF and EOF set.
            rc = GoTo(0);
            if (!rc)
            {
                return rc;
            }

            // Tables with memo fields also call CreateMemFile with null and return its result.
            if (fHasMemo)
            {
                rc = CreateMemFile(null);
                if (!rc)
                {
                    return rc;
                }
            }
            return rc;

        }

        internal override bool ChildSync(DBRELINFO pRelInfo)
        {
            // Runs when this area is a relation child. Pending edits are written, the relation is
            // stored for ForceRel to resolve on the next access, and this area's own children are
            // synchronised.
            if (!GoCold())
            {
                return false;
            }
            lpdbPendingRel = pRelInfo;
            return ((lpdbRelations != null) ? SyncChildren() : true);
        }

        internal override bool ChildEnd(DBRELINFO pRelInfo)
        {
            // A relation the parent drops is no longer pending here.
            if (lpdbPendingRel == pRelInfo)
            {
                lpdbPendingRel = null;
            }
            return base.ChildEnd(pRelInfo);
        }

        #region // DbfWorkArea overrides.
        /// <summary>
        /// This table keeps no index orders, so every seek and order change raises DbfException.
        /// </summary>
        public override bool Seek(object eExpression)
        {
            throw new DbfException(DbfErrorMessage.MethodUnsupported);
        }

        public override bool Seek(bool p1, object p2, bool p3)
        {
            throw new DbfException(DbfErrorMessage.MethodUnsupported);
        }

        public override void SetOrderTo(string tagName)
        {
            throw new DbfException(DbfErrorMessage.MethodUnsupported);
        }

        public override void SetOrderTo(string tagName, string cdxFileName)
        {
            throw new DbfException(DbfErrorMessage.MethodUnsupported);
        }

        public override void SetOrderTo(int tagNumber)
        {
            throw new DbfException(DbfErrorMessage.MethodUnsupported);
        }

        public override void SetOrderTo(int tagNumber, string cdxFileName)
        {
            throw new DbfException(DbfErrorMessage.MethodUnsupported);
        }
        #endregion
        #region Override Functions

        public override bool ForceRel()
        {
            // The pending relation is cleared before RelEval runs, so calls made during RelEval
            // see no pending relation and do not resolve it again.
            if (lpdbPendingRel != null)
            {
                DBRELINFO pRelInfo = lpdbPendingRel;
                lpdbPendingRel = null;
                return RelEval(pRelInfo);
            }
            return true;
        }

        protected override Boolean RawLock(UInt32 uiAction, UInt32 ulRecNo)  // DBFRAWLOCK
        {
            // Exclusive handles need no OS locks: every action succeeds without touching the file.
            Boolean rc = true;
            UInt32 ulPos = 0, ulFlSize = 0, ulRlSize = 0;
            Int32 iDir = 0;
            Boolean fResult;

            if (this.fShared)
            {
                // The lock scheme decides the positions, and an unknown scheme makes every action
                // fail.
                if (!LockData(ref ulPos, ref ulFlSize, ref ulRlSize, ref iDir))
                {
                    return false;
                }
                switch (uiAction)
                {
                    // A file lock covers ulFlSize bytes starting just above the base, or ending at
                    // the base when iDir is negative. With scheme 1 the range starts at
                    // 1000000001.
                    case 1:          // lock file
                        if (!fFLocked)
                        {
                            if (iDir < 0)
                            {
                                fResult = dbfHandler.Lock(ulPos - ulFlSize, ulFlSize, 0);
                            }
                            else
                            {
                                fResult = dbfHandler.Lock(ulPos + 1, ulFlSize, 0);
                            }
                            if (!fResult)
                            {
                                rc = false;
                            }
                            else
                            {
                                fFLocked = true;
                            }
                        }
                        break;

                    case 2:        // unlock file
                        if (fFLocked)
                        {
                            if (iDir < 0)
                            {
                                fResult = dbfHandler.Lock(ulPos - ulFlSize, ulFlSize, 1);
                            }
                            else
                            {
                                fResult = dbfHandler.Lock(ulPos + 1, ulFlSize, 1);
                            }
                            if (!fResult)
                            {
                                rc = false;
                            }
                            // fFLocked is cleared even when the unlock call fails, so the handle
                            // stops treating itself as file-locked.
                            fFLocked = false;
                        }
                        break;

                    // Record locks are skipped while a file lock is held. The position depends on
                    // iDir: the base minus n, the base plus the data offset of n, or the base plus
                    // n. With scheme 1, record 7 locks byte 1000000007.
                    case 3:          // lock record
                        if (!fFLocked)
                        {
                            if (iDir < 0)
                            {
                                fResult = dbfHandler.Lock(ulPos - ulRecNo, ulRlSize, 0);
                            }
                            else if (iDir == 2)
                            {
                                fResult = dbfHandler.Lock(ulPos + (ulRecNo - 1) * uiRecordLen + uiHeaderLen, ulRlSize, 0);
                            }
                            else
                            {
                                fResult = dbfHandler.Lock(ulPos + ulRecNo, ulRlSize, 0);
                            }
                            if (!fResult)
                            {
                                rc = false;
                            }
                        }
                        break;

                    case 4:        // unlock record
                        if (!fFLocked)
                        {
                            if (iDir < 0)
                            {
                                fResult = dbfHandler.Lock(ulPos - ulRecNo, ulRlSize, 1);
                            }
                            else if (iDir == 2)
                            {
                                fResult = dbfHandler.Lock(ulPos + (ulRecNo - 1) * uiRecordLen + uiHeaderLen, ulRlSize, 1);
                            }
                            else
                            {
                                fResult = dbfHandler.Lock(ulPos + ulRecNo, ulRlSize, 1);
                            }
                            if (!fResult)
                            {
                                rc = false;
                            }
                        }
                        break;

                    // The header lock is one byte at the base with mode 512, and the loop retries
                    // until Lock succeeds.
                    case 5:     // lock header
                    case 7:   // lock header
                        if (!fHeaderLocked)
                        {
                            do
                            {
                                fResult = dbfHandler.Lock(ulPos, 1, 512);
                            } while (!fResult);

                            if (!fResult)
                            {
                                rc = false;
                            }
                            else
                            {
                                fHeaderLocked = true;
                            }
                        }
                        break;

                    case 6:       // unlock header
                    case 8: // unlock header
                        // As with the file unlock, fHeaderLocked is cleared whatever the OS call
                        // returns.
                        if (this.fHeaderLocked)
                        {
                            if (!dbfHandler.Lock(ulPos, 1, 1))
                            {
                                rc = false;
                            }
                            this.fHeaderLocked = false;
                        }
                        break;
                }
            }
            return rc;
        }

        public Boolean UnLock()
        {
            // Releases the lock on the current record and any file lock.
            return this.UnLock(RecNo());
        }
        public Boolean UnLock(UInt32 recNo)
        {
            Boolean rc = true;
            // recNo 0 releases every record lock, and a record this handle does not hold is
            // ignored. A held file lock is always released, and that result replaces the
            // record-unlock result.
            if (this.fShared)
            {
                if (this.ulNumLocksPos > 0)
                {
                    if (recNo == 0)
                    {
                        rc = this.UnlockAllRecords();
                    }
                    else if (this.IsLocked(recNo))
                    {
                        rc = this.UnlockRecord(recNo);
                    }
                }
                if (this.fFLocked)
                {
                    rc = this.UnlockFile();
                }
            }
            return rc;
        }
        protected virtual Boolean CreateMemFile(DBOPENINFO pCreateInfo)
        {
            // This class supports no memo file: a non-null request throws, and a null request, as
            // made by Zap, clears fHasMemo and returns false.
            if (pCreateInfo != null)
            {
                throw new DbfException(DbfErrorMessage.DbfCreateErrorDataType);
            }
            this.fHasMemo = false;
            return false;
        }
        public override Boolean GetValueFile(uint uiIndex, byte[] szFile, uint uiMode)
        {
            throw new DbfNotImplementedException();
        }
        internal override Boolean OpenMemFile(DBOPENINFO pOpenInfo)
        {
            throw new DbfException(DbfErrorMessage.MethodUnsupported);
        }
        private DBFFIELD ReadField()
        {
            // Reads one 32-byte descriptor at the current position: an 11-byte name, type, 4
            // reserved bytes, length, decimals, flags, a 4-byte counter, step, 7 reserved bytes
            // and a tag byte. A 13 in the first byte ends the list, and nothing more is read.
            Byte[] buffer = dbfHandler.ReadBytes(11);
            if (buffer[0] == 13)
            {
                return null;
            }
            String szName = rddFuncs.BytesToString(buffer);
            DBFFIELD pField = new DBFFIELD();
            pField.Name = szName;
            pField.Type = (Char)dbfHandler.ReadByte();
            pField.Reserved1 = dbfHandler.ReadBytes(4);
            pField.Len = dbfHandler.ReadByte();
            pField.Dec = dbfHandler.ReadByte();
            pField.FieldFlags = (DbfFieldFlags)dbfHandler.ReadByte();
            pField.Counter = dbfHandler.ReadInt32();
            pField.Step = dbfHandler.ReadByte();
            pField.Reserved2 = dbfHandler.ReadBytes(7);
            pField.HasTag = dbfHandler.ReadByte();

            return pField;
        }

        private DBFFIELD ReadField(Int32 FieldIndex)
        {
            // Descriptor n sits at 32 + n × 32, right after the 32-byte file header; field 2
            // starts at 96.
            Int32 iOffset = 32 + FieldIndex * 32;
            dbfHandler.Seek(iOffset, SeekOrigin.Begin);
            return ReadField();
        }

        private void WriteField(DBFFIELD pField, Int32 FieldIndex)
        {
            Int32 iOffset = 32 + FieldIndex * 32;
            dbfHandler.Seek(iOffset, SeekOrigin.Begin);
            this.WriteField(pField);
        }

        private void WriteField(DBFFIELD pField)
        {
            // Names are cut to, or zero-padded up to, 11 bytes, with the length measured in
            // characters before encoding.
            Int32 iLen = pField.Name.Length > 11 ? 11 : pField.Name.Length;
            Byte[] bName = Encoder.GetBytes(pField.Name);
            Byte[] hName = new Byte[11];
            rddFuncs.MemCopy(hName, bName, iLen);
            dbfHandler.WriteBytes(hName, 11);

            dbfHandler.WriteByte((Byte)pField.Type);
            dbfHandler.WriteBytes(pField.Reserved1, 4);
            dbfHandler.WriteByte((Byte)pField.Len);
            dbfHandler.WriteByte((Byte)pField.Dec);
            dbfHandler.WriteByte((Byte)pField.FieldFlags);
            dbfHandler.WriteUInt32((UInt32)pField.Counter);
            dbfHandler.WriteByte((Byte)pField.Step);
            dbfHandler.WriteBytes(pField.Reserved2, 7);
            dbfHandler.WriteByte((Byte)pField.HasTag);
        }

        private Boolean ReadDBHeader()
        {
            Header = new DbfHeader();

            // Reads the fixed header field by field; the reads add up to 32 bytes, which leaves
            // the stream at the first descriptor for ReadField.
            Header.Version = dbfHandler.ReadByte();         // Version
            Header.Year = dbfHandler.ReadByte();            // Year
            Header.Month = dbfHandler.ReadByte();           // M
            Header.Day = dbfHandler.ReadByte();             // D
            Header.RecCount = (UInt32)dbfHandler.ReadInt32();     // Rec Count
            Header.HeaderLen = dbfHandler.ReadUInt16();     // Len Header
            Header.RecordLen = dbfHandler.ReadUInt16();     // Rec Len
            Header.Reserved1 = dbfHandler.ReadBytes(2);      // Reserved
            Header.Transaction = dbfHandler.ReadByte();     // Transaction
            Header.Encrypted = dbfHandler.ReadByte();       // Encrypted
            Header.Reserved2 = dbfHandler.ReadBytes(12);     // Reserved
            Header.HasTags = dbfHandler.ReadByte();         // hasTag
            Header.CodePage = dbfHandler.ReadByte();        // Code Page Mark
            Header.Reserved3 = dbfHandler.ReadBytes(2);      // Reserved

            // All table-kind flags are reset and then set from the version byte. An unknown
            // version is read as a plain Clipper table with no memo.
            fAutoInc = fModStamp = fTableEncrypted = fHasMemo = false;
            TableType = DBFTableType.Clipper;
            bMemoType = DBFMemoType.None;
            bCryptType = 0;

            // Bit 0 of the flags byte marks tags, and in Visual FoxPro headers bit 1 marks memos.
            this.fHasTags = (Header.HasTags & 0x01) != 0;
            switch (Header.Version)
            {
                // visual foxpro with autoincrement.
                case 49:
                    fAutoInc = true;
                    TableType = DBFTableType.VisualFox;
                    if ((Header.HasTags & 0x02) != 0)    // has memos.
                    {
                        bMemoType = 2;
                        fHasMemo = true;
                    }
                    CodePage = DbfUtils.ConvertCodePageMark(Header.CodePage);
                    break;

                // visual foxpro.
                case 48:
                    TableType = DBFTableType.VisualFox;
                    if ((Header.HasTags & 0x02) != 0)    // has memos.
                    {
                        bMemoType = 2;
                        fHasMemo = true;
                    }
                    CodePage = DbfUtils.ConvertCodePageMark(Header.CodePage);
                    break;

                case 131:
                    fHasMemo = true;
                    bMemoType = 1;
                    break;

                case 6:
                    fTableEncrypted = true;
                    bCryptType = 1;  // is Encrypted table.
                    break;

                case 134:
                    fTableEncrypted = true;
                    fHasMemo = true;
                    bCryptType = 1;
                    bMemoType = 1;
                    break;

                case 229:
                    fHasMemo = true;
                    bMemoType = 3;
                    break;

                case 245:
                    fHasMemo = true;
                    bMemoType = 2;
                    break;

                case 230:
                    fHasMemo = true;
                    fTableEncrypted = true;
                    bCryptType = 1;
                    bMemoType = 3;
                    break;

                case 246:
                    fHasMemo = true;
                    fTableEncrypted = true;
                    bCryptType = 1;
                    bMemoType = 2;
                    break;
            }

            // A non-zero code page byte selects the encoding; zero keeps the Encoder that Open
            // chose.
            if (Header.CodePage != 0) // Codepage of DataFile.
            {
                Encoder = DbfUtils.GetEncoding(Header.CodePage);
            }

            this.uiHeaderLen = Header.HeaderLen;
            // The header's count is cached here; CalcRecCount replaces it from the file length
            // once Open finishes.
            this.ulRecCount = Header.RecCount;

            return true;
        }

        protected override Boolean WriteDBHeader()
        {
            Boolean rc;
            Boolean fLocked = false;

            if (this.fReadonly)
            {
                throw new DbfException(DbfErrorMessage.FileOpenReadonly, this.DataFileName);
            }
            if (this.Header == null)
            {
                Header = new DbfHeader();
            }
            Header.HasTags = fHasTags ? 1 : 0;

            // The version byte is rebuilt from current state, the reverse of ReadDBHeader: 48 or
            // 49 for Visual FoxPro depending on autoincrement, otherwise 3 or a value per memo
            // type, with the low four bits set to 6 when encrypted. Memo type 2 with encryption
            // turns 245 (0xF5) into 0xF6 = 246, which ReadDBHeader maps back.
            if (TableType == DBFTableType.VisualFox)
            {
                Header.Version = (Byte)(fAutoInc ? 49 : 48);     // Visual FoxPro, with or without autoincrement
                if (fHasMemo && bMemoType == 2)
                {
                    Header.HasTags |= 0x02;
                }
                Header.CodePage = DbfUtils.ConvertDbfCodePage(CodePage);
            }
            else
            {
                Header.Version = 3;     // Type
                if (fHasMemo)
                {
                    if (bMemoType == 1)
                    {
                        Header.Version = 131;
                    }
                    else if (bMemoType == 2)
                    {
                        Header.Version = 245;
                    }
                    else if (bMemoType == 3)
                    {
                        Header.Version = 229;
                    }
                }
                if (fTableEncrypted && bCryptType == 1)
                {
                    Header.Version = (Byte)((Header.Version & 0xf0) | 0x06);
                }
            }

            // The update date is always today, with the year stored as an offset from 1900.
            DateTime dtCurrentTime = DateTime.Now;
            Header.Year = (Byte)(dtCurrentTime.Year - 1900);
            Header.Month = (Byte)dtCurrentTime.Month;
            Header.Day = (Byte)dtCurrentTime.Day;

            // Shared writes hold the header lock and take the count from the file length, so an
            // append by another handle is not undone. Exclusive writes rely on ulRecCount.
            if (this.fShared)
            {
                if (!this.fHeaderLocked)
                {
                    if (!this.RawLock(5, 0))  /* Exclusive header Lock */
                    {
                        return false;
                    }
                    fLocked = true;
                }
                ulRecCount = CalcRecCount();
            }
            else
            {
                Int32 iDBPos = (Int32)(uiHeaderLen + uiRecordLen * ulRecCount);
                dbfHandler.Seek(iDBPos, SeekOrigin.Begin);
                // Exclusive writes cut the file to header + count × record length + 1. Tables that
                // are not Visual FoxPro get a 0x1a byte written after the last record.
                if (Header.Version != 48 && Header.Version != 49)
                {
                    dbfHandler.WriteByte(0x1a);
                }
                dbfHandler.SetLength((UInt32)(iDBPos + 1));
            }

            Header.RecCount = ulRecCount;
            Header.HeaderLen = uiHeaderLen;
            Header.RecordLen = uiRecordLen;

            // The 32 header bytes are written in the same order ReadDBHeader reads them.
            dbfHandler.Seek(0, SeekOrigin.Begin);

            dbfHandler.WriteByte((Byte)Header.Version);
            dbfHandler.WriteByte((Byte)Header.Year);
            dbfHandler.WriteByte((Byte)Header.Month);
            dbfHandler.WriteByte((Byte)Header.Day);
            dbfHandler.WriteUInt32(Header.RecCount);
            dbfHandler.WriteUInt16((UInt16)Header.HeaderLen);
            dbfHandler.WriteUInt16((UInt16)Header.RecordLen);
            dbfHandler.WriteBytes(Header.Reserved1, 2); // Reserved
            dbfHandler.WriteByte((Byte)Header.Transaction);
            dbfHandler.WriteByte((Byte)Header.Encrypted);
            dbfHandler.WriteBytes(Header.Reserved2, 12); // Reserved
            dbfHandler.WriteByte((Byte)Header.HasTags);
            dbfHandler.WriteByte(Header.CodePage);
            dbfHandler.WriteBytes(Header.Reserved3, 2); // Reserved

            rc = true;
            this.fDataFlush = true;
            this.fUpdateHeader = false;
            // Only a header lock taken by this call is released; one held by the caller, as in
            // Append, stays.
            if (fLocked)
            {
                if (!this.RawLock(6, 0)) // Unlock Header.
                {
                    return false;
                }
            }
            if (!rc)
            {
                throw new DbfException(DbfErrorMessage.ErrorWrite, DataFileName);
            }
            return rc;
        }

        public override Boolean RddInfo(RDDNODE pRDD, UInt32 uiIndex, UInt32 ulConnect, ref Object pItem)
        {
            // Driver-wide settings live in the DbfData cargo of the node, shared by every table on
            // that node. Most cases return the old value and store a new one passed in pItem.
            DbfData pData = pRDD.lpvCargo;
            String szValue;
            Int32 x;
            Boolean fFlag;
            String szOldPasswd;

            switch (uiIndex)
            {
                case 1:
                case 2:
                case 10:
                    pItem = true;
                    break;

                case 5:     // table extension
                    szValue = (String)pItem;
                    // Returns the stored extension or '.dbf', then stores pItem when a string was
                    // passed.
                    pItem = (String.IsNullOrEmpty(pData.szTableExt)) ? ".dbf" : pData.szTableExt;
                    if (szValue != null)
                    {
                        pData.szTableExt = szValue;
                    }
                    break;

                case 13:    // table type
                    x = (Int32)pItem;
                    // Only the Clipper and Visual FoxPro type values are accepted as a new
                    // default.
                    pItem = (pData.bTableType != 0) ? pData.bTableType : DBFTableType.Clipper;
                    if (x == DBFTableType.Clipper || x == DBFTableType.VisualFox)
                    {
                        pData.bTableType = x;
                    }
                    break;

                case 16:    // lock scheme
                    x = 0;
                    if (pItem != null && pItem is Int32)
                    {
                        x = (Int32)pItem;
                    }
                    pItem = (pData.bLockType != 0) ? pData.bLockType : Session.setGetDBFLockScheme();
                    if (x >= 1 && x <= 5)
                    {
                        pData.bLockType = x;
                    }
                    break;

                case 44:    // dirty read
                    // Dirty read is stored as 3 for on and 2 for off; the DirtyRead property ANDs
                    // the stored value with this table's uiDirtyRead.
                    fFlag = (pData.uiDirtyRead == 3);
                    if (pItem is Boolean)
                    {
                        pData.uiDirtyRead = ((Boolean)pItem) ? (UInt16)3 : (UInt16)2;
                    }
                    pItem = fFlag;
                    break;

                case 19:    // trigger
                    if (pData == null)
                    {
                        return false;
                    }
                    // Returns the previous trigger name, and passing an empty string clears it.
                    // The call returns false when there was no name and none was passed.
                    szValue = pData.szTrigger;
                    Boolean rc = false;
                    if (pItem is String)
                    {
                        rc = true;
                        pData.szTrigger = null;
                        if (((String)pItem).Length > 0)
                        {
                            pData.szTrigger = (String)pItem;
                        }
                    }
                    pItem = szValue;
                    if (szValue != null && szValue.Length > 0 || rc)
                    {
                        break;
                    }
                    return false;

                // A string stores a one-time pending value; a call without a string returns that
                // value and clears it, so it is used only once. Case 41 below follows the same
                // rule.
                case 40:    // pending trigger
                    if (pItem is String)
                    {
                        pData.szPendingTrigger = null;
                        if (((String)pItem).Length > 0)
                        {
                            pData.szPendingTrigger = (String)pItem;
                        }
                        break;
                    }
                    if (pData != null && pData.szPendingTrigger != null)
                    {
                        pItem = pData.szPendingTrigger;
                        pData.szPendingTrigger = null;
                        break;
                    }
                    return false;

                case 42:    // password
                    // Returns the previous password and stores a new one passed as a string, with
                    // an empty string clearing it. The call returns false when none was stored and
                    // none was passed.
                    szOldPasswd = pData.szPasswd;
                    Boolean rcPresent = false;
                    if (pItem is String)
                    {
                        rcPresent = true;
                        pData.szPasswd = null;
                        if (((String)pItem).Length > 0)
                        {
                            pData.szPasswd = (String)pItem;
                        }
                    }
                    pItem = szOldPasswd;
                    if (szOldPasswd != null || rcPresent)
                    {
                        break;
                    }
                    return false;

                case 41:    // pending password
                    if (pItem is String)
                    {
                        pData.szPendingPasswd = (String)pItem;
                        break;
                    }
                    if (pData.szPendingPasswd != null)
                    {
                        pItem = pData.szPendingPasswd;
                        pData.szPendingPasswd = null;
                        break;
                    }
                    return false;

                default:
                    return base.RddInfo(pRDD, uiIndex, ulConnect, ref pItem);
            }
            return true;
        }

        #endregion

        protected Boolean DirtyRead
        {
            get
            {
                // True when the driver's dirty-read setting and this table's uiDirtyRead share a
                // bit.
                return ((this.RddNode.lpvCargo.uiDirtyRead & this.uiDirtyRead) != 0);
            }
        }
        public void Dispose()
        {
            // Closes only the data file handle. It writes no pending record or header and releases
            // no locks, all of which Close does.
            if (dbfHandler != null)
            {
                dbfHandler.Close();
                dbfHandler = null;
            }
        }


    }
}
