using System.IO;
using System.Reflection;
using SylaTra.DbfData;
using System;
using System.Collections.Generic;

namespace SylaTra.DbfData
{
    // Port from Harbour 2.0
    // This NTX index RDD is is basically a port of Clipper's NTXLIB (NTX.LIB)

    class NTXHEADER
    {
        public ushort type;             /* Signature as FoxPro and Clipper v5 */
        public ushort version;           /* Row version? 1 & { 3 = 3.1.0.18 } {4 = 3.1.0.32} */
        public uint root;               /* Rootpage */
        public uint next_page;          /* Pointer to next unused page */
        public ushort item_size;         /* Size of the node item (8 + key + ulExtra) */
        public ushort key_size;          /* Size of the key item (max 256) */
        public ushort key_dec;           /* Key decimals (hardcoded 0) in Clipper and FoxPro */
        public ushort max_item;          /* Max nodes/page (MaxInt((1024-12)/(8 + Key + ulExtra)), 6) */
        public ushort half_page;         /* Min nodes/page (Maxitems/2) */
        public string key_expr;       /* The key expression in ASCIIZ */
        public string for_expr;   /* FOR expression */

        /* 542 */
        public byte unique;                /* Key item only: 0 accepts repeated keys 1 exclude repeated keys (*) */
        public byte unknown1;              /* 0 */
        public byte descend;               /* Obepts collation order. 1 DESCEND(), 0 ASCEND() Looks undocumented */
        public byte unknown2;              /* 0 */
        
        /* 282 */
        /* 538 */
        public string tag_name;        /* TAG name in CDX compatibility mode: 7 or 9 chars, ASCIIZ */

        public byte custom;                /* 0 Looks undocumented */

        /* 540 Has to be something like: Left(ALLTRIM(key_expr)+SPACE(260),260) */
        public byte[] unused = null;  /* 540 */

        /// <summary>
        /// Leaves every numeric field at zero and the strings null. SetBuffer must run before any
        /// field is read as file data.
        /// </summary>
        public NTXHEADER()
        {
            unused = null;
        }
        public NTXHEADER(byte[] buffer)
        {
            SetBuffer(buffer);
        }

        /// <summary>
        /// Decodes page 0 from fixed offsets, with numeric fields read little-endian. The buffer
        /// must reach at least offset 539, because the single bytes are indexed directly and a
        /// shorter array throws IndexOutOfRangeException.
        /// </summary>
        public void SetBuffer(byte[] buffer)
        {
            type = rddFuncs.GetLEUInt16(buffer, 0);
            version = rddFuncs.GetLEUInt16(buffer, 2);
            root = rddFuncs.GetLEUint32(buffer, 4);
            next_page = rddFuncs.GetLEUint32(buffer, 8);
            item_size = rddFuncs.GetLEUInt16(buffer, 12);
            key_size = rddFuncs.GetLEUInt16(buffer, 14);
            key_dec = rddFuncs.GetLEUInt16(buffer, 16);
            // Worked example of the stored value: with a 10-byte key and no extra data, (1024 -
            // 12) / (8 + 10) gives 56 items per page, and half_page would then be 28.
            max_item = rddFuncs.GetLEUInt16(buffer, 18);
            half_page = rddFuncs.GetLEUInt16(buffer, 20);
            // The key and FOR expressions are each read from a 256-byte field, matching
            // NTX_MAX_KEY and NTX_MAX_EXP. The key field runs from 22 to 277 and the FOR field
            // from 282 to 537.
            key_expr = rddFuncs.ToString(buffer, 22, NtxConst.NTX_MAX_KEY);
            // The four flag bytes sit between the key expression and the FOR expression, at
            // offsets 278 to 281.
            unique = buffer[278];
            unknown1 = buffer[279];
            descend = buffer[280];
            unknown2 = buffer[281];
            for_expr = rddFuncs.ToString(buffer, 282, NtxConst.NTX_MAX_EXP);
            tag_name = rddFuncs.ToString(buffer, 538, NtxConst.NTX_MAX_TAGNAME + 2);
            custom = buffer[550];

            // The trailing area is never decoded, so it is reset to null on every reload rather
            // than keeping bytes from an earlier buffer.
            unused = null;
        }

        /// <summary>
        /// Encodes page 0 at the offsets SetBuffer reads; the area after custom stays zero.
        /// </summary>
        public byte[] GetBuffer()
        {
            byte[] buffer = new byte[NtxConst.NTXBLOCKSIZE];
            rddFuncs.PutLEUint16(buffer, 0, type);
            rddFuncs.PutLEUint16(buffer, 2, version);
            rddFuncs.PutLEUInt32(buffer, 4, (int)root);
            rddFuncs.PutLEUInt32(buffer, 8, (int)next_page);
            rddFuncs.PutLEUint16(buffer, 12, item_size);
            rddFuncs.PutLEUint16(buffer, 14, key_size);
            rddFuncs.PutLEUint16(buffer, 16, key_dec);
            rddFuncs.PutLEUint16(buffer, 18, max_item);
            rddFuncs.PutLEUint16(buffer, 20, half_page);
            PutString(buffer, 22, key_expr, NtxConst.NTX_MAX_KEY - 1);
            buffer[278] = unique;
            buffer[279] = unknown1;
            buffer[280] = descend;
            buffer[281] = unknown2;
            PutString(buffer, 282, for_expr, NtxConst.NTX_MAX_EXP - 1);
            PutString(buffer, 538, tag_name, NtxConst.NTX_MAX_TAGNAME);
            buffer[550] = custom;
            return buffer;
        }

        static void PutString(byte[] buffer, int offset, string text, int maxLen)
        {
            byte[] b = rddFuncs.StringToBytes(text ?? "");
            Array.Copy(b, 0, buffer, offset, Math.Min(b.Length, maxLen));
        }

        public static int NTXHEADER_size
        {
            // The header occupies exactly one index page, so this is NtxConst.NTXBLOCKSIZE, 1 <<
            // 10 = 1024 bytes.
            get { return NtxConst.NTXBLOCKSIZE; } // Page size is always 1024 bytes
        }
    };


    class KEYINFO
    {
        public uint Tag;   /* Page# for Node/# for Key */
        public uint Xtra;  /* Record/Node #, optional */
        /// <summary>
        /// Keys are kept as raw bytes so that ordering is decided by byte comparison, not by string
        /// comparison.
        /// </summary>
        public byte[] key;  // we would want to compare by byte

        /// <summary>
        /// Without a length, the key array holds a single byte.
        /// </summary>
        public KEYINFO()
        {
            key = new byte[1];
        }

        /// <summary>
        /// The key array is one byte longer than the key length, so a 10-byte key gets an 11-byte
        /// array.
        /// </summary>
        public KEYINFO(int keyLen)
        {
            key = new byte[keyLen + 1];
        }
    };


    class NTXSCOPE
    {
        public object scopeItem;
        public KEYINFO scopeKey = null;
        public ushort scopeKeyLen;
    };

    /*
     * NTX file page information (Pointers structure...)
     */
    class NTXINDEX
    {
        public string IndexName;
        public string RealName;

        public uint Version;

        public uint NextAvail;              /* Free space NTX pointer */

        public uint TagBlock;                 /* Pointer to TAG structures */

        public List<PAGEINFO> pages = new List<PAGEINFO>();  // page cache

        public NtxDbfTable Owner;

        public Win32File DiskFile;          /* NTX file handle */

        public bool fDelete;                  /* Delete file on close */
        public bool fReadonly;                /* Readonly file */
        public bool fShared;                  /* Shared file */
        public bool fFlush;                   /* Flush index file after write */
        public bool LargeFile;                /* NTX file up to 4,096 Mb and then rest of bytes are skept */
        public bool Changed;                  /* NTX file structure is changed */
        public bool Update;                   /* Update counter */
        public bool Compound;                 /* Compound NTX i.e. having more than one[8] tag */
        public bool Production;               /* This is the production CTX file */

        public uint ulLockPos;                /* Offset for exclusive file lock */
        public int    lockWrite;               /* number of write locks */
        public int    lockRead;                /* number of read locks */

        /// <summary>
        /// This holds the raw page 0 bytes, which NTXHEADER or CTXHEADER decode through SetBuffer.
        /// It therefore needs at least one full page of 1024 bytes.
        /// </summary>
        public byte[] HeaderBuff;            /* Page 0 buffer */
        public bool fValidHeader;             /* Is index file initialized */
        public int iTags;                    /* Number of TAGS in the file */

        /// <summary>
        /// iTags is stored separately from this list, so the two must be kept in step when tags are
        /// added or removed.
        /// </summary>
        public List<TAGINFO> lpTags;         /* TAG structures pool */

        public uint ulPages;               /* Number of disk pages allocated for TAGS */

        public uint ulPageLast;            /* Last used tag page */

        public uint ulPagesDepth;          /* Index depth */

        /// <summary>
        /// A page can be reached both through this changed-page list and through the pages cache
        /// list, so a changed page must not be dropped from the cache before it is written.
        /// </summary>
        public PAGEINFO pChanged;             /* Linked list of changed pages */

        PAGEINFO _pFirst;                /* Public *MRU list of cached pages */
        /// <summary>
        /// This is the most recently used end of the page cache list, and pLast is the other end.
        /// Both must be null together when the cache is empty.
        /// </summary>
        public PAGEINFO pFirst
        {
            get { return _pFirst; }
            set { _pFirst = value; }
        }

        PAGEINFO _pLast;                 /* Last page in the cache */
        public PAGEINFO pLast
        {
            get { return _pLast; }
            set { _pLast = value; }
        }

        public NTXINDEX pNext;                /* List of open indices */

    };

    /*
     * TAG file information (Ordering structure...)
     */
    class TAGINFO
    {
        public string TagName;            /* ASCIIZ tagname sized 11 in CDX, Summer 10 or 15 in Winter */
                                                  /* Also 1st forcompound Ntx tag */

        public string KeyExpr;             /* ASCIIZ key expression text */

        public string ForExpr;             /* ASCIIZ for expression text or "" */

        public MACRO2EXT pKeyItem = null;          /* Key expression pcode */

        public MACRO2EXT pForItem = null;          /* For expression pcode */

        public ushort Signature;           /* Tag order upon creation or 0 - UNUSED NOW */

        public bool fTagName;                 /* We created the TagName */

        public bool fUsrDescend;              /* User DESCEND flag set by ordCreate() */
        public bool AscendKey;                /* Collation order in header last reindexed or rebuilt */
        public bool UniqueKey;                /* Unique key toggle in header last reindexed or rebuilt */
        public bool Custom;                   /* 1 internal 0 sensitive. Always 0 */
        public bool ChgOnly;                  /* Reindex only if expr changes. Always 0 */
        public bool Partial;                  /* Partial index. Not implemented (has no sense unless OR is implemented) */
        public bool Template;                 /* Where are used?. Always 0 */
        public bool MultiKey;                 /* Multiple key index. Used by USRRDD to specify a one->many relation */
        public bool fSortRec;                 /* Sort by record number. Always 0 */

        public bool HdrChanged;               /* Tag header changed - tag will be updated on disk */
        public bool TagBOF;                   /* logical TOP reached */
        /// <summary>
        /// TagBOF and TagEOF are independent flags, and an empty tag is expected to have both set
        /// at once.
        /// </summary>
        public bool TagEOF;                   /* logical BOTTOM reached (Both can be set for an empty tag) */

        /* -- for NTX is 32 bytes to be writen when creating a tag it starts with -- */

        public uint HeadBlock;             /* Page where header is written (updated by NTX) */

        public uint RootBlock;             /* Root page (set by NTX) */

        public ushort uiNumber;              /* Tag number (index:tag - The tag index in the NTX file)            */
        public char KeyType;              /* EMPTY(), 'C', 'N', 'L', 'D' */

        public ushort nField;                /* Tag field number in WORKAREA or ISNULL(WORKAREA)*2+FieldCount */

        public ushort KeyLength;             /* Key expression length */

        public ushort KeyDec;                /* Number of key expression decimals */

        /// <summary>
        /// Worked example from the formula: with no extra data and a 10-byte key, 1 + 1012 / 20
        /// gives 51 keys per page.
        /// </summary>
        public ushort MaxKeys;               /* Max keys per page (NTX = 1 + (1012/(u.ulExtraLen + u.KeyLength + 10))) */

        /* -- Variables below are to be updated upon tag use */
        public NTXSCOPE top = new NTXSCOPE();                  /* Top scope */
        public NTXSCOPE bottom = new NTXSCOPE();               /* Bottom scope */

        /// <summary>
        /// The stack stays null until it is allocated. stackSize counts the items in it, and
        /// stackLevel is the current depth.
        /// </summary>
        public List<TREESTACK> stack = null;

        
        public ushort stackSize;             /* Number of items in pages stack */
        public ushort stackLevel;            /* Tree level */

        public uint keyCount = 0;           /* Current count */
        public KEYINFO CurKeyInfo = null;       /* Current key using keynum */
        public KEYINFO HotKeyInfo = null;       /* Pending updates to data area */

        public bool HotFor;                   /* TRUE = Current record satisfies the FOR */

        public NTXINDEX Owner;                 /* Parent (NTXINDEX*) */
    };

    class NtxConst
    {
        public const string NTX_INDEXEXT = ".ntx";             /* Index file extension */
        public const int NTX_IGNORE_REC_NUM =           0;
        public const uint NTX_MAX_REC_NUM =             0xFFFFFFFF;
        /// <summary>
        /// Has the same value as NTX_MAX_REC_NUM, so a page or record number read from disk cannot
        /// tell the two apart by value alone.
        /// </summary>
        public const uint NTX_DUMMYNODE =               0xFFFFFFFF;    /* Dummy node for virtual auto page creation */
        /* NTX Options: We always recommend ctx->NTX_Options = NTXOP_NEW */
        public const int NTX_FLAG_DEFALUT         = 0x0002 + 0x0004;
        /// <summary>
        /// 0x0001 + 0x0002 = 0x0003. This value includes NTX_FLAG_FORITEM, whereas the current
        /// default does not.
        /// </summary>
        public const int NTX_FLAG_OLDDEFALUT      = 0x0001 + 0x0002;     /* Older value */
        public const int NTX_FLAG_FORITEM         = 0x0001;              /* FOR expression is present */
        public const int NTX_FLAG_PARTIAL         = 0x0008;
        public const int NTX_FLAG_EXTLOCK         = 0x0010;
        public const int NTX_FLAG_CUSTOM          = 0x0020;
        public const int NTX_FLAG_CHGONLY         = 0x0040;
        public const int NTX_FLAG_TEMPLATE        = 0x0080;
        public const int NTX_FLAG_SORTRECNO       = 0x0100;
        public const int NTX_FLAG_LARGEFILE       = 0x0200;              /* Use more than 65,535 pages per NTX (second tag?) */
        public const int NTX_FLAG_MULTIKEY        = 0x0400;              /* Calculated one->many relations key?  */
        public const int NTX_FLAG_COMPOUND        = 0x8000;              /* For compound NTX */
        /// <summary>
        /// 0x87FF covers bits 0x0001 through 0x0400 plus 0x8000, which are exactly the flags
        /// defined here. A new flag outside these bits is masked off unless this value changes too.
        /// </summary>
        public const int NTX_FLAG_MASK            = 0x87FF;              /* Mask for supported flags */

        /* NTX Creation */
        public const int CTX_MAX_TAGS           =   63;                /* Max tags for an NTX file used as index */
        public const int NTX_MAX_KEY            =   256;               /* Max number of bytes in a tag key expression */
        public const int NTX_MAX_EXP            =   256;               /* Max number of bytes in the FOR clause */
        /* NTX Page Structure */
        public const int NTXBLOCKBITS           =   10;                /* each NTX page is 1KB and the page number is c_ulBlockNo>>NTXBLOCKBITS */
        /// <summary>
        /// 1 &lt;&lt; 10 = 1024, the page size used for every page buffer and for both header
        /// layouts.
        /// </summary>
        public const int NTXBLOCKSIZE           =   (1<<NTXBLOCKBITS); /* Index file page size */
        public const int NTX_MAX_TAGNAME          = 10;                /* Max number of chars for TAG names */
        public const int NTX_TAGITEMSIZE          = 16;                /* Tag size in header */
        public const int NTX_HDR_UNUSED           = 473;               /* Must be max header expr and for - 1 (? jfg) */
        public const int NTX_PAGES_PER_TAG        =8;                  /* Two extra copied from NDX */
        public const int NTX_STACKSIZE            = 32;                /* Two extra copied from NDX */
    };

    class PAGEINFO
    {
        public uint Page;              /* Pointer to this page */

        public bool Changed;              /* TRUE = Buffer changed */

        public int iUsed;                  /* Bytes used by page keys */

        /// <summary>
        /// Each cached page owns a full page-sized buffer that is allocated when the object is
        /// created, even before any data is read.
        /// </summary>
        public byte[] buffer = new byte[NtxConst.NTXBLOCKSIZE];  /* Page disk buffer, read this page into here */

        public ushort uiKeys;              /* Number of KEYINFO stored in this page */

        PAGEINFO _pNext;               /* Next and previous pages */
        /// <summary>
        /// pNext and pPrev form a doubly linked list, so unlinking a page must update both
        /// neighbours and also NTXINDEX.pFirst or pLast when the page is at an end.
        /// </summary>
        public PAGEINFO pNext
        {
            get { return _pNext; }
            set { _pNext = value; }
        }

        PAGEINFO _pPrev;
        public PAGEINFO pPrev
        {
            get { return _pPrev; }
            set { _pPrev = value; }
        }

        /// <summary>
        /// Ends of the list are printed as "null", which lets the output describe a page at either
        /// end of the cache list.
        /// </summary>
        public override string ToString()
        {
            return String.Format("Page={0} uiKeys={1} iUsed={2} pNext={3} pPrev={4}", Page, uiKeys, iUsed, (pNext==null)?"null":pNext.Page.ToString(), (pPrev==null)?"null":pPrev.Page.ToString());
        }
    };

    class CTXHEADER
    {
        public ushort type;             /* Signature == 0x6600 */
        public ushort ntags;            /* Number of ACTIVE ntags */
        public uint version;            /* Current version = 0x00010000L */
        public uint freepage;           /* Page where last freepage list ended    */
        public uint filesize;           /* Number of actual pages              */
        public byte[] tags = null;     /* Array of TAGS field (NTXINDEX*) */
        public int tagsSize;

        /// <summary>
        /// A fresh header gets an all-zero 1008-byte tag area, the same size SetBuffer produces, so
        /// both constructors give the same array length.
        /// </summary>
        public CTXHEADER()
        {
            tagsSize = 1008;
            tags = new byte[tagsSize];
        }

        public CTXHEADER(byte[] buffer)
        {
            SetBuffer(buffer);
        }

        /// <summary>
        /// The CTX header is 16 bytes of fixed fields followed by 1008 bytes of tag data, and 16 +
        /// 1008 = 1024, one full page. The buffer must hold at least 1024 bytes, or Array.Copy
        /// throws ArgumentException.
        /// </summary>
        public void SetBuffer(byte[] buffer)
        {
            type = rddFuncs.GetLEUInt16(buffer, 0);
            ntags = rddFuncs.GetLEUInt16(buffer, 2);
            version = rddFuncs.GetLEUint32(buffer, 4);
            freepage = rddFuncs.GetLEUint32(buffer, 8);
            filesize = rddFuncs.GetLEUint32(buffer, 12);
            // tags is reallocated on each call, so a tags array handed out earlier is not
            // overwritten by a later reload.
            tagsSize = 1008;
            tags = new byte[1008];

            Array.Copy(buffer, 16, tags, 0, tagsSize);
        }
    };

    class NTXSWAPPAGE
    {
        /// <summary>
        /// nOffset and ipKeyPool are positions into the shared key buffers, and ulKeyBuf counts how
        /// many of the page's ulKeys are currently loaded there.
        /// </summary>
        public int nOffset;               /* Start of the page keys in ulKeyBuff & ulScrBuff */
        public uint ulKeys;       /* Total number of keys in the page */
        public uint ulKeyBuf;     /* Number of keys in ulKeyBuff */
        public uint ulCurKey;     /* Key shown by POS/ORDKEYINFO */
        public int ipKeyPool;             /* Start of keys into ulKeyBuff & ulScrBuff */
    };

    class NTXSORTINFO
    {
        public TAGINFO pTag;               /* Clone of target tag */

        public Win32File hTempFile;        /* Temp file or NULL */

        /// <summary>
        /// This stays null when no named temporary file is used.
        /// </summary>
        public string szTempFileName = null;  /* Not used by MemoryStream */

        public int keyLen;                  /* Length of temporary keys */

        public bool fUnique;                  /* TRUE = don't add if is already there a similar key */

        public bool fReindex;                 /* TRUE = save hOldFile handle */

        public uint ulMaxRec;                /* The maximum record number */

        public uint ulTotKeys;               /* the total number of keys allocated */

        public uint ulKeys;                  /* Number of active keys in the buffer */

        public uint ulPages;                 /* Number of pages written on disk */

        public uint ulCurPage;               /* Current level of processing; 0=root */

        public uint ulPgKeys;                /* Max keys per page  = pTag.MaxKeys */

        public uint ulMaxKey;                /* Max number of keys in a single page */

        /// <summary>
        /// The pool holds ulTotKeys entries of the item length, so ulKeys must never exceed
        /// ulTotKeys.
        /// </summary>
        public byte[] pKeyPool = null;      /* Pointer to ulTotKeys*ulItemLength */
        /// <summary>
        /// This is an offset into pKeyPool, not a separate array, so it must remain below the pool
        /// length.
        /// </summary>
        public int pStartKey=0;                  /* Supported keys position inside the keys pool - Port Clipper NTXLIB bottom-up key swapping */

        public List<NTXSWAPPAGE> pSwapPage;       /* Keys pool pointers to all pages in the SWAP area */

        /// <summary>
        /// One slot per tree level is used during the build, so the tree depth the build reaches
        /// must stay within NodeList.Length.
        /// </summary>
        public PAGEINFO[] NodeList = null;           /* Current page for all levels during index build */

        public uint ulFirst;                 /* Top parent ulCurPage */

        public uint[] pSortedPages = null;          /* Array to store sorted pages */

        public byte[] pLastKey = null;              /* Last sorted key */

        public uint ulLastRec;               /* Last record number (only to statistics) */

        public byte[] pBuffIO=null;                /* File IO work buffer or NULL */
        /// <summary>
        /// ulFirstIO and ulLastIO are only meaningful when pBuffIO is non-null, and they describe a
        /// span of at most ulPagesIO pages.
        /// </summary>
        public uint ulSizeIO;                /* Work Buffer allocation size */
        public uint ulPagesIO;               /* Work Buffer size in pages */
        public uint ulFirstIO;               /* First page in work buffer */
        public uint ulLastIO;                /* Last page in work buffer */

        /// <summary>
        /// NodeList holds NTX_PAGES_PER_TAG * 4 = 8 * 4 = 32 page slots. pLastKey is sized to
        /// NTX_MAX_KEY (256 bytes), so a key of any allowed length fits.
        /// </summary>
        public NTXSORTINFO()
        {
            NodeList = new PAGEINFO[NtxConst.NTX_PAGES_PER_TAG * 4];
            pLastKey = new byte[NtxConst.NTX_MAX_KEY];
        }
    };
    
}
