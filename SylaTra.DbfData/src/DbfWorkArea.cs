/*
 * Holds the shared base logic for a DBF table work area: field definitions, record movement with
 * filter and deleted-record skipping, locate, eval and transfer loops over a record scope,
 * parent/child relations, and session-backed settings queries. Concrete subclasses supply raw
 * storage through the abstract members such as SkipRaw, GoTo, GetValue and PutValue, and the
 * methods here are built on them. Filter, locate and relation expressions are compiled by
 * DbfCompiler into DbfModule objects and run through DbfFunctions.Eval, and each result passes
 * through the shared valResult field, so a result must be read before the next evaluation
 * overwrites it. Position state lives in fBof, fEof, fFound, fTop and fBottom, which Skip,
 * SkipFilter and the scope loops read and update. Relations form a singly linked list headed by
 * lpdbRelations; SetRel appends to it and raises the child's parent count, and ClearRel unlinks
 * entries and lowers it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SylaTra.DbfData
{
    using Macro;
    using System.IO;

    /// <summary>
    /// Abstract base for one open table area; the public methods combine the abstract record
    /// primitives with session settings taken from Session, which must be set before RddNode,
    /// SkipFilter, DTOC or RddInfo are used.
    /// </summary>
    abstract class DbfWorkArea : IDbfMashine
    {
        /* Field types */
        private const uint FIELD_CHARACTER = 1;
        /// <summary>
        /// These codes are the internal uiType values that CreateFields assigns from a type letter
        /// and that FieldInfo maps back to a letter; FIELD_TIME and FIELD_DATE_TIME both map back
        /// to "T".
        /// </summary>
        private const uint FIELD_LOGICAL = 2;
        private const uint FIELD_DATE = 3;
        private const uint FIELD_DOUBLE = 4;
        private const uint FIELD_FLOAT = 5;
        private const uint FIELD_INTEGER = 6;
        private const uint FIELD_BINARY_DOUBLE = 7;
        private const uint FIELD_DATE_TIME = 8;
        private const uint FIELD_CURRENCY = 9;
        private const uint FIELD_DOUBLE_MONEY = 10;
        private const uint FIELD_VARBINARY = 11;
        private const uint FIELD_AUTOINCREMENT = 12;
        private const uint FIELD_LONG = 13;
        private const uint FIELD_ULONG = 14;
        private const uint FIELD_VARLENGTH = 15;
        private const uint FIELD_MEMO = 16;
        private const uint FIELD_VARCHAR = 17;
        private const uint FIELD_PICTURE = 18;
        private const uint FIELD_OLE = 19;
        private const uint FIELD_MEMO_VARBINARY = 20;
        private const uint FIELD_TIME = 21;

        /* FieldInfo items */
        private const uint DBS_NAME = 1;
        /// <summary>
        /// Selectors for the uiType argument of FieldInfo, together with DBS_NAME above; any other
        /// value makes FieldInfo return false.
        /// </summary>
        private const uint DBS_TYPE = 2;
        private const uint DBS_LEN = 3;
        private const uint DBS_DEC = 4;
        private const uint DBS_FLAG = 5;
        private const uint DBS_STEP = 6;

        /* Info items */
        private const uint DBI_BAD_RDD = 1;
        /// <summary>
        /// Selectors handled by Info; values not listed in its switch make Info return false.
        /// </summary>
        private const uint DBI_AREANAME = 2;
        private const uint DBI_REL_ROOT = 3;
        private const uint DBI_MEMO_BLOCK = 4;
        private const uint DBI_RECORD = 5;
        private const uint DBI_TRANSREC = 6;
        private const uint DBI_REL_KID = 7;
        private const uint DBI_POSITION = 8;
        private const uint DBI_TABLEEXT = 9;
        private const uint DBI_PASSWORD = 20;
        private const uint DBI_REL_COUNT = 22;
        private const uint DBI_BOF = 26;
        private const uint DBI_EOF = 27;
        private const uint DBI_FILTER = 28;
        private const uint DBI_FOUND = 29;
        private const uint DBI_FCOUNT = 30;
        private const uint DBI_SYNTHID = 31;
        private const uint DBI_ALIAS = 33;
        private const uint DBI_SHARED = 36;
        private const uint DBI_DB_VERSION = 101;
        private const uint DBI_RDD_VERSION = 102;
        private const uint DBI_RDD_ID = 134;
        private const uint DBI_REL_SCOPED = 137;
        private const uint DBI_RELATIVE = 144;
        private const uint DBI_REL_PARENTEXPR = 145;
        private const uint DBI_READONLY = 150;

        /* RddInfo items */
        private const uint RDDI_BAD_RDD = 1;
        /// <summary>
        /// Selectors handled by RddInfo, several of which read and replace a session setting.
        /// </summary>
        private const uint RDDI_PENDINGTRANS = 2;
        private const uint RDDI_RELATIVE = 3;
        private const uint RDDI_ALIAS = 4;
        private const uint RDDI_TABLEEXT = 5;
        private const uint RDDI_MEMO_EXT = 6;
        private const uint RDDI_SYNTHID = 7;
        private const uint RDDI_SYNTHPATH = 8;
        private const uint RDDI_SYNTHROOT = 9;
        private const uint RDDI_ENCRYPT = 10;
        private const uint RDDI_DECRYPT = 11;
        private const uint RDDI_CONNECTION = 12;
        private const uint RDDI_MEMO_TYPE = 13;
        private const uint RDDI_INDEX_NODESIZE = 14;
        private const uint RDDI_CODEPAGE = 15;
        private const uint RDDI_LOCKSCHEME = 16;
        private const uint RDDI_INDEX_COUNT = 17;
        private const uint RDDI_MEMO_STATICENTRIES = 18;
        private const uint RDDI_TRIGGER = 19;
        private const uint RDDI_MEMO_TOTALENTRIES = 20;
        private const uint RDDI_REINDEX = 21;
        private const uint RDDI_STRICTREAD = 22;
        private const uint RDDI_OPTIMIZE = 24;
        private const uint RDDI_FORCEOPT = 25;
        private const uint RDDI_AUTOOPEN = 26;
        private const uint RDDI_AUTOORDER = 27;
        private const uint RDDI_AUTOSHARE = 28;
        private const uint RDDI_ENCRYPTED = 29;
        private const uint RDDI_SORTRECNO = 30;
        private const uint RDDI_MULTIKEY = 31;
        private const uint RDDI_MEMO_BLOCK = 32;
        private const uint RDDI_MEMO_NEXTBLOCK = 33;
        private const uint RDDI_MEMO_EXTENDED = 37;
        private const uint RDDI_DEBUGLEVEL = 40;

        /* Session settings */
        private const uint HB_SET_MBLOCKSIZE = 41;
        /// <summary>
        /// Setting identifiers that RddInfo passes to Session.setSetItem when a caller supplies a
        /// new value.
        /// </summary>
        private const uint HB_SET_MFILEEXT = 42;
        private const uint HB_SET_STRICTREAD = 43;
        private const uint HB_SET_OPTIMIZE = 44;
        private const uint HB_SET_AUTOORDER = 46;
        private const uint HB_SET_AUTOSHARE = 47;
        private const uint HB_SET_FORCEOPT = 107;
        private const uint HB_SET_DBFLOCKSCHEME = 108;

        /* OrderInfo items */
        private const uint DBOI_ISDESC = 6;
        /// <summary>
        /// Order query codes that ChildEnd and RelEval pass to OrderInfo; the base OrderInfo
        /// answers none of them and returns false.
        /// </summary>
        private const uint DBOI_SCOPETOP = 39;
        private const uint DBOI_SCOPEBOTTOM = 40;
        private const uint DBOI_SCOPETOPCLEAR = 41;
        private const uint DBOI_SCOPEBOTTOMCLEAR = 42;

        /* Transfer flags */
        private const uint DBT_MATCHSTRUCTURE = 1;
        /// <summary>
        /// Bit flags tested in TransRec; both must be set together for the raw whole-record copy
        /// path.
        /// </summary>
        private const uint DBT_DONTDELETE = 2;

        /// <summary>
        /// One Random shared by every work area, created lazily on the first GetRandomNum call.
        /// </summary>
        private static Random _Random = null;
        /// <summary>
        /// The shown callers pass 0, 1 or -1; Skip and SkipFilter stop their loops only through
        /// fBof, fEof or a false return, so an implementation must set those flags at the file
        /// ends.
        /// </summary>
        internal abstract bool SkipRaw(int lToSkip);
        public abstract bool GoTo(uint lToSkip);
        public abstract bool Deleted();

        /// <summary>
        /// Writes the current record's deleted state into the ref argument; a false return is
        /// passed up unchanged by SkipFilter and TransRec.
        /// </summary>
        internal abstract bool _Deleted(ref bool Deleted);
        public abstract bool GoTop();
        internal abstract bool GoToId(uint ulRecId);
        public abstract uint RecNo();
        /// <summary>
        /// _RecNo and _RecCount feed the DBI_RELATIVE case of Info, which compares the record
        /// number with the record count plus one.
        /// </summary>
        internal abstract bool _RecNo(ref uint ulRecNo);

        internal abstract bool _RecCount(ref uint pRecCount);
        public abstract bool GetRec(byte[] pBuffer);
        public abstract bool Append(bool bUnLockAll);
        public abstract bool PutRec(byte[] pBuffer);
        public abstract bool PutValue(uint uiIndex, object pItem);
        public abstract bool GetValueFile(uint uiIndex, byte[] szFile, uint uiMode);
        public abstract bool GetValue(uint uiIndex, ref object pItem);
        public abstract bool ForceRel();
        public abstract bool DeleteRec();

        /// <summary>
        /// Called by SyncChildren once for each relation in which this area is the child.
        /// </summary>
        internal abstract bool ChildSync(DBRELINFO pRelInfo);
        public abstract bool Seek(object eExpression);
        /// <summary>
        /// RelEval calls this overload with false, the relation key value and false.
        /// </summary>
        public abstract bool Seek(bool p1, object p2, bool p3);

        protected abstract bool RawLock(uint uiAction, uint ulRecNo);
        protected abstract bool WriteDBHeader();
      
        internal abstract bool OpenMemFile(DBOPENINFO pOpenInfo);
        public abstract bool Flush();
        public abstract void SetOrderTo(string tagName);
        public abstract void SetOrderTo(string tagName, string cdxFileName);
        public abstract void SetOrderTo(int tagNumber);
        public abstract void SetOrderTo(int tagNumber, string cdxFileName);


        /// <summary>
        /// Formats a date according to Session.setGetDateFormat, taking its pattern from the
        /// current thread culture and not from the chosen format.
        /// </summary>
        public string DTOC(DateTime dExpression)
        {
            // SHORT uses the standard "d" format; every named format below uses the culture's
            // ShortDatePattern, so under one culture GERMAN and USA give the same text.
            switch (Session.setGetDateFormat)
            {
                case SetDateFormat.SHORT:
                    return (dExpression.ToString("d"));
                default:
                    // Values not listed fall back to DateTime.ToString(), which also prints the
                    // time part.
                    return ( dExpression.ToString());
                case SetDateFormat.AMERICAN:
                case SetDateFormat.ANSI:
                case SetDateFormat.BRITISH:
                case SetDateFormat.FRENCH:
                case SetDateFormat.GERMAN:
                case SetDateFormat.ITALIAN:
                case SetDateFormat.JAPAN:
                case SetDateFormat.TAIWAN:
                case SetDateFormat.USA:
                case SetDateFormat.MDY:
                case SetDateFormat.DMY:
                case SetDateFormat.YMD:
                    System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                    string format = culture.DateTimeFormat.ShortDatePattern;
                    return dExpression.ToString(format, culture.DateTimeFormat);
            }
        }

        /// <summary>
        /// Counts the entries in Fields, which can differ from uiFieldExtent if fewer fields were
        /// added than declared.
        /// </summary>
        public int FieldCount
        {
            get
            {
                return Fields.Count;
            }
        }

        /// <summary>
        /// Returns a 1-based index, or 0 when no field matches; for Fields ID and NAME, "name"
        /// becomes "NAME" and returns 2. Only the argument is uppercased and the comparison is
        /// ordinal, so a stored name matches only if it is already upper case.
        /// </summary>
        public int GetFieldIndexByName(string name)
        {
            name = name.ToUpper();
            for (int uiCounter = 0; uiCounter < Fields.Count; uiCounter++)
            {
                if (Fields[uiCounter].Name == name)
                {
                    return uiCounter + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Area number read by RelArea from each child to decide whether a relation number exists.
        /// </summary>
        internal uint uiArea = 0;					 /* Work area number */
        internal string atomAlias = null;            /* Alias of the WorkArea */
        /// <summary>
        /// Declared field count stored by SetFieldExtent; FieldName uses it as its upper bound.
        /// </summary>
        internal uint uiFieldExtent = 0;             /* Total number of fields */
        internal uint uiFieldHidden = 0;             /* Total number of fields Hidden */
        /// <summary>
        /// Scratch slot for the last compiled module or evaluation result; Compile, Eval and
        /// EvalBlock write it and callers read it right after.
        /// </summary>
        internal object valResult;
        public DbfSession Session=null;

        /// <summary>
        /// Field definitions in table order; every public index over this list is 1-based.
        /// </summary>
        public List<DbfFieldInfo> Fields = new List<DbfFieldInfo>();
        /// <summary>
        /// Scope of the current LOCATE, filled by SetLocate and read by _Locate and Continue.
        /// </summary>
        internal DBSCOPEINFO dbsi = new DBSCOPEINFO();
        /// <summary>
        /// Active filter; its itmCobExpr is what SkipFilter evaluates on each candidate record.
        /// </summary>
        internal DBFILTERINFO dbfi = new DBFILTERINFO() ;
        /// <summary>
        /// Skip clears fTop and fBottom before moving, and SkipFilter reads fBottom to choose how
        /// to recover from the beginning of the file.
        /// </summary>
        internal bool fTop = false;
        internal bool fBottom = false;

        internal bool fBof = false;			        /* Beginning-of-file encountered */
        internal bool fEof = false;			        /* End-of-file encounterd */
        internal bool fFound = false;			    /* Last search succeeded */
        /// <summary>
        /// Current order conditions; OrderCondition nulls the old object's members before replacing
        /// it.
        /// </summary>
        internal DBORDERCONDINFO lpdbOrdCondInfo = null; /* Order Conditions */
        /// <summary>
        /// Head of the relation list where this area is the parent; each entry links on through
        /// lpdbriNext.
        /// </summary>
        internal DBRELINFO lpdbRelations = null;		/* Parent/Child relations */
        /// <summary>
        /// Raised by ChildStart and lowered by ChildEnd as parent areas attach and detach relations
        /// to this area.
        /// </summary>
        internal uint uiParents = 0;			     /* Number of parents with this area as a child */
        internal uint heap = 0;
        internal uint heapSize = 0;

        internal int rddID;                    /* RDD ID of WorkArea */
        private RDDNODE _RddNode;

        /// <summary>
        /// NewArea sets this to 10.
        /// </summary>
        internal uint uiMaxFieldNameLength; /* Maximum field name length */
        /// <summary>
        /// Text encoding for the area; Close resets it to null.
        /// </summary>
        internal System.Text.Encoding Encoder = null;

        /// <summary>
        /// Node for rddID, fetched from the session on first read and cached until Close clears it.
        /// </summary>
        protected RDDNODE RddNode
        {
            get
            {
                if (_RddNode == null) _RddNode = Session.rddGetNode(rddID);
                return _RddNode;
            }
            set { _RddNode = value; }
        }

        /// <summary>
        /// ForceRel runs before the flag is read, so any relation positioning a subclass does there
        /// is applied first.
        /// </summary>
        public virtual bool Bof
        {
            get
            {
                ForceRel();
                return fBof;
            }
        }

        /// <summary>
        /// Returns the raw flag without calling ForceRel, for use inside the scope loops.
        /// </summary>
        internal virtual bool _Bof(ref bool pBof)
        {
            pBof = fBof;
            return true;
        }

        public virtual bool Eof
        {
            get
            {
                ForceRel();
                return fEof;
            }
        }

        internal virtual bool _Eof(ref bool pEof)
        {
            pEof = fEof;
            return true;
        }

        public bool Found
        {
            get
            {
                ForceRel();
                return fFound;
            }
        }
        /// <summary>
        /// Moves lToSkip records one step at a time, running SkipFilter after each raw step so
        /// hidden records are not counted.
        /// </summary>
        public virtual bool Skip(int lToSkip)
        {

            // A zero move is passed straight to SkipRaw(0) without touching fTop, fBottom or the
            // filter.
            if (lToSkip == 0)
            {
                return (SkipRaw(0));
            }

            fTop = fBottom = false;
            int lUpDown;
            if (lToSkip > 0)
            {
                lUpDown = 1;
            }
            else
            {
                lUpDown = -1;
                // A negative count becomes a step count and a -1 direction; Skip(-3) runs three
                // single backward steps.
                lToSkip = -lToSkip;
            }
            // Post-decrement, so a count of 2 runs the body exactly twice.
            while ((lToSkip--) > 0)
            {
                if (!SkipRaw(lUpDown))
                {
                    return false;
                }
                if (!SkipFilter(lUpDown))
                {
                    return false;
                }
                // Reaching either end stops the loop early, even if steps remain.
                if (fBof || fEof)
                {
                    break;
                }
            }
            // After a backward move fEof is forced false and after a forward move fBof is forced
            // false, so only the flag in the direction of travel can stay set.
            if (lUpDown < 0)
            {
                fEof = false;

            }
            else
            {
                fBof = false;
            }
            return (true);
        }

        /// <summary>
        /// Moves in one direction from the current record until it finds one that is visible,
        /// meaning it is not hidden as deleted and passes the filter, or until an end of file is
        /// reached.
        /// </summary>
        protected bool SkipFilter(int lUpDown)
        {
            bool lResult;
            bool fDeleteTest = false;

            // With no filter and deleted records visible, every record is acceptable and nothing
            // moves.
            if (dbfi.itmCobExpr == null && !Session.DeletedInaccessible)
            {
                return true;
            }

            // Only the sign matters; any positive value steps by 1 and any negative by -1.
            lUpDown = (lUpDown < 0) ? (-1) : (1);
            // Captured before the loop; when called from Skip, fBottom was just cleared, so this
            // is false on that path.
            bool fWasBottom = fBottom;
            while ((!fBof) && (!fEof))
            {
                // Deleted records are stepped over before the filter is tested, and continue
                // re-checks the next record from the top.
                if (Session.DeletedInaccessible)
                {
                    if (!_Deleted(ref fDeleteTest))
                    {
                        return false;
                    }
                    if (fDeleteTest)
                    {
                        if (!SkipRaw(lUpDown))
                        {
                            return false;
                        }
                        continue;
                    }
                }

                if (dbfi.itmCobExpr == null)
                {
                    break;

                }
                // EvalBlock puts the filter result in valResult; a non-boolean or true result
                // accepts the record, and only a boolean false moves on.
                if (EvalBlock(dbfi.itmCobExpr) == false)
                {
                    return false;
                }
                if ((valResult is bool) == false || (bool)valResult == true)
                {
                    break;

                }

                if (!SkipRaw(lUpDown))
                {
                    return false;
                }

            }
            // Running off the top while moving backward leaves the cursor outside the table, so it
            // is brought back: GoTo(0) if the area was at the bottom, otherwise GoTop.
            if (fBof && lUpDown < 0)
            {
                if (fWasBottom)
                {
                    lResult = GoTo(0);

                }
                else
                {
                    lResult = GoTop();
                    // Set again after GoTop so the caller still sees that the move hit the
                    // beginning of the file.
                    fBof = true;
                }
            }
            else
            {
                lResult = true;
            }

            return (lResult);
         }
        /// <summary>
        /// Appends a field definition after checking that its trimmed name is not empty; the stored
        /// Name is not trimmed or uppercased here.
        /// </summary>
        public virtual bool AddField(DbfFieldInfo pFieldInfo)
        {
            string szFieldName = pFieldInfo.Name.Trim().ToUpper();
            if (szFieldName.Length == 0 ) 
                return false;
            // Nullable and variable-length fields each take the next slot from bFlagCount; a
            // nullable field followed by a 'Q' field gets bNullPos 0 and bVarPos 1.
            if ((pFieldInfo.Flags & DbfFieldFlags.Nullable) != 0)
            {
                pFieldInfo.bNullPos = bFlagCount++;
            }
            if (pFieldInfo.uiType == FIELD_VARLENGTH)
            {
                pFieldInfo.bVarPos = bFlagCount++;
            }
            // Hidden fields are counted in uiFieldHidden but still added to Fields.
            if ((pFieldInfo.Flags & DbfFieldFlags.Hidden) != 0)
            {
                uiFieldHidden++;
            }
            Fields.Add(pFieldInfo);
            return true;
        }
        /// <summary>
        /// Next free flag slot, shared by nullable and variable-length fields in the order they are
        /// added.
        /// </summary>
        internal int bFlagCount = 0;
        internal uint uNullFlagField;

      /// <summary>
      /// Turns a caller's structure list into normalized field definitions, fixing each length and
      /// decimal count by type letter, then adds them through AddField.
      /// </summary>
      protected  bool CreateFields(List<DbfFieldInfo> pStruct)
        {
            uint uiLen, uiDec;
            int uiCount = pStruct.Count; /* Number of Fields */
            // The extent is recorded before any field is added, so FieldName's bound reflects the
            // requested count even if a later field fails.
            if (!this.SetFieldExtent(( uint)uiCount))
            {
                return false;
            }

            for (int uiCounter = 0; uiCounter < uiCount; uiCounter++)
            {
                DbfFieldInfo fieldInfo = new DbfFieldInfo();
                fieldInfo.uiTypeExtended = 0;
                DbfFieldInfo pData = pStruct[uiCounter];

                fieldInfo.Name = pData.Name;

                // Length and decimals go through int, so negative values become 0 before they are
                // stored as uint.
                int itmp = (int)pData.Len;
                if (itmp < 0) itmp = 0;
                 fieldInfo.Len= (uiLen = (uint)itmp);
                itmp = (int)pData.Dec;
                if (itmp < 0) itmp = 0;
                uiDec = (uint)itmp;
                // Decimals start at 0 and are copied only for types that keep them: I, Z, 8, B, N
                // and F; 'Y' fixes them at 4.
                fieldInfo.Dec = 0;
              
                fieldInfo.Flags = pData.Flags;
                itmp = (int)pData.Type;
                fieldInfo.Type = pData.Type;
                // Switches on the type character's code.
                switch (itmp)
                {
                    case 'C': /* Character */
                        fieldInfo.uiType = FIELD_CHARACTER;
                        fieldInfo.Len = uiLen;
                        break;
                    case 'L': /* Logical */
                        fieldInfo.uiType = FIELD_LOGICAL;
                        fieldInfo.Len = 1;
                        break;
                    case 'D': /* DateType */
                        fieldInfo.uiType = FIELD_DATE;
                        // Dates keep a length of 3 or 4, and any other length becomes 8; a length
                        // of 5 gives 8.
                        fieldInfo.Len = (uiLen == 3 || uiLen == 4) ? uiLen : 8; /* length is 3 or 4 */
                        break;
                    case 'I': /* Integer */
                        fieldInfo.uiType = FIELD_INTEGER;
                        // Reads as (1..4) or 8, else 4: length 3 stays 3, 8 stays 8, and 0 or 6
                        // become 4.
                        fieldInfo.Len=(uint)(uiLen > 0 && uiLen <= 4 || uiLen == 8 ? (int)uiLen : 4);

                        fieldInfo.Dec = uiDec;
                        break;
                    case 'Y': /* Number stored in DWORD */
                        fieldInfo.uiType = FIELD_LONG;
                        fieldInfo.Len = 8;
                        fieldInfo.Dec = 4;
                        break;
                    case 'Z': /* Integer stored in DWORD */
                        fieldInfo.uiType = FIELD_ULONG;
                        fieldInfo.Len = 8;
                        fieldInfo.Dec = uiDec;
                        break;
                    // The digit sets the width, so '2' gives length 2 and '4' gives 4, both stored
                    // as FIELD_INTEGER and reported back as "I".
                    case '2':
                    case '4':
                        fieldInfo.uiType = FIELD_INTEGER;
                        fieldInfo.Len = (uint)(itmp - '0');
                        break;
                    case '8':
                    case 'B':
                        fieldInfo.uiType = FIELD_BINARY_DOUBLE;
                        fieldInfo.Len = 8;
                        fieldInfo.Dec = uiDec;
                        break;
                    case 'N': /* Numeric */
                        fieldInfo.uiType = FIELD_DOUBLE;
                        fieldInfo.Dec = uiDec;
                        break;
                    case 'F': /* Float */
                        fieldInfo.uiType = FIELD_FLOAT;
                        fieldInfo.Dec = uiDec;
                        break;
                    // A length of 4 selects the time-only type; any other length gives an 8-byte
                    // date-time.
                    case 'T': /* DateTime */
                        if (uiLen == 4) {
                            fieldInfo.uiType = FIELD_TIME;
                            fieldInfo.Len = 4;
                        } else {
                            fieldInfo.uiType = FIELD_DATE_TIME;
                            fieldInfo.Len = 8;
                        }
                        break;              
                    case '@':
                        fieldInfo.uiType = FIELD_CURRENCY;
                        fieldInfo.Len = 8;
                        break;
                    case '=':
                        fieldInfo.uiType = FIELD_DOUBLE_MONEY;
                        fieldInfo.Len = 8;
                        break;
                   
                    case '^':
                        fieldInfo.uiType = FIELD_VARBINARY;
                        fieldInfo.Len = 8;
                        break;
                    case '+':
                        fieldInfo.uiType = FIELD_AUTOINCREMENT;
                        fieldInfo.Len = 4;
                        break;
                    case 'Q': /* dbfVarLength */
                        fieldInfo.uiType = FIELD_VARLENGTH;
                        // Lengths above 255 are cut to 255, so 300 becomes 255.
                        fieldInfo.Len = (uiLen > 255) ? 255 : uiLen;
                        break;
                    case 'M': /* dbfMemo */
                        fieldInfo.uiType = FIELD_MEMO;
                        // Memo-like fields keep a length of 4 and become 10 otherwise; P, W and G
                        // below follow the same rule.
                        fieldInfo.Len = (uint)(uiLen == 4 ? 4 : 10);
                        break;
                    case 'V': /* dbfVarMemo */
                        fieldInfo.uiType = FIELD_VARCHAR;
                        // Lengths below 3, or exactly 5, become 6; 4 and 8 are kept.
                        fieldInfo.Len = (uiLen < 3 || uiLen == 5) ? 6 : uiLen;
                        break;
                    case 'P': // Picture
                        fieldInfo.uiType = FIELD_PICTURE;
                        fieldInfo.Len = (uint)(uiLen == 4 ? 4 : 10);
                        break;
                    case 'W': // OLE
                        fieldInfo.uiType = FIELD_OLE;
                        fieldInfo.Len = (uint)(uiLen == 4 ? 4 : 10);
                        break;
                    case 'G': // Varbinary with memo
                        fieldInfo.uiType = FIELD_MEMO_VARBINARY;
                        fieldInfo.Len = (uint)(uiLen == 4 ? 4 : 10);
                        break;

                    default:
                        // An unknown letter stops the whole build with DbfException, and the
                        // message shows the character's numeric code because itmp is an int.
                        throw new DbfException(string.Format( "{0} '{1}'", DbfErrorMessage.ErrorDataType, itmp));
                }/* switch */
                // Stops at the first field AddField rejects; fields added before it stay in
                // Fields.
                if (!AddField(fieldInfo)) return false;
            }/* for uiCounter */
            return true;
        }/* CreateFields */

        /// <summary>
        /// Answers one property of a field chosen by uiType; iIndex is 1-based, so 1 reads
        /// Fields[0].
        /// </summary>
        public bool FieldInfo(int iIndex, uint uiType, ref object pItem)
        {
            // An index above FieldCount returns false and leaves pItem unchanged.
            if (iIndex > FieldCount)
                return false;
            DbfFieldInfo pField = Fields[iIndex - 1];
            switch (uiType)
            {
                case DBS_NAME:
                    pItem = pField.Name;
                    break;
                case DBS_TYPE:
                    // Maps the internal code back to a type letter, so a field created as '8'
                    // reports "B" and one created as '2' reports "I"; unknown codes give "U".
                    switch (pField.uiType)
                    {
                        case FIELD_CHARACTER:
                            pItem = "C";
                            break;
                        case FIELD_LOGICAL:
                            pItem = "L";
                            break;
                        case FIELD_DATE:
                            pItem = "D";
                            break;
                        case FIELD_DOUBLE:
                            pItem = "N";
                            break;
                        case FIELD_INTEGER:
                            pItem = "I";
                            break;
                        case FIELD_BINARY_DOUBLE:
                            pItem = "B";
                            break;
                        case FIELD_FLOAT:
                            pItem = "F";
                            break;
                        case FIELD_TIME:
                        case FIELD_DATE_TIME:
                            pItem = "T";
                            break;
                        case FIELD_CURRENCY:
                            pItem = "@";
                            break;
                        case FIELD_DOUBLE_MONEY:
                            pItem = "=";
                            break;
                        case FIELD_VARBINARY:
                            pItem = "^";
                            break;
                        case FIELD_AUTOINCREMENT:
                            pItem = "+";
                            break;
                        case FIELD_LONG:
                            pItem = "Y";
                            break;
                        case FIELD_ULONG:
                            pItem = "Z";
                            break;
                        case FIELD_VARLENGTH:
                            pItem = "Q";
                            break;
                        case FIELD_MEMO:
                            pItem = "M";
                            break;
                        case FIELD_VARCHAR:
                            pItem = "V";
                            break;
                        case FIELD_PICTURE:
                            pItem = "P";
                            break;
                        case FIELD_OLE:
                            pItem = "W";
                            break;
                        case FIELD_MEMO_VARBINARY:
                            pItem = "G";
                            break;
                        default:
                            pItem = "U";
                            break;
                    }
                    break;
                case DBS_LEN:
                    pItem = pField.Len;
                    break;
                case DBS_DEC:
                    pItem = pField.Dec;
                    break;
                case DBS_FLAG:
                    pItem = pField.Flags;
                    break;
                case DBS_STEP:
                    pItem = pField.Step;

                    break;

                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Like FieldInfo's name case, but bounded by uiFieldExtent instead of the Fields count.
        /// </summary>
        public bool FieldName(int iIndex, ref string szName)
        {
            if (iIndex > this.uiFieldExtent)
                return false;
            DbfFieldInfo pField = Fields[iIndex - 1];
            szName = pField.Name;
            return true;
        }

        /// <summary>
        /// Records the declared count only; Fields is not resized.
        /// </summary>
        public virtual bool SetFieldExtent(uint uiFieldExtent)
        {
            this.uiFieldExtent = uiFieldExtent;
            return (true);
        }
        /// <summary>
        /// Throws DbfNotImplementedException, so Info's DBI_ALIAS case ends in that exception.
        /// </summary>
        internal bool Alias(ref string szAlias)
        {
            throw new DbfNotImplementedException();
        }
        /// <summary>
        /// Close workarea.
        /// </summary>
        public virtual bool Close()
        {
            /*
             * Clear the filter, the relations and the locate scope.
             */
            ClearFilter();
            // The filter, the relations (each child is told through ChildEnd), the locate scope
            // and then the session's parent relations are cleared before the area's own fields are
            // reset.
            ClearRel();
            ClearLocate();
            Session.rddCloseAllParentRelations(this);

            /*
             * Reset work area structure
             */
            if (atomAlias != null)
            {
                atomAlias = null;
            }

            // Clearing the cached node makes the next RddNode read fetch it again from the
            // session.
            _RddNode = null;
            Encoder = null;

            return (true);
        }

        /// <summary>
        /// Get workarea information.
        /// </summary>
        /// <param name="uiIndex"></param>
        /// <param name="pItem"></param>
        /// <returns></returns>
        public virtual bool Info(uint uiIndex, ref object pItem)
        {
         
            DBRELINFO lpdbRelList;
            uint uiCount;
            string szAlias;
            int uiCounter;
            bool fRelational;
            DBRELINFO lpdbRelCounter;
            uint uiRecNo2, uiRecCount;
            // Each case fills pItem and returns true; the cases that cannot answer set pItem to
            // null and return false, and unknown indexes return false without touching pItem.
            switch (uiIndex)
            {

                // These flags are reported as false by the base class.
                case DBI_BAD_RDD: 
                case DBI_AREANAME: 
                case DBI_PASSWORD: 
                case DBI_SHARED: 
                    
                    pItem = false;break;

                case DBI_RECORD:
                case DBI_TRANSREC:
                case DBI_RDD_ID:
                    pItem = null;
                    return false;

                case DBI_REL_ROOT:
                case DBI_REL_KID:
                case DBI_SYNTHID:
                    pItem = 0;
                    break;
                case DBI_MEMO_BLOCK:
                    pItem = 0;
                    break;

                case DBI_POSITION:
                    throw new DbfNotImplementedException(uiIndex.ToString());

                // Passed on to RddInfo, whose base version returns null and false for
                // RDDI_TABLEEXT.
                case DBI_TABLEEXT:
                    pItem = null;
                    return RddInfo(Session.rddGetNode(rddID), RDDI_TABLEEXT, 0, ref pItem);

                // Counts the nodes in the relation list; three relations give 3.
                case DBI_REL_COUNT:
                    lpdbRelList = lpdbRelations;
                    uiCount = 0;
                    while (lpdbRelList != null)
                    {
                        uiCount++;
                        lpdbRelList = lpdbRelList.lpdbriNext;
                    }
                    pItem = uiCount;
                    break;

                case DBI_BOF:
                    pItem = (object)fBof;
                    break;

                case DBI_EOF:
                    pItem = (object)fEof;
                    break;
                case DBI_FILTER:
                    pItem = dbfi.abFilterText;
                    break;
                case DBI_FOUND:
                    pItem=fFound;
                    break;
                case DBI_FCOUNT:
                     pItem = (object)FieldCount;
                     break;

                case DBI_ALIAS:
                    szAlias = null;
                    if (!Alias(ref szAlias))
                    {
                        return false;
                    }
                    pItem = szAlias;
                    break;

                case DBI_DB_VERSION:
                case DBI_RDD_VERSION:
                    pItem = null;
                    break;

                // pItem must hold a boxed int on entry, giving a 1-based relation number; 2
                // returns the second relation's isScoped, and 0 or a number past the end gives
                // false.
                case DBI_REL_SCOPED:
                    uiCounter = (int)pItem;
                    fRelational = false;
                    if (uiCounter > 0)
                    {
                        for (lpdbRelCounter = lpdbRelations; lpdbRelCounter != null; lpdbRelCounter = lpdbRelCounter.lpdbriNext)
                        {
                            if ((uiCounter = uiCounter - 1) == 0)
                            {
                                fRelational = lpdbRelCounter.isScoped;
                                break;
                            }
                        }
                    }
                    pItem = fRelational;
                    break;

                // A record number of 0 reports false; otherwise the result is false only when the
                // number is one past the record count, so with 10 records, record 11 gives false
                // and record 5 gives true.
                case DBI_RELATIVE:
                    uiRecCount = 0;
                    uiRecNo2 = 0;
                    if (!_RecNo(ref uiRecNo2))
                    {
                        return false;
                    }
                    if (uiRecNo2 == 0)
                    {
                        pItem = false;
                        break;
                    }
                    if (!_RecCount(ref uiRecCount))
                    {
                        return false;
                    }
                    pItem = (object)(uiRecNo2 != uiRecCount + 1);
                    break;

                case DBI_READONLY:
                    pItem = false;
                    break;

                case DBI_REL_PARENTEXPR:
                    throw new DbfNotImplementedException(uiIndex.ToString());

                default:                            /* Unknown */
                    return (false);
            }

            return (true);
        }

        /// <summary>
        /// Base version answers no order query: it zeroes itmResult and returns false, which also
        /// makes RelEval fail unless a subclass overrides this.
        /// </summary>
        public virtual bool OrderInfo(uint index, ref DBORDERINFO pInfo)
        {
            pInfo.itmResult = 0;
            return (false);
        }

        /// <summary>
        /// Resets relation and result state for a fresh area and sets the maximum field name length
        /// to 10.
        /// </summary>
        internal bool NewArea()
        {
            valResult = null;
            lpdbRelations = null;
            uiParents = 0;
            uiMaxFieldNameLength = 10;
            return (true);
        }

        /// <summary>
        /// Open(Default)
        /// </summary>
        /// <param name="dbfFileName"> File name of
        /// database</param>
        /// <returns> True if OK</returns>
        public virtual bool Open(string dbfFileName)
        {
            // The single-name overload opens shared and read-write.
            DBOPENINFO pOpenInfo = new DBOPENINFO();

            pOpenInfo.abName = dbfFileName;
            pOpenInfo.fReadonly =false;
            pOpenInfo.fShared = true;
            return Open(pOpenInfo);
        }

        /// <summary>
        /// Open for with Shared and Ready modes for aditional control.
        /// </summary>
        /// <param name="dbfFileName"></param>
        /// <param name="Shared"></param>
        /// <param name="Readonly"></param>
        /// <returns></returns>
        public virtual bool Open(string dbfFileName, bool Shared, bool Readonly)
        {
            DBOPENINFO pOpenInfo = new DBOPENINFO();

            pOpenInfo.abName = dbfFileName;
            pOpenInfo.fReadonly = Readonly;
            pOpenInfo.fShared = Shared;
            return Open(pOpenInfo);
        }

        /// <summary>
        /// Low level Open method.
        /// </summary>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        public virtual bool Open(DBOPENINFO pInfo)
        {
            /*
             * Assign an alias.
             */
            if (pInfo.atomAlias != null && pInfo.atomAlias.Length > 0)
            {
                // When an alias is given, the session allocates it for the area number; a null
                // reply closes this area and fails the open. With no alias, the base version does
                // nothing and returns true.
                atomAlias = Session.rddAllocWorkAreaAlias(pInfo.atomAlias, pInfo.uiArea);
                if (atomAlias == null)
                {
                    Close();
                    return false;
                }
            }
            return (true);
        }

        /// <summary>
        /// Replaces the current order conditions, first clearing the expressions and record ids
        /// held by the old object; passing null just drops them.
        /// </summary>
        internal bool OrderCondition(DBORDERCONDINFO param)
        {

            if (lpdbOrdCondInfo != null)
            {
                lpdbOrdCondInfo.abFor = null;
                lpdbOrdCondInfo.abWhile = null;
                lpdbOrdCondInfo.itmCobFor = null;
                lpdbOrdCondInfo.itmCobWhile = null;
                lpdbOrdCondInfo.itmCobEval = null;
                lpdbOrdCondInfo.itmStartRecID = null;
                lpdbOrdCondInfo.itmRecID = null;

            }
            lpdbOrdCondInfo = param;
            return true;
        }

        /// <summary>
        /// Release all workarea resources.
        /// </summary>
        /// <returns></returns>
        private bool Release()
        {
            // Empties the field list, drops the last result and clears any order conditions.
            Fields.Clear();
            if (valResult != null)
            {
                valResult = null;
            }
            /*
             * Clear all ordering conditions.
             */
            if (lpdbOrdCondInfo != null)
                OrderCondition(null);

            return (true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="uiSize"></param>
        /// <returns></returns>
        protected virtual bool StructSize(ref uint uiSize)
        {
            throw new DbfNotImplementedException();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pBuffer"></param>
        /// <returns></returns>
        protected bool SysName(ref string pBuffer)
        {
              throw new DbfNotImplementedException();
        }

        /// <summary>
        /// Runs pEvalInfo.itmBlock over a scope: one record id, the next lNext records, or all
        /// records from the top or the current position, honouring optional WHILE and FOR blocks.
        /// </summary>
        internal bool _Eval(DBEVALINFO pEvalInfo)
        {
            int lRecords = 1;
            bool fEof = false;
            bool lResult = false;

            // The start is chosen in order: a record id jumps to that record; a non-zero lNext
            // keeps the position and limits the count; with neither, no WHILE block and fRest
            // false the scan starts at the top; otherwise it starts from the current record.
            if (pEvalInfo.dbsci.itmRecID != 0)
            {
                if (!GoToId(pEvalInfo.dbsci.itmRecID)) return false;

            }
            else if (pEvalInfo.dbsci.lNext != 0)
            {
                lRecords = pEvalInfo.dbsci.lNext;

            }
            else if (pEvalInfo.dbsci.itmCobWhile == null && !pEvalInfo.dbsci.fRest)
            {
                if (!GoTop()) return false;
            }
            /*
             * Repeat Evaluating till EOF or Number of records to eval > 0 if
             * any or (Quit flag set, i.e. >LOCATE WHILE<)
             */

            if (pEvalInfo.dbsci.lNext == 0 || lRecords > 0)
            {
                // The guard above skips the loop for a negative lNext, since lRecords then also
                // holds that negative value; lNext -2 evaluates nothing and returns true.
                while (true)
                {
                    if (!_Eof(ref fEof))
                        return false;
                    if (fEof)
                        break;
                    if (pEvalInfo.dbsci.itmCobWhile != null)
                    {
                        if (!EvalBlock(pEvalInfo.dbsci.itmCobWhile.itmBlock))
                            return false;
                        // Only a boolean false from the WHILE block ends the scan; null or other
                        // types continue.
                        if (valResult != null && valResult is bool && (bool)valResult == false)
                            break;
                    }
                    /*
                     * Execute codeblock for each record in work area repeat only the
                     * number of records that is specified or until EOF
                     */
                    if (pEvalInfo.dbsci.itmCobFor != null)
                    {
                        if (!EvalBlock(pEvalInfo.dbsci.itmCobFor.itmBlock))
                            return false;
                        // The FOR result is unboxed directly, so it must be a bool or an
                        // InvalidCastException is raised.
                        lResult = (bool)valResult;
                    }
                    else
                        lResult = true;

                    /*
                     * Evaluate block if lFor flag is set.
                     */
                    if (lResult)
                    {
                        if (!EvalBlock(pEvalInfo.itmBlock))
                            return false;
                    }

                    // A single record id stops after one pass; with lNext 3, three records are
                    // processed and the cursor stays on the third.
                    if (pEvalInfo.dbsci.itmRecID != 0 ||
                        (pEvalInfo.dbsci.lNext != 0 && --lRecords < 1))
                    {
                        break;
                    }

                    if (!Skip(1))
                    {
                        return false;
                    }
                }
            }
            return (true);
        }

        /// <summary>
        /// Same scope walk as _Eval, but each qualifying record is copied to pTransInfo.lpaDest by
        /// TransRec.
        /// </summary>
        internal bool Trans(DBTRANSINFO pTransInfo)
        {
            int lRecords = 1;
            bool bEof = false;
            bool lResult = false;

            if (pTransInfo.dbsci.itmRecID != 0)
            {
                if (!GoToId(pTransInfo.dbsci.itmRecID)) return false;
            }
            else if (pTransInfo.dbsci.lNext != 0)
            {
                lRecords = pTransInfo.dbsci.lNext;
            }
            else if (pTransInfo.dbsci.itmCobWhile == null && !pTransInfo.dbsci.fRest)
            {
                if (!GoTop()) return false;
            }
            /*
             * Repeat transfering till EOF or Number of records to eval > 0 if any.
             */
            if (pTransInfo.dbsci.lNext == 0 || lRecords > 0)
            {
                while (true)
                {
                    if (!_Eof(ref bEof))
                        return false;
                    if (bEof)
                        break;
                    if (pTransInfo.dbsci.itmCobWhile != null)
                    {
                        if (!EvalBlock(pTransInfo.dbsci.itmCobWhile.itmBlock))
                            return false;
                        // Only a boolean false from the WHILE block ends the transfer.
                        if ((valResult is bool) && (bool)valResult == false)
                            break;
                    }
                    /*
                     * Transfer a record for each record when required repeat only the
                     * number of records that is specified or until EOF
                     */
                    if (pTransInfo.dbsci.itmCobFor != null)
                    {
                        if (!EvalBlock(pTransInfo.dbsci.itmCobFor.itmBlock))
                            return false;
                        // Unlike _Eval, a FOR result that is not a bool counts as false and skips
                        // the record.
                        lResult = (valResult is bool) && (bool)valResult == true;
                    }
                    else
                        lResult = true;

                    /*
                     * Evaluate block if lFor flag is set.
                     */
                    if (lResult)
                    {
                        if (!TransRec(pTransInfo))
                            return false;
                    }

                    if (pTransInfo.dbsci.itmRecID != 0 ||
                        (pTransInfo.dbsci.lNext != 0 && --lRecords < 1))
                    {
                        break;
                    }
                    if (!Skip(1))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Appends one record to the destination and fills it from the current record, then copies
        /// the source's deleted mark.
        /// </summary>
        internal bool TransRec(DBTRANSINFO pTransInfo)
        {
            bool deleted = false;
            byte[] pBuffer = null;
            object pRecSize = null;
            bool result;

            if (!_Deleted(ref deleted))
            {
                return false;
            }

            // Both flags must be set (value 3) to copy the raw record buffer; a value of 1 alone
            // takes the field-by-field path.
            if ((pTransInfo.uiFlags & DBT_MATCHSTRUCTURE) != 0 && (pTransInfo.uiFlags & DBT_DONTDELETE) != 0)
            {
                if (!Info(DbfConst.DBI_GETRECSIZE, ref pRecSize))     // record length
                {
                    return false;
                }
                // The record length from Info sizes the buffer; it must come back as a boxed uint
                // for this cast to succeed.
                pBuffer = new byte[(uint)pRecSize];
                if (!GetRec(pBuffer))
                {
                    return false;
                }
                if (!pTransInfo.lpaDest.Append(true))
                {
                    return false;
                }
                result = pTransInfo.lpaDest.PutRec(pBuffer);
            }
            else
            {
                DBTRANSITEM pItem;
                object pFieldValue = null;
                // A failed Append returns at once, so no destination record needs removing.
                if (!pTransInfo.lpaDest.Append(true))
                {
                    return false;
                }
                result = true;

                uint uiItems;
              
                int l = 0;
                // Walks uiItemCount entries of lpTransItems in order, reading source field
                // uiSource and writing destination field uiDest, and stops at the first failure.
                for (uiItems = pTransInfo.uiItemCount; uiItems != 0; uiItems--)
                {
                    pItem=pTransInfo.lpTransItems[l];
                    result = GetValue(pItem.uiSource, ref pFieldValue);
                    if (!result)
                    {
                        break;
                    }
                    result = pTransInfo.lpaDest.PutValue(pItem.uiDest, pFieldValue);
                    if (!result)
                    {
                        break;
                    }
                    l++;
                }
            }

            // A failed copy marks the just-appended destination record deleted and reports false.
            if (!result)
            {
                pTransInfo.lpaDest.DeleteRec();
                return false;
            }
            else
            {
                // A deleted source record makes the destination record deleted too, and the result
                // is DeleteRec's.
                return (!deleted || pTransInfo.lpaDest.DeleteRec());
            }
        }

        /// <summary>
        /// Detaches one parent relation from this child: for a scoped relation the top and bottom
        /// scopes are cleared through OrderInfo, and the parent count is lowered.
        /// </summary>
        internal virtual bool ChildEnd(DBRELINFO pRelInfo)
        {
            if (pRelInfo.isScoped)
            {
                DBORDERINFO pOrderInfo = new DBORDERINFO();
                pOrderInfo.itmOrder = null;
                pOrderInfo.atomBagName = null;
                pOrderInfo.itmResult = 0;

                pOrderInfo.itmNewVal = null;
                OrderInfo(DBOI_SCOPETOPCLEAR, ref pOrderInfo);
                OrderInfo(DBOI_SCOPEBOTTOMCLEAR, ref pOrderInfo);
            }
            uiParents--;
            return (true);
        }

        /// <summary>
        /// Counterpart of ChildEnd; SetRel calls it each time a relation to this area is added.
        /// </summary>
        internal bool ChildStart(DBRELINFO pRelInfo)
        {
            uiParents++;
            return (true);
        }

        /// <summary>
        /// Asks each child, in list order, to follow the parent's position, and stops at the first
        /// child that reports false.
        /// </summary>
        protected virtual bool SyncChildren()
        {
            DBRELINFO lpdbRelation;
            for (lpdbRelation = lpdbRelations; lpdbRelation != null; lpdbRelation = lpdbRelation.lpdbriNext)
            {
                if (!lpdbRelation.lpaChild.ChildSync(lpdbRelation))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlinks relations from the head one at a time, calling the child's ChildEnd for each so
        /// its parent count drops, until the list is empty.
        /// </summary>
        internal bool ClearRel()
        {
            if (lpdbRelations != null)
            {
                do
                {
                    DBRELINFO lpdbRelInfo = this.lpdbRelations;
                    lpdbRelInfo.lpaChild.ChildEnd(lpdbRelInfo);
                    lpdbRelations = lpdbRelInfo.lpdbriNext;
                    if (lpdbRelInfo.itmCobExpr != null)
                        lpdbRelInfo.itmCobExpr = null;
                    if (lpdbRelInfo.abKey != null )
                        lpdbRelInfo.abKey = null;
                    lpdbRelInfo = null;
                }
                while (lpdbRelations != null);
            }
            return true;
        }

        /// <summary>
        /// Numbers relations from 1 and returns true only when relation uiRelNo exists and its
        /// child's uiArea is non-zero; a uiRelNo of 0 never matches.
        /// </summary>
        public bool RelArea(uint uiRelNo, uint pRelArea)
        {
            DBRELINFO lpdbRelation;
            uint uiCurrRelNo = 0x0001;
            uint uiArea = 0;

            for (lpdbRelation = lpdbRelations;
                  lpdbRelation != null; lpdbRelation = lpdbRelation.lpdbriNext, uiCurrRelNo++)
            {

                if (uiCurrRelNo == uiRelNo)
                {
                    uiArea = lpdbRelation.lpaChild.uiArea;
                    break;
                }
            }

            if (uiArea == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Positions this child area for one relation: the key expression runs on the parent, and
        /// the result is used either as a seek key or as a record id here.
        /// </summary>
        internal bool RelEval(DBRELINFO pRelInfo)
        {
            object pResult;
            DBORDERINFO pOrderInfo;

            // EvalBlock writes the parent's valResult, so the value is taken and the parent's slot
            // cleared before any other evaluation.
            bool retVal = pRelInfo.lpaParent.EvalBlock(pRelInfo.itmCobExpr.itmBlock);
            if (retVal)
            {
                pResult = pRelInfo.lpaParent.valResult;
                pRelInfo.lpaParent.valResult = null;
                pOrderInfo = new DBORDERINFO();
                pOrderInfo.itmResult = 0;

                // The reply of the DBOI_ISDESC query decides the path: non-zero seeks with the
                // key, and zero treats the key as a record id.
                retVal = OrderInfo(DBOI_ISDESC, ref pOrderInfo);
                if (retVal)
                {
                    int lToFind = System.Convert.ToInt32(pOrderInfo.itmResult);
                    if (lToFind != 0)
                    {
                        // For a scoped relation the key becomes both the top and the bottom scope
                        // before seeking, so the child sees only matching keys.
                        if (pRelInfo.isScoped)
                        {
                            pOrderInfo.itmNewVal = pResult;
                            retVal = OrderInfo(DBOI_SCOPETOP, ref pOrderInfo);
                            if (retVal)
                            {
                                retVal = OrderInfo(DBOI_SCOPEBOTTOM, ref pOrderInfo);
                            }
                        }
                        if (retVal)
                        {
                            retVal = Seek(false, pResult, false);
                        }
                    }
                    else
                    {
                        // Only int or uint results are used as ids; any other type leaves recId at
                        // 0 for GoToId.
                        uint recId = 0;
                        if (pResult  is int || pResult is uint)
                        {
                            recId = pResult is int ? (uint)(int)pResult : (uint)pResult;
                        }
                        retVal = GoToId(recId);
                    }
                }
                pOrderInfo.itmResult = 0;

            }
            return (retVal);
        }
        /// <summary>
        /// Returns the key text of the relation numbered uiRelNo from 1, or false if there are
        /// fewer relations.
        /// </summary>
        private bool RelText(uint uiRelNo, ref object pExpr)
        {
            DBRELINFO lpdbRelation;
            uint uiCurrRelNo = 1;

            for (lpdbRelation = lpdbRelations;
                lpdbRelation != null; lpdbRelation = lpdbRelation.lpdbriNext)
            {
                if (uiCurrRelNo++ == uiRelNo)
                {
                    pExpr =lpdbRelation.abKey;
                    return true;
                }
            }
            return (false);
        }

        internal void ClearRelation()
        {
        }

        /// <summary>
        /// Builds a relation from this area to childWorkArea with a compiled key expression and
        /// appends it through SetRel.
        /// </summary>
        internal void SetRelation(DbfWorkArea childWorkArea, string relationExpresion, string cTagName, 
            string cRelName, bool isScoped)
        {
            DBRELINFO dbri = new DBRELINFO();

            dbri.lpaChild = childWorkArea;
            // Compile throws DbfCompileError on errors; on success valResult holds the module,
            // which is moved into the relation and then cleared.
            Compile(relationExpresion);
            if (valResult != null)
            {
                dbri.itmCobExpr = new DBEVALINFO();
                dbri.itmCobExpr.itmBlock = new MACRO2EXT();
                dbri.itmCobExpr.itmBlock.SourceExpr = relationExpresion;
                dbri.itmCobExpr.itmBlock.Module = valResult as Macro.DbfModule;
                valResult = null;
            }

            dbri.isScoped = isScoped;
            dbri.isOptimized = false;
            dbri.lpdbriNext = null;
            SetRel(dbri);
        }
        /// <summary>
        /// Appends a new node at the end of the list with this area as parent and copies the given
        /// relation's fields into it.
        /// </summary>
        internal bool SetRel(DBRELINFO lpdbRelInf)
        {
            DBRELINFO lpdbRelPtr;

            lpdbRelPtr = lpdbRelations;
            if (lpdbRelations == null)
            {
                lpdbRelations = new DBRELINFO();
                lpdbRelPtr = lpdbRelations;

            }
            else
            {
                while (lpdbRelPtr.lpdbriNext != null)
                {
                    lpdbRelPtr = lpdbRelPtr.lpdbriNext;
                }
                lpdbRelPtr.lpdbriNext = new DBRELINFO();
                lpdbRelPtr = lpdbRelPtr.lpdbriNext;
            }

            lpdbRelPtr.lpaParent = this;
            lpdbRelPtr.lpaChild = lpdbRelInf.lpaChild;
            lpdbRelPtr.itmCobExpr = lpdbRelInf.itmCobExpr;
            lpdbRelPtr.isScoped = lpdbRelInf.isScoped;
            lpdbRelPtr.isOptimized = lpdbRelInf.isOptimized;
            lpdbRelPtr.abKey = lpdbRelInf.abKey;
            // lpdbriNext is copied from the argument; SetRelation passes null, so the new node
            // ends the list.
            lpdbRelPtr.lpdbriNext = lpdbRelInf.lpdbriNext;

            // The result is the child's ChildStart result, which raises its parent count.
            return lpdbRelInf.lpaChild.ChildStart(lpdbRelPtr);
        }

        /// <summary>
        /// Clear the filter condition.
        /// </summary>
        public virtual bool ClearFilter()
        {
            // Drops the compiled filter and its text and resets both flags, so SkipFilter stops
            // filtering.
            if (dbfi.itmCobExpr != null)
            {
                dbfi.itmCobExpr = null;
            }
            if (dbfi.abFilterText != null)
            {
                dbfi.abFilterText = null;
            }
            dbfi.fOptimized = false;
            dbfi.fFilter = false;
            return true;
        }

        /// <summary>
        /// Resets the locate scope to match nothing: no FOR or WHILE, no count or record id, and
        /// fRest false.
        /// </summary>
        public bool ClearLocate()
        {
            if (dbsi != null)
            {
                if (dbsi.itmCobFor != null)
                {
                    dbsi.itmCobFor = null;
                }
                if (dbsi.lpstrFor != null)
                {
                    dbsi.lpstrFor = null;
                }
                if (dbsi.itmCobWhile != null)
                {
                    dbsi.itmCobWhile = null;
                }
                if (dbsi.lpstrWhile != null)
                {
                    dbsi.lpstrWhile = null;
                }
                dbsi.lNext = 0;
                dbsi.itmRecID = 0;
                dbsi.fRest = false;

            }
            return true;
        }

        /// <summary>
        /// Returns the text saved by _SetFilter, or null when no filter is set.
        /// </summary>
        public string FilterText()
        {
            return (dbfi.abFilterText);
        }
        /// <summary>
        /// Create bloock filter and evaluate the expresion and 
        /// call low level method for SetFilter.
        /// </summary>
        /// <param name="lExpression"></param>
        public void SetFilter(string lExpression)
        {
            // A null or empty expression clears the filter; anything else must compile, or Compile
            // throws DbfCompileError.
            if (string.IsNullOrEmpty(lExpression))
            {
                ClearFilter();
            }
            else
            {
                valResult = null;
                Compile(lExpression);
                if (valResult != null)
                {
                    DBFILTERINFO pFilter = new DBFILTERINFO();
                    pFilter.abFilterText = lExpression;
                    pFilter.itmCobExpr = new MACRO2EXT();
                    pFilter.itmCobExpr.SourceExpr = lExpression;
         
                    // The expression is compiled again here, and it is this second module that the
                    // filter stores.
                    Compile(lExpression);
                    pFilter.itmCobExpr.Module = valResult as Macro.DbfModule;
                    valResult = null;
                    pFilter.fFilter = true;
                    pFilter.lpvCargo = null;
                    pFilter.fOptimized = false;
                    _SetFilter(pFilter);
                }
                else
                {
                    // Reached only if compiling left valResult null.
                    throw new DbfException("Error expresion: " + lExpression);
                }
            }
        }

        /// <summary>
        /// Replaces the active filter after clearing it; fFilter is set true whatever the argument
        /// holds.
        /// </summary>
        internal virtual bool _SetFilter(DBFILTERINFO pFilterInfo)
        {
            if (!ClearFilter())
                return false;
            dbfi.itmCobExpr = pFilterInfo.itmCobExpr;
            dbfi.abFilterText = pFilterInfo.abFilterText;
            dbfi.fOptimized = pFilterInfo.fOptimized;
            dbfi.fFilter = true;
            return true;
        }

        /// <summary>
        /// Stores a new locate scope after clearing the old one, copying every scope field one by
        /// one.
        /// </summary>
        internal bool SetLocate(DBSCOPEINFO pScopeInfo)
        {
            if (!ClearLocate())
                return false;
            dbsi.itmCobFor = pScopeInfo.itmCobFor;
            dbsi.lpstrFor = pScopeInfo.lpstrFor;
            dbsi.itmCobWhile = pScopeInfo.itmCobWhile;
            dbsi.lpstrWhile = pScopeInfo.lpstrWhile;
            dbsi.lNext = pScopeInfo.lNext;
            dbsi.itmRecID = pScopeInfo.itmRecID;
            dbsi.fRest = pScopeInfo.fRest;
            dbsi.fIgnoreFilter = pScopeInfo.fIgnoreFilter;
            dbsi.fIncludeDeleted = pScopeInfo.fIncludeDeleted;
            dbsi.fLast = pScopeInfo.fLast;
            dbsi.fIgnoreDuplicates = pScopeInfo.fIgnoreDuplicates;
            dbsi.fBackward = pScopeInfo.fBackward;
            dbsi.fOptimized    =   pScopeInfo.fOptimized   ;
            
            
            return (true);
        }

        /// <summary>
        /// Continue for next for locate.
        /// </summary>
        /// <returns></returns>
        public bool Continue()
        {
            // Resumes the last LOCATE one record after the current one; Found also calls ForceRel
            // before reporting.
            _Locate(true);
            return Found;
        }
        /// <summary>
        /// Locate by for condition.
        /// </summary>
        public bool Locate(string bForCondition)
        {

            // Plain LOCATE: no WHILE, no count, no record id and fRest false, so the search starts
            // at the top.
            return Locate(bForCondition, "", 0, 0, false);


        }
        /// <summary>
        /// Locate by condition.
        /// </summary>
        /// <param name="ForCondition">Search expresion.</param>
        /// <param name="WhileCondition"></param>
        /// <param name="Count"></param>
        /// <param name="RecordID"></param>
        /// <param name="lRest"></param>
        /// <returns></returns>
        public bool Locate(string ForCondition, string WhileCondition, int Count, uint RecordID, bool lRest)
        {
            // Compiles the FOR and optional WHILE conditions into a scope, stores it with
            // SetLocate and runs the first search; the result is read through Found.
            DBSCOPEINFO pScopeInfo = new DBSCOPEINFO();

            // An empty FOR string is compiled too; a compile error throws DbfCompileError before
            // the scope is changed.
            Compile(ForCondition);
            pScopeInfo.itmCobFor = new DBEVALINFO();
            pScopeInfo.itmCobFor.itmBlock = new MACRO2EXT();
            pScopeInfo.itmCobFor.itmBlock.Module = valResult as Macro.DbfModule;
            pScopeInfo.itmCobFor.itmBlock.SourceExpr = ForCondition;
            pScopeInfo.itmCobFor.dbsci = pScopeInfo;
            valResult = null;
            pScopeInfo.lpstrFor = ForCondition;
            if (!string.IsNullOrEmpty(WhileCondition))
            {
                Compile(WhileCondition);
                pScopeInfo.itmCobWhile = new DBEVALINFO();
                pScopeInfo.itmCobWhile.itmBlock = new MACRO2EXT();
                pScopeInfo.itmCobWhile.itmBlock.Module = valResult as Macro.DbfModule;
                valResult = null;
                pScopeInfo.itmCobWhile.itmBlock.SourceExpr = WhileCondition;
                pScopeInfo.lpstrWhile = WhileCondition;
            }
            pScopeInfo.lNext = Count;
            pScopeInfo.itmRecID = RecordID;
            pScopeInfo.fRest = lRest;
            pScopeInfo.fIgnoreFilter = true;
            pScopeInfo.fIncludeDeleted = true;
            pScopeInfo.fLast = false;
            pScopeInfo.fIgnoreDuplicates = false;
            pScopeInfo.fBackward = false;
            // SetLocate returns true in this class, so the search runs unless a subclass changes
            // that.
            if (SetLocate(pScopeInfo))
            {
                _Locate(false);
            }
            return Found;
        }

        /// <summary>
        /// Scans for the next record whose FOR block yields true and sets fFound; fContinue picks
        /// continuation mode, which skips one record first and then ignores the WHILE block and the
        /// count limit.
        /// </summary>
        protected bool _Locate(bool fContinue)
        {
            int lRecords = 1;
            bool fEof=false;
        // Continuing without a stored FOR block does nothing and returns true.
        if (fContinue)
        {
            if (dbsi.itmCobFor == null)
            {
                return true;
            }
            if (!Skip(1))
            {
                return false;
            }
        }
        else if (dbsi.itmRecID != 0)
        {
             if (!GoToId(dbsi.itmRecID))
              {
                  return false;
              }
        }
        else if (dbsi.lNext!=0)
        {
            // The start rules match _Eval: record id, then count, then top of file when there is
            // no WHILE block and fRest is false.
            lRecords = dbsi.lNext;
        }
        else if (dbsi.itmCobWhile == null && !dbsi.fRest)
        {
             if (!GoTop())
              {
                 return false;
              }
        }
        // The flag is reset before each search, so a search that ends on EOF reports not found.
        fFound = false;
        if (dbsi.lNext != 0 || lRecords > 0)
        {
             while (true)
              {
                  if (!_Eof(ref fEof))
                  {
                       return false;
                  }
                  if (fEof)
                   {
                       break;
                   }
                   // In continuation mode the WHILE block is skipped, so the scan can run to EOF.
                   if (!fContinue && dbsi.itmCobWhile != null)
                   {
                        if (  !EvalBlock(dbsi.itmCobWhile.itmBlock))
                        {
                             return false;
                         }
                         if (valResult is bool  && (bool)valResult==false)
                         {
                             break;
                        }
                   }
                   if (dbsi.itmCobFor == null)
                   {
                              fFound = true;
                              break;
                    }
                    if ( !EvalBlock(dbsi.itmCobFor.itmBlock))
                    {
                                  return false;
                    }
                     // Only a boolean true counts as a match; the cursor stays on the matching
                     // record.
                     if (valResult is bool && (bool)valResult==true)
                     {
                          fFound = true;
                          break;
                     }
                     // With lNext 3 and no match, three records are tested and the cursor stays on
                     // the third; a negative lNext still enters the loop and stops after the first
                     // record.
                     if (!fContinue && (dbsi.itmRecID != 0 || (dbsi.lNext != 0 && (--lRecords) < 1))) break;
                     
                     if (!Skip(1))
                     {
                          return false;
                      }

             }//while
        }//if
            return ( true );

        }

        /// <summary>
        /// Returns the module even when it holds errors; callers inspect Errors themselves.
        /// </summary>
        protected DbfModule _Compile(string pExpr)
        {
           
            return DbfCompiler.Compile(ref pExpr, null, 1);
        }
        /// <summary>
        /// Throws DbfCompileError when the module has errors; otherwise leaves the module in
        /// valResult for the caller to take.
        /// </summary>
        protected void Compile(string pExpr)
        {
            DbfModule mod = DbfCompiler.Compile(ref pExpr, null, 1);
            if (mod.Errors.Count != 0)
                throw new DbfCompileError(pExpr, mod.Errors);
            valResult = mod;
        }


        protected bool Error(object pError)
        {
            throw new DbfNotImplementedException();
        }


        /// <summary>
        /// Compiles text, throws on compile errors, and evaluates only the first statement against
        /// this area; the result is also left in valResult.
        /// </summary>
        public object Eval(string text)
        {
           DbfModule module= _Compile( text);
           if (module.Errors.Count > 0)
           {
               throw new DbfCompileError(text,module.Errors);
           }
        valResult=    DbfFunctions.Eval(this, module.Statments[0]);
           return valResult;
        }
        internal object Eval(DbfModule module)
        {
            valResult = DbfFunctions.Eval(this, module.Statments[0]);
            return valResult;
        }

        /// <summary>
        /// Returns true whenever it returns; evaluation failures come out as exceptions from Eval,
        /// and the result is read from valResult.
        /// </summary>
        internal bool EvalBlock(MACRO2EXT pBlock)
        {
            valResult = Eval(  pBlock.Module);
            return true;
        }

        /// <summary>
        /// Reads RDD-level settings and, for some items, replaces them: the old value goes back in
        /// pItem, and a new value is taken from pItem only when it has the expected type.
        /// </summary>
        public virtual bool RddInfo(RDDNODE pRDD, uint uiIndex, uint ulConnection, ref object pItem)
        {
            bool bOldValue;
            int uiOldValue;
            string szNewValue;
            switch (uiIndex)
            {
                // These items are reported as false.
                case RDDI_BAD_RDD: 
                case RDDI_PENDINGTRANS:
                case RDDI_ENCRYPT:
                case RDDI_DECRYPT:
                case RDDI_CODEPAGE:
                case RDDI_INDEX_COUNT:
                case RDDI_MEMO_STATICENTRIES:
                case RDDI_MEMO_TOTALENTRIES:
                case RDDI_REINDEX:
                case RDDI_ENCRYPTED:
                case RDDI_SORTRECNO:
                case RDDI_MULTIKEY:
                case RDDI_MEMO_EXTENDED:
                    pItem = false;
                     break;


                // These items are reported as 0.
                case RDDI_MEMO_NEXTBLOCK:
                case RDDI_MEMO_TYPE:
                case RDDI_CONNECTION:
                case RDDI_INDEX_NODESIZE: 
                pItem = 0;
                break;

                // The old value is read before setSetItem runs, so passing true for
                // RDDI_STRICTREAD stores true and returns the previous flag, while passing null
                // only reads it.
                case RDDI_STRICTREAD:
                        bOldValue = Session.setGetStrictRead();
                        if (pItem is bool)
                        {
                            Session.setSetItem(HB_SET_STRICTREAD, ref pItem);
                        }
                        pItem = bOldValue;
                    break;
                case RDDI_OPTIMIZE:
                        bOldValue = Session.setGetOptimize();
                        if (pItem is bool)
                        {
                            Session.setSetItem(HB_SET_OPTIMIZE, ref pItem);
                        }
                        pItem = bOldValue;
                    break;
                case RDDI_FORCEOPT:
                        bOldValue = Session.setGetForceOpt();
                        if (pItem is bool)
                        {
                            Session.setSetItem(HB_SET_FORCEOPT, ref pItem);
                        }
                        pItem=( bOldValue);
                    break;
                // This item goes through the Session.AutoOpenIndex property instead of setSetItem.
                case RDDI_AUTOOPEN:
                        bOldValue = Session.AutoOpenIndex;
                        if (pItem is bool)
                        {
                            Session.AutoOpenIndex = (bool)pItem;
                        }
                    pItem= (bOldValue);
                    break;
                case RDDI_AUTOORDER:
                        bOldValue = Session.setGetAutOrder();
                        if (pItem is bool)
                        {
                            Session.setSetItem(HB_SET_AUTOORDER, ref pItem);
                        }
                    pItem= (bOldValue);
                    break;
                case RDDI_AUTOSHARE:
                        bOldValue = Session.setGetAutoShare();
                        if (pItem is bool)
                        {
                            Session.setSetItem(HB_SET_AUTOSHARE, ref pItem);
                        }
                    pItem = (bOldValue);
                    break;
                // These two items accept a new value only as a boxed int; any other type just
                // reads the current value.
                case RDDI_LOCKSCHEME:
                        uiOldValue = Session.setGetDBFLockScheme();
                        if (pItem is int)
                        {
                            Session.setSetItem(HB_SET_DBFLOCKSCHEME, ref pItem);
                        }
                    pItem=(uiOldValue);
                    break;
                case RDDI_MEMO_BLOCK:
                    uiOldValue = Session.setGetMBlockSize();
                    if (pItem is int)
                    {
                        Session.setSetItem(HB_SET_MBLOCKSIZE, ref pItem);
                    }
                    pItem=( uiOldValue);
                    break;
                // A string sets the new extension and returns the old one; otherwise the current
                // extension is returned, or null and false when none is set.
                case RDDI_MEMO_EXT:
                    szNewValue = Session.setGetMFileExt();
                    if (pItem is string)
                    {
                        Session.setSetItem(HB_SET_MFILEEXT, ref pItem);
                        pItem = (szNewValue);
                    }
                    else if (szNewValue != null)
                    {
                        pItem = szNewValue;
                    }
                    else
                    {
                        pItem = null;
                        return false;
                    }
                    break;
                // These items are not answered by the base class: pItem becomes null and the
                // result is false.
                case RDDI_RELATIVE:
                case RDDI_ALIAS:
                case RDDI_TABLEEXT:
                case RDDI_SYNTHID:
                case RDDI_SYNTHPATH:
                case RDDI_SYNTHROOT:
                case RDDI_TRIGGER:
                case RDDI_DEBUGLEVEL:
                    pItem = null;
                    return false;
                default:                            /* Unknown */
                    return (false);
     }
            return (true);
        }

        /// <summary>
        /// Helper for subclasses; it always throws DbfException with the unsupported-method
        /// message.
        /// </summary>
        protected void Unsupported()
        {
            throw new DbfException (DbfErrorMessage.MethodUnsupported);
        }


        #region RddRegister_old

        private bool RddUnsupported(RDDNODE pRDD)
        {
            throw new DbfNotImplementedException();
        }

        private object rddList(uint uiType)
        {
            throw new DbfNotImplementedException();
        }

        private RDDNODE rddFindNode(string szDriver, ref uint uiIndex)
        {
            throw new DbfNotImplementedException();
        }

        private void rddShutDown()
        {
            throw new DbfNotImplementedException();
        }

        private int rddRegister(string szDriver, uint uiType)
        {
            throw new DbfNotImplementedException();
        }
        #endregion
        /// <summary>
        /// Returns a value in [0, 1); the shared generator is seeded once from DateTime.Now.Ticks,
        /// truncated to int with unchecked.
        /// </summary>
        internal static double GetRandomNum()
        {
            if (_Random == null)
            {
                _Random = new Random(unchecked((int)DateTime.Now.Ticks));
            }
            return _Random.NextDouble();
        }
        /// <summary>
        /// The base version throws DbfException with the unsupported-method message.
        /// </summary>
        public virtual bool CountScope(ref object pPtr, ref int plRec)
        {

            throw new DbfException(DbfErrorMessage.MethodUnsupported);
        }

        /// <summary>
        /// Returns the 1-based index of the field whose name matches case-insensitively under the
        /// current culture, or 0 when none does.
        /// </summary>
        protected ushort FieldExpIndex(string szField)
        {
            /*
             *  First we test the field name by itself
             */
            for (int uiCounter = 0; uiCounter < Fields.Count; uiCounter++)
            {
                if (string.Compare(szField, Fields[uiCounter].Name, true) == 0 )
                    return (ushort)(uiCounter+1);

            }


  return 0;
        }
        /// <summary>
        /// Returns a 1-based index using an ordinal case-insensitive match, and throws DbfException
        /// naming the field when there is none.
        /// </summary>
        protected uint GetFieldIndex(string name)
        {
            for (int uiCounter = 0; uiCounter < Fields.Count; uiCounter++)
            {
                if (string.Compare(name, Fields[uiCounter].Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    uiCounter++;
                    return (uint)uiCounter;
                }
            }
            throw new DbfException(string.Format("Field not found '{0}'", name));
        }
        /// <summary>
        /// Resolves the name through GetFieldIndex, so an unknown name throws; the bool result of
        /// PutValue is discarded.
        /// </summary>
        public void PutValue(string name, object value)
        {
            uint uiIndex = GetFieldIndex(name);
            PutValue(uiIndex, value);
        }
        /// <summary>
        /// Returns null if the indexed GetValue leaves the value untouched; its bool result is not
        /// checked.
        /// </summary>
        public object GetValue(string name)
        {
            uint uiIndex = GetFieldIndex(name);
            object value = null;
            GetValue(uiIndex, ref value);
            return value;
        }

        /// <summary>
        /// Same as PutValue(name, value).
        /// </summary>
        public void SetValue(string name, object value)
        {
            PutValue(name, value);
        }

        /// <summary>
        /// Returns null in this class.
        /// </summary>
        public string SeachFile(string file)
        {
            return null;
        }

        /// <summary>
        /// The base version throws DbfException naming the function; subclasses override it to make
        /// functions callable.
        /// </summary>
        public virtual object CallFunction(string functionName, List<object> prms)
        {

                throw new DbfException(string.Format("Error call function {0}.", functionName));
        }
    }
}
