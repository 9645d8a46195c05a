using System;
using System.Windows.Forms;


namespace SylaTra.DbfData
{
    /// <summary>
    /// Format codes shared by the table, memo and index code. Several groups repeat the same
    /// numbers under other names (the IDX_LOCKPOS_* values also appear in Dbf, and FLEX_* matches
    /// FPTIT_FLEX_*), so a change to one copy does not change the other.
    /// </summary>
    class DbfConst
    {
        /// <summary>
        /// Size of the Dbt block.
        /// </summary>
        public const int DBT_BLOCKSIZE = 512;  /* Number of bytes in a DBT block */
        /// <summary>
        /// Locked file position in the memo file
        /// </summary>
        public const int DBT_LOCKPOS = 0;  /* Offset of record lock area in (from
                                          beginning of memo file) */
        /// <summary>
        /// Size of the locked area in the memo file (1 block).
        /// </summary>
        public const int DBT_LOCKSIZE = 1;  /* Size of record lock area in number of
                                           blocks. */
        ////////////////////////Dbf.ch contents
        public const int YN_VFPHEADER_ADDSIZE = 264;  /* additional bytes of the
                                                  full VFP header structure
                                                  (sizeof struct HEADER + YN_VFPHEADER_ADDSIZE == 296)*/
        /* file open & create flags */
        public const int FXO_TRUNCATE = 0x0100; /* truncates the existing file to zero length */
        /// <summary>
        /// The FXO_* values are single bits from 0x0100 to 0x8000, so they can be OR-ed together
        /// and leave the low byte free for other mode values.
        /// </summary>
        public const int FXO_APPEND = 0x0200; /* positions file pointer to end of the file */
        public const int FXO_UNIQUE = 0x0400; /* creates unique file name */
        public const int FXO_FORCEEXT = 0x0800; /* overwrites existing file extension, if any */
        public const int FXO_DEFAULTS = 0x1000; /* uses default set extension (HB_SET_DEFEXTENSIONS) if file extension is not specified */
        public const int FXO_DEVICERAW = 0x2000; /* uses optimized write by given OS block size or default DOS cluster size */
        /// <summary>
        /// Combined with the others by OR, e.g. FXO_SHARELOCK | FXO_DEFAULTS gives 0x5000.
        /// </summary>
        public const int FXO_SHARELOCK = 0x4000; /* uses share layer with file locks overlay detection (default Harbour extension, CA-Cl*pper like concurrent multi-process access) */
        public const int FXO_COPYNAME = 0x8000; /* copy the name of opened file into given parameter */

        // Bits used for flag
        public const int NODE_NEWLASTKEY = 0x01;
        /// <summary>
        /// NODE_* values are distinct bits in one byte and may be set together on one node flag.
        /// </summary>
        public const int NODE_SPLIT = 0x02;
        public const int NODE_JOIN = 0x04;
        public const int NODE_BALANCE = 0x08;
        public const int NODE_EAT = 0x10;
        //end Dbf.ch

        public const int Date_Year_Limit = 9999;

        /* relative positions for DbSkip() */
        public const int TOP_RECORD = 1;  // Topline
        /// <summary>
        /// Only the numbers matter to code that switches on these; the comments beside them do not
        /// describe behaviour.
        /// </summary>
        public const int BTTM_RECORD = 2;  // Bottemless
        public const int PREV_RECORD = 3;  // No crash
        public const int NEXT_RECORD = 4;  // No crash
        /// <summary>
        /// PRVU_RECORD is 6 and NXTU_RECORD is 5, the reverse of the declaration order, so code
        /// must use the names and never rely on their order.
        /// </summary>
        public const int PRVU_RECORD = 6;  // Autoskip
        public const int NXTU_RECORD = 5;  // Autoskip
        /* Clipper compatible locks */
        public const int IDX_LOCKPOS_CLIP = 1000000000;
        /// <summary>
        /// Declared uint because 0xFFFEFFFF does not fit in int; the CLIP, VFP and CL53EXT
        /// positions in this group use different types, so mixing them needs explicit casts.
        /// </summary>
        public const uint IDX_LOCKPOS_CL53 = 0xFFFEFFFF;  /* 32bit LKS_LOCKPOS_CL53 */
        public const int IDX_LOCKPOS_VFP = 0x7FFFFFFE;  /*  = FoxPro/VFP
                                                  = Harbour Flex/(x)BaseXXX   */
        public const uint IDX_LOCKPOS_CL53EXT = 0xFFFEFFFF;  /* Like 53 with extended NTX size */
        /// <summary>
        /// This needs 64-bit file offsets. Adding the XHB64 file lock size from Dbf (0x7FFFFFFE)
        /// gives 0x7FFFFFFF7FFFFFFE as the last byte of the range.
        /// </summary>
        public const ulong IDX_LOCKPOS_XHB64 = 0x7FFFFFFF00000001; //32&64 /*  64bit for XHB */

        /// <summary>
        /// The pool is the size of the lock range that starts at the matching IDX_LOCKPOS_*. For
        /// CL53, 0xFFFEFFFF + 0x00010000 = 0xFFFFFFFF, the last 32-bit offset.
        /// </summary>
        public const int IDX_LOCKPOOL_CLIP = 0x00000000;   /* dbf */
        public const int IDX_LOCKPOOL_CL53 = 0x00010000;   /* dbf */
        public const int IDX_LOCKPOOL_VFP = 0x00000000;   /* dbf */
        public const int IDX_LOCKPOOL_CL53EXT = 0x00010000;  /* dbf */
        /// <summary>
        /// A pool of zero means the scheme locks at a single position instead of choosing one from
        /// a range.
        /// </summary>
        public const int IDX_LOCKPOOL_XHB64 = 0x0000000;  /* dbf */

        /* new CDX stuff */
        public const int CDX_TYPE_UNIQUE = 0x01;  /* Unique key index */
        /// <summary>
        /// The CDX_TYPE_* values are bits of one byte (0x01 to 0x80). A tag's type is the OR of its
        /// features, e.g. unique + compact + compound = 0x61.
        /// </summary>
        public const int CDX_TYPE_TEMPORARY = 0x02;  /* Index with EOF tag */
        public const int CDX_TYPE_CUSTOM = 0x04;  /* Custom otder */
        public const int CDX_TYPE_FORFILTER = 0x08;  /* Index with FOR condition */
        public const int CDX_TYPE_BITVECTOR = 0x10;  /* Index with BitVector usage */
        public const int CDX_TYPE_COMPACT = 0x20;  /* Index with key comression */
        public const int CDX_TYPE_COMPOUND = 0x40;  /* Compounded TAG */
        /// <summary>
        /// The highest bit of the byte; a type value never exceeds 0xFF.
        /// </summary>
        public const int CDX_TYPE_STRUCTURE = 0x80;  /* Real Compound index tag */


        //New DBI_ values as replacement from FT_xxx functions
        public const int RDD_MAX_AREA_NUM = 65535;              /* a maximum area number in the HB_RDD list. */

        /* lock types */
        public const int FILE_LOCK = 1;
        /// <summary>
        /// Lock and unlock codes come in pairs, lock odd and unlock even. An unlock is its lock
        /// code plus one, e.g. REC_LOCK 3 and REC_UNLOCK 4.
        /// </summary>
        public const int FILE_UNLOCK = 2;
        public const int REC_LOCK = 3;
        public const int REC_UNLOCK = 4;
        public const int HEADER_LOCK = 5;
        public const int HEADER_UNLOCK = 6;
        public const int APPEND_LOCK = 7;
        public const int APPEND_UNLOCK = 8;

        /// <summary>
        /// The low byte (FL_MASK) carries the action, lock or unlock. The FLX_* bits above it carry
        /// the mode, so a shared waiting lock is FL_LOCK | FLX_SHARED | FLX_WAIT = 0x0300.
        /// </summary>
        public const int FL_LOCK = 0; /* lock */
        public const int FL_UNLOCK = 1; /* unlock */
        /// <summary>
        /// Apply this mask before comparing with FL_LOCK or FL_UNLOCK, or any FLX_* bits make the
        /// comparison fail.
        /// </summary>
        public const int FL_MASK = 0xFF; /* mask */


        /// <summary>
        /// Exclusive is the absence of the FLX_SHARED bit, so it cannot be tested with a bitwise
        /// AND.
        /// </summary>
        public const int FLX_EXCLUSIVE = 0; /* lock file in exclusive mode */
        public const int FLX_SHARED = 0x0100; /* lock file in shared mode */
        public const int FLX_WAIT = 0x0200; /* wait until lock is released by other process */

        /// <summary>
        /// Event codes form one number space from 1 to 14. The pre/post pairs sit next to each
        /// other, use pair and close pair.
        /// </summary>
        public const int EVENT_PREUSE = 1;
        public const int EVENT_POSTUSE = 2;

        public const int EVENT_UPDATE = 3;
        public const int EVENT_APPEND = 4;
        public const int EVENT_DELETE = 5;
        public const int EVENT_RECALL = 6;
        public const int EVENT_PACK = 7;
        public const int EVENT_ZAP = 8;
        public const int EVENT_PUT = 9;
        public const int EVENT_GET = 10;

        public const int EVENT_PRECLOSE = 11;
        public const int EVENT_POSTCLOSE = 12;
        public const int EVENT_PREMEMOPACK = 13;
        public const int EVENT_POSTMEMOPACK = 14;

        /// <summary>
        /// These are commands, not bits; they must not be OR-ed.
        /// </summary>
        public const int TRIGGER_ENABLE = 1;
        public const int TRIGGER_DISABLE = 2;
        public const int TRIGGER_REMOVE = 3;
        public const int TRIGGER_INSTALL = 4;
        public const int TRIGGER_PENDING = 5;

        /* Define bits */
        public const int BLOB_FILECOMPRESS = 0x1;
        /// <summary>
        /// Both bits may be set together (0x3) for a compressed and encrypted blob.
        /// </summary>
        public const int BLOB_FILEENCRYPT = 0x2;

        /* RDD extended info states */
        public const string DBF_TABLEEXT = ".dbf"; /* the default file extension for the standard database file */

        /// <summary>
        /// Info ids run 1 to 37 and then continue at 40; 38 and 39 are not assigned here.
        /// </summary>
        public const int RDDI_ISDBF = 1;             /* the driver is a standard or derived file format [logical] */
        public const int RDDI_CANPUTREC = 2;             /* can the driver put the record into datastream? [logical] */
        public const int RDDI_DELIMITER = 3;             /* serialized delimiter [string] */
        public const int RDDI_SEPARATOR = 4;             /* serialized file and memo separator [char] */
        public const int RDDI_TABLEEXT = 5;             /* table file default extension [string] */
        public const int RDDI_MEMOEXT = 6;             /* memo file default extension [string] */
        public const int RDDI_ORDBAGEXT = 7;             /* order bag file default extension (multiple tags) [string] */
        public const int RDDI_ORDEREXT = 8;             /* order file default extension (single tags) [string] */
        public const int RDDI_ORDSTRUCTEXT = 9;             /* order structure file default extension [string] */
        public const int RDDI_LOCAL = 10;
        public const int RDDI_REMOTE = 11;
        public const int RDDI_CONNECTION = 12;
        public const int RDDI_TABLETYPE = 13;
        public const int RDDI_MEMOTYPE = 14;
        /// <summary>
        /// 2^32 bytes is 4 GiB. Beyond that an offset no longer fits in the uint lock positions
        /// used here and needs the ulong XHB64 values.
        /// </summary>
        public const int RDDI_LARGEFILE = 15;            /* support for offsets over 2^32 in file operations */
        public const int RDDI_LOCKSCHEME = 16;
        public const int RDDI_RECORDMAP = 17;
        public const int RDDI_ENCRYPTION = 18;
        public const int RDDI_TRIGGER = 19;
        public const int RDDI_AUTOLOCK = 20;
        public const int RDDI_STRUCTORD = 21;            /* does support structural compound index */
        public const int RDDI_STRICTREAD = 22;
        public const int RDDI_STRICTSTRUCT = 23;
        public const int RDDI_OPTIMIZE = 24;
        public const int RDDI_FORCEOPT = 25;
        public const int RDDI_AUTOOPEN = 26;
        public const int RDDI_AUTOORDER = 27;
        public const int RDDI_AUTOSHARE = 28;
        public const int RDDI_MULTITAG = 29;            /* does support multiple tags in the index container */
        public const int RDDI_SORTRECNO = 30;            /* does support recno() appended into primary key */
        public const int RDDI_MULTIKEY = 31;            /* does support multiple keys in the index container */
        public const int RDDI_MEMOBLOCKSIZE = 32;            /* minimum recommendation for the memo blocks operations, if the file contains any */
        public const int RDDI_MEMOVERSION = 33;             /* version number read from the memo block, if the file contains any */
        public const int RDDI_MEMOGCTYPE = 34;             /* a type of the garbage collector of the memo file [string] */
        public const int RDDI_MEMOREADLOCK = 35;             /* the memo file read locks are supported by the driver using the internal file locks */
        public const int RDDI_MEMOREUSE = 36;             /* the memo file block reuse is supported by the driver */
        public const int RDDI_BLOB_SUPPORT = 37;
        public const int RDDI_PENDINGTRIGGER = 40;
        public const int RDDI_PENDINGPASSWORD = 41;
        public const int RDDI_PASSWORD = 42;
        public const int RDDI_LOCKRETRY = 43;
        public const int RDDI_DIRTYREAD = 44;


        /* DBI_INFO_* types are used for the column position identificator in the dbFieldInfo
         * array for the HB_FIELD_* (FIELD) access, but not all of them are supported and
         * some can access in "query only" mode.
         */
        public const int DBOI_CONDITION = 1;
        /// <summary>
        /// Several DBOI_* names share numbers, so a switch over these ids cannot have a case label
        /// for each alias.
        /// </summary>
        public const int DBOI_EXPRESSION = 2;
        public const int DBOI_POSITION = 3;
        public const int DBOI_RECNO = 4;
        public const int DBOI_NAME = 5;
        public const int DBOI_NUMBER = 6;
        public const int DBOI_BAGNAME = 7;                       /* Multiple Tag Index file name =Harbour= */
        public const int DBOI_BAGEXT = 8;                       /* Multiple Tags Index file extension =Harbour= */
        /// <summary>
        /// Same value as DBOI_BAGEXT; both names ask for the same item.
        /// </summary>
        public const int DBOI_INDEXEXT = 8;                       /* Multiple Tags Index file extension =Harbour= */
        /// <summary>
        /// Same value as DBOI_BAGNAME.
        /// </summary>
        public const int DBOI_INDEXNAME = 7;                       /* Multiple Tags Index file name =Harbour= */
        public const int DBOI_ORDERCOUNT = 9;
        public const int DBOI_FILEHANDLE = 10;
        public const int DBOI_ISCOND = 11;
        public const int DBOI_ISDESC = 12;
        public const int DBOI_UNIQUE = 13;
        public const int DBOI_FULLPATH = 20;
        public const int DBOI_KEYTYPE = 24;
        public const int DBOI_KEYSIZE = 25;
        public const int DBOI_KEYCOUNT = 26;
        public const int DBOI_SETCODEBLOCK = 27;
        public const int DBOI_KEYDEC = 28;
        public const int DBOI_HPLOCKING = 29;
        public const int DBOI_LOCKOFFSET = 35;
        public const int DBOI_KEYADD = 36;
        public const int DBOI_KEYDELETE = 37;
        public const int DBOI_KEYVAL = 38;
        public const int DBOI_SCOPETOP = 39;
        public const int DBOI_SCOPEBOTTOM = 40;
        public const int DBOI_SCOPETOPCLEAR = 41;
        public const int DBOI_SCOPEBOTTOMCLEAR = 42;
        public const int DBOI_CUSTOM = 45;
        public const int DBOI_SKIPUNIQUE = 46;
        public const int DBOI_KEYSINCLUDED = 50;
        /// <summary>
        /// DBOI_KEYGOTO, DBOI_KEYNO and DBOI_POSITION are all 3.
        /// </summary>
        public const int DBOI_KEYGOTO = 3;                       /* == DBOI_POSITION */
        public const int DBOI_KEYGOTORAW = 51;
        public const int DBOI_KEYNO = 3;
        /// <summary>
        /// Shares 51 with DBOI_KEYGOTORAW.
        /// </summary>
        public const int DBOI_KEYNORAW = 51;
        public const int DBOI_KEYCOUNTRAW = 52;
        public const int DBOI_OPTLEVEL = 53;

        public const int DBOI_STRICTREAD = 60;
        public const int DBOI_OPTIMIZE = 61;
        public const int DBOI_AUTOOPEN = 62;
        public const int DBOI_AUTOORDER = 63;
        public const int DBOI_AUTOSHARE = 64;

        /// <summary>
        /// The skip, search and scope ids form a block starting at 100, apart from the lower
        /// standard ids.
        /// </summary>
        public const int DBOI_SKIPEVAL = 100;
        public const int DBOI_SKIPEVALBACK = 101;
        public const int DBOI_SKIPREGEX = 102;
        public const int DBOI_SKIPREGEXBACK = 103;
        public const int DBOI_SKIPWILD = 104;
        public const int DBOI_SKIPWILDBACK = 105;
        public const int DBOI_SCOPEEVAL = 106;
        public const int DBOI_FINDREC = 107;
        public const int DBOI_FINDRECCONT = 108;
        public const int DBOI_SCOPESET = 109;
        public const int DBOI_SCOPECLEAR = 110;
        public const int DBOI_BAGCOUNT = 111;                      /* Multiple Tag Index file count =Harbour= */
        public const int DBOI_BAGNUMBER = 112;                       /* Multiple Tag Index file index =Harbour= */
        public const int DBOI_BAGORDER = 113;                        /* Multiple Tags Index file ord position =Harbour= */
        public const int DBOI_ISMULTITAG = 114;
        public const int DBOI_ISSORTRECNO = 115;
        public const int DBOI_LARGEFILE = 116;
        public const int DBOI_TEMPLATE = 117;
        public const int DBOI_MULTIKEY = 118;
        public const int DBOI_CHGONLY = 119;
        public const int DBOI_PARTIAL = 120;
        public const int DBOI_SHARED = 121;
        public const int DBOI_ISREADONLY = 122;
        public const int DBOI_READLOCK = 123;
        public const int DBOI_WRITELOCK = 124;
        public const int DBOI_UPDATECOUNTER = 125;
        public const int DBOI_EVALSTEP = 126;
        public const int DBOI_ISREINDEX = 127;
        public const int DBOI_I_BAGNAME = 128;                       /* Multiple Tag Index file name =Harbour= */
        public const int DBOI_I_TAGNAME = 129;
        public const int DBOI_RELKEYPOS = 130;                       /* Harbour EXTENSION */
        public const int DBOI_USECURRENT = 131;
        public const int DBOI_INDEXTYPE = 132;
        /* DBOI_KEY* results */
        public const int DBOI_OPTIMIZED_NONE = 0;
        public const int DBOI_OPTIMIZED_PART = 1;
        public const int DBOI_OPTIMIZED_FULL = 2;
        /* index attributes */
        public const int DBOI_TYPE_UNDEF = -1;        /* not an index or index container */
        public const int DBOI_TYPE_NONE = 0;          /* index have nearly no additional features */
        public const int DBOI_TYPE_NONCOMPACT = 1;          /* NTX like index */
        public const int DBOI_TYPE_COMPACT = 2;          /* CDX compact index */
        public const int DBOI_TYPE_COMPOUND = 3;          /* CDX like CDX but with a few tags */
        /* Record Map interface indexes */
        public const int DBRMI_FUNCTION = 1;
        public const int DBRMI_PARAM = 2;
        public const int DBRMI_LOVAL = 3;
        public const int DBRMI_HIVAL = 4;
        public const int DBRMI_RESULT = 5;
        /// <summary>
        /// DBRMI_SIZE equals the highest index (5), so it is the element count of a 1-based array,
        /// not a further slot.
        /// </summary>
        public const int DBRMI_SIZE = 5;

        /* RDD record interface */
        public const int DBRI_DELETED = 1;     /* is record deleted */
        public const int DBRI_LOCKED = 2;     /* is record locked */
        public const int DBRI_RECSIZE = 3;     /* length of RAW data for current record */
        public const int DBRI_RECNO = 4;     /* physical record number for given record */
        public const int DBRI_UPDATED = 5;     /* is record updated in WorkArea */
        public const int DBRI_ENCRYPTED = 6;     /* is physical record data encrypted */
        public const int DBRI_RAWRECORD = 7;     /* pointer to fully serialized (table and memo files if necessary) record */
        public const int DBRI_RAWMEMOS = 8;     /* pointer to serialized memo part of the record */
        public const int DBRI_RAWDATA = 9;     /* pointer to raw (unserialized) data, without memo part if memo file is available */

        /*                                                                              RETURN TYPES
                                                                                        */
        public const int DBI_ISDBF = 1;     /* U */
        public const int DBI_CANPUTREC = 2;     /* U */
        public const int DBI_GETHEADERSIZE = 3;     /* U */
        public const int DBI_LASTUPDATE = 4;     /* D */
        public const int DBI_GETDELIMITER = 5;     /* C */
        public const int DBI_SETDELIMITER = 6;     /* C */
        public const int DBI_GETRECSIZE = 7;     /* U */
        public const int DBI_GETLOCKARRAY = 8;     /* A */
        public const int DBI_TABLEEXT = 9;     /* C */
        public const int DBI_FULLPATH = 10;     /* C */
        public const int DBI_ISFLOCK = 20;     /* L */
        public const int DBI_CHILDCOUNT = 22;     /* N */
        public const int DBI_FILEHANDLE = 23;     /* N */
        public const int DBI_BOF = 26;     /* L */
        public const int DBI_EOF = 27;     /* L */
        public const int DBI_DBFILTER = 28;     /* C */
        public const int DBI_FOUND = 29;     /* L */
        public const int DBI_FCOUNT = 30;     /* N */
        public const int DBI_LOCKCOUNT = 31;     /* N */
        public const int DBI_VALIDBUFFER = 32;     /* L */
        public const int DBI_ALIAS = 33;     /* C */
        public const int DBI_GETSCOPE = 34;     /* A */
        public const int DBI_LOCKOFFSET = 35;     /* NU */
        public const int DBI_SHARED = 36;     /* L */
        public const int DBI_MEMOEXT = 37;     /* C */
        public const int DBI_MEMOHANDLE = 38;     /* N */
        public const int DBI_MEMOBLOCKSIZE = 39;     /* U */
        /// <summary>
        /// Table-info ids jump to 101, 128 and 150 to keep groups apart; no ids are defined in the
        /// gaps.
        /// </summary>
        public const int DBI_DB_VERSION = 101;    /* C */
        public const int DBI_RDD_VERSION = 102;    /* C */
        public const int DBI_LOCKSCHEME = 128;    /* N */
        public const int DBI_ISREADONLY = 129;    /* L */
        public const int DBI_ROLLBACK = 130;    /* L */
        public const int DBI_PASSWORD = 131;    /* B:get A:set */
        public const int DBI_ISENCRYPTED = 132;    /* L */
        public const int DBI_MEMOTYPE = 133;    /* N */
        public const int DBI_SEPARATOR = 134;    /* C */
        public const int DBI_MEMOVERSION = 135;    /* NU */
        public const int DBI_TABLETYPE = 136;    /* NU */
        public const int DBI_SCOPEDRELATION = 137;    /* L */
        public const int DBI_TRIGGER = 138;    /* A */
        public const int DBI_OPENINFO = 139;    /* A */
        public const int DBI_ENCRYPT = 140;    /* I */
        public const int DBI_DECRYPT = 141;    /* I */
        public const int DBI_MEMOPACK = 142;    /* B */
        public const int DBI_DIRTYREAD = 143;    /* B:get,L:set */
        public const int DBI_POSITIONED = 144;    /* B */
        public const int DBI_CPID = 145;    /* C */
        public const int DBI_ISTEMPORARY = 146;    /* L */
        public const int DBI_RM_SUPPORTED = 150;    /* L */
        public const int DBI_RM_CREATE = 151;    /* I */
        public const int DBI_RM_REMOVE = 152;    /* I */
        public const int DBI_RM_CLEAR = 153;    /* I */
        public const int DBI_RM_FILL = 154;    /* I */
        public const int DBI_RM_ADD = 155;    /* I */
        public const int DBI_RM_DROP = 156;    /* I */
        public const int DBI_RM_TEST = 157;    /* I */
        public const int DBI_RM_COUNT = 158;    /* U */
        public const int DBI_RM_HANDLE = 159;    /* NP */

        /// <summary>
        /// These BLOB ids use 201 to 213, the same numbers as the DBS_BLOB_* set ids. Both ids
        /// cannot go through one switch.
        /// </summary>
        public const int DBI_BLOB_DIRECT_EXPORT = 201;    /* Export a BLOB field into a file */
        public const int DBI_BLOB_DIRECT_GET = 202;    /* Get the contents of a BLOB field in a variable */
        public const int DBI_BLOB_DIRECT_IMPORT = 203;    /* Import the contents of a file into a BLOB field */
        public const int DBI_BLOB_DIRECT_PUT = 204;    /* Set the contents of a BLOB field from a variable */
        public const int DBI_BLOB_ROOT_GET = 205;    /* Read generic information from the BLOB Root */
        public const int DBI_BLOB_ROOT_PUT = 206;    /* Write generic information in the BLOB Root */
        public const int DBI_BLOB_ROOT_LOCK = 207;    /* Lock the BLOB Root, waiting if necessary */
        public const int DBI_BLOB_ROOT_UNLOCK = 208;    /* Unlock the BLOB Root */
        public const int DBI_BLOB_DIRECT_LEN = 209;    /* Return the raw length of a BLOB field */
        public const int DBI_BLOB_DIRECT_TYPE = 210;    /* Return the type of BLOB field */
        public const int DBI_BLOB_INTEGRITY = 211;    /* Test blob store integrity */

        public const int DBI_BLOB_OFFSET = 212;    /* Set temporary blob root offset */
        public const int DBI_BLOB_RECOVER = 213;    /* Restore blob root offset */

        /// <summary>
        /// Ids from 1000 up are outside the predefined range.
        /// </summary>
        public const int DBI_USER = 1000;

        // codeblock Set/Get functions
        public const int DBS_BLOB_GET = 201;
        public const int DBS_BLOB_LEN = 202;
        public const int DBS_BLOB_OFFSET = 203;
        public const int DBS_BLOB_POINTER = 204;
        public const int DBS_BLOB_TYPE = 205;

        // DBI_BLOB_DIRECT_EXPORT mode
        public const int BLOB_EXPORT_APPEND = 0x1;            // Keep original blob
        public const int BLOB_EXPORT_OVERWRITE = 0x0;

        // DBI_BLOB_DIRECT_IMPORT mode
        public const int BLOB_IMPORT_COMPRESS = 0x1;
        public const int BLOB_IMPORT_ENCRYPT = 0x2;

        /* file modes */
        public const int FILEGET_APPEND = 0x01;
        public const int FILEGET_OVERWRITE = 0x00;

        /* file operation modes */
        public const int FILEPUT_COMPRESS = 0x01;        /* Store in Top format */
        public const int FILEPUT_ENCRYPT = 0x02;             /* file is to be encrypted to store, and decrypted in retrieval */

        /* these are the Standard File Formats for Xbase++ */
        /* DB_DBF_STD - DB_MEMOVER_STD is for  standard compatibility.   */
        /* You SHOULD NOT use these as default or explicit parameters    */
        /* because they would not take advantage of the database drivers */
        /* defaults */
        public const int DB_DBF_STD = 1;
        public const int DB_DBF_VFP = 2;
        public const int DB_MEMO_NONE = 0;
        public const int DB_MEMO_DBT = 1;
        public const int DB_MEMO_FPT = 2;
        public const int DB_MEMO_SMT = 3;

        /// <summary>
        /// Memo version codes 1 to 4 are separate from the DB_MEMO_* file kinds; both are needed to
        /// describe a memo file.
        /// </summary>
        public const int DB_MEMOVER_STD = 1;
        public const int DB_MEMOVER_SIX = 2;   /* SIX3 Memo formats */
        public const int DB_MEMOVER_FLEX = 3; /* FlexFile3 Memo formats */
        public const int DB_MEMOVER_CLIP = 4; /* Clipper 5.3 Memo formats */
        // Encryption
        public const int DB_CRYPT_NONE = 0;     /* No Encryption */
        public const int DB_CRYPT_SIX = 1;

        /* index locking schemes */
        public const int DB_DBFLOCK_DEFAULT = 0;
        public const int DB_DBFLOCK_CLIP = 1;
        public const int DB_DBFLOCK_CL53 = 2;
        public const int DB_DBFLOCK_VFP = 3;
        public const int DB_DBFLOCK_CL53EXT = 4;
        public const int DB_DBFLOCK_XHB64 = 5;

        /* DBF field flags */
        public const uint FF_HIDDEN = 0x01;
        public const uint FF_NULLABLE = 0x02;
        public const uint FF_BINARY = 0x04;
        public const uint FF_AUTOINC = 0x08;
        public const uint FF_COMPRESSED = 0x10;  /* $DOUBTFUL$ Necessary ? Some GC support */
        public const uint FF_ENCRYPTED = 0x20;  /* $DOUBTFUL$ Necessary ? */

        /* DBF Field types use with DBS_TYPE defines */
        public const uint FT_NONE = 0x00;
        public const uint FT_STRING = 0x01; /* Character */
        public const uint FT_LOGICAL = 0x02;
        public const uint FT_DATE = 0x03;
        public const uint FT_LONG = 0x04;  /* Numeric */
        public const uint FT_FLOAT = 0x05;  /* Numeric with decimal */
        public const uint FT_INTEGER = 0x06;  /* 32 bit Signed Long */
        public const uint FT_DOUBLE = 0x07;  /* A Double field in DBase V+ */
        public const uint FT_DATETIME = 0x08;  /* dBase V+ */
        public const uint FT_TIMESTAMP = 0x09;  /* Foxplicit */
        public const uint FT_MODTIME = 0x0A;  /* md5 stuff for replication, etc. */
        public const uint FT_ROWVER = 0x0B;  /* auto slide timestamp (in milliseconds) */
        public const uint FT_AUTOINC = 0x0C;  /* autoincrement integer */
        public const uint FT_CURRENCY = 0x0D;  /* foxplicit */
        public const uint FT_CURDOUBLE = 0x0E;
        public const uint FT_VARLENGTH = 0x0F;  /* varlength stuff */
        public const uint FT_MEMO = 0x10;
        public const uint FT_ANY = 0x11;  /* some foxie stuff, don't know data info */
        public const uint FT_PICTURE = 0x12;  /* binary pic */
        public const uint FT_BLOB = 0x13;  /* binary data */
        public const uint FT_OLE = 0x14;  /* just added this, its in foxplicit, but alien to vfp */
        public const uint FT_TIME = 0x15;

        /* DBF Field info indexes used with HB_FIELD xbSetStructArray() */
        public const uint DBS_NAME = 1;
        public const uint DBS_TYPE = 2;
        public const uint DBS_LEN = 3;
        public const uint DBS_DEC = 4;
        public const uint DBS_FLAG = 5;
        public const uint DBS_STEP = 6;  /* This is for Blob/Memo indirect access */

        /* Base field indexes used with HB_FIELD xbSetStruct() */
        public const uint DBS_ALEN = 5;  /* Base alignment length */

        /* scopes for DBTransInfo */
        public const uint DBTF_MATCH = 0x01;
        public const uint DBTF_PUTREC = 0x02;

        /* definitions for Set( SET_DBFLOCKSCHEME,  ) */
        public const uint SET_MBLOCKSIZE = 41;  /* Memo block size */
        public const uint SET_MFILEEXT = 42;  /* Positional 1 memo file extension */
        public const uint SET_STRICTREAD = 43;  /* Positional 1 strict read,  */
        public const uint SET_OPTIMIZE = 44;  /* optimization level */
        public const uint SET_AUTOPEN = 45;  /* Autoopen production index? */
        public const uint SET_AUTORDER = 46;  /* Set autoorder */
        public const uint SET_AUTOSHARE = 47;  /* default open this table for shared access */
        public const uint SET_FORCEOPT = 107;  /* Force optimization */
        public const uint SET_DBFLOCKSCHEME = 108;  /* Set a locking scheme */
        //end xbase.ch
        //extra part for RDD special needs
        ////Specific part for new dbf management
        ///***** FPT *****/
        /* FlexFile3 and Emu - Standard  */

        /* FlexFile3 constants */
        public const string FPT_MEMOEXT = ".fpt";
        public const uint FPT_LOCKPOS = 0; /* Offset of record lock area in (from beginning of memo file) */
        /// <summary>
        /// A lock area of 0x7FFFFFFF blocks starting at offset 0 covers the whole positive 32-bit
        /// range.
        /// </summary>
        public const uint FPT_LOCKSIZE = 0x7FFFFFFF; /* Size of record lock area in number of blocks. */
        /// <summary>
        /// Default FPT block size, 64 bytes. A 1000-byte memo takes ceil(1000/64) = 16 blocks.
        /// </summary>
        public const uint FPT_DEFBLOCKSIZE = 64;
        public const uint SIX_ITEM_BUFSIZE = 14; /* allocation must be recorded really */
        public const uint FLEX_ITEM_BUFSIZE = 8; /* most item length is 8 bytes  */
        /* Six3 free block usage */
        /* To short free block. */
        public const uint MAX_SIXFREEBLOCKS = 82;
        /* Flex free block usage
                                         /* These constant is glance limit,  with small Blob, freelist increased rapidly.
                                                               With num. bigger, big and Small item, Freelist increas 32KB */
        public const uint MAX_FLEXFREEBLOCKS = 126;
        /// <summary>
        /// Numerically equal to FLEX_CHAR (1010); the context decides which one is meant.
        /// </summary>
        public const uint FLEXGCPAGE_SIZE = 1010;   /* FLEX GC page environment */
        /* Item type define for Memo.
           SIX cannot have type but must be determined by its contens.   */
        public const uint BINARY = 0x0;  /* Dwindled nature of MEMO or BLOB */
        public const uint PICT = 0x0;  /* Usually recognized as the equal one */
        public const uint TEXT = 0x1;
        public const uint OBJ = 0x2;
        /* SIX  Memo contents classification.   set 2byte type   */
        /* value for memobuffer by bit operation */
        public const uint SIX_LNUM = 0x0002; /* Long integer as Little endian */
        public const uint SIX_DNUM = 0x0008; /* Double length floating point */
        public const uint SIX_LDATE = 0x0020; /* 2 byte width date */
        public const uint SIX_LOG = 0x0080; /* Logical. 0x06 False, 0x27 True */
        public const uint SIX_CHAR = 0x0400; /* Character data */
        public const uint SIX_ARRAY = 0x8000; /* Array top or member */
        /* Flex3 Memo */
        public const uint FLEX_GC = 1000; /* Garbage Collect item not released page */
        public const uint FLEX_UNUSED = 1001; /* Unused or released */
        public const uint FLEX_ARRAY = 1002; /* sequencial array type */
        public const uint FLEX_OBJECT = 1003; /* GENERALNy UNIMPLEMENTED  not not usually appeared */
        public const uint FLEX_VOARR = 1004; /* UNDECISIVE NATURE   VOArry */
        public const uint FLEX_VOOBJ = 1005; /* UNDECISIVE NATURE VOObj: don't know */
        public const uint FLEX_NIL = 1006; /* NIL only one page */
        public const uint FLEX_TRUE = 1007; /* one page */
        public const uint FLEX_FALSE = 1008; /* one page */
        public const uint FLEX_LDATE = 1009; /* long Date record xBase field. LDate support */
        public const uint FLEX_CHAR = 1010; /* Character xBase field */
        public const uint FLEX_UCHAR = 1011; /* Unsigned character */
        public const uint FLEX_SHORT = 1012; /* short */
        public const uint FLEX_USHORT = 1013; /* Unsigned short */
        public const uint FLEX_LONG = 1014; /* long */
        public const uint FLEX_ULONG = 1015; /* Unsigned long */
        public const uint FLEX_DOUBLE = 1016; /* Double  */
        public const uint FLEX_LDOUBLE = 1017; /* Long Double */
        public const uint FLEX_COMPCH = 1018; /* Fully compressed character xbase field */
        /// <summary>
        /// Array member type codes have gaps (8-11, 13, 16, 22-23, 27-28, 31); values in the gaps
        /// have no name here.
        /// </summary>
        public const uint FLEXAR_NIL = 0; /* NULL */
        public const uint FLEXAR_STR = 7; /* Character string */
        public const uint FLEXAR_ARAY = 12; /* Sequence array */
        public const uint FLEXAR_DATE = 14; /* Date */
        public const uint FLEXAR_DBL = 15; /* Double float */
        public const uint FLEXAR_BYTE = 17; /* Byte */
        public const uint FLEXAR_CHAR = 18; /* Character */
        public const uint FLEXAR_SHORT = 19; /* short */
        public const uint FLEXAR_USHORT = 20; /* Unsigned short */
        public const uint FLEXAR_LONG = 21; /* Long */
        public const uint FLEXAR_NUL = 24; /* NULL: No data size */
        public const uint FLEXAR_TRUE = 25; /* TRUE */
        public const uint FLEXAR_FALSE = 26; /* FALSE */
        public const uint FLEXAR_BYTE2 = 29; /* Byte 2byte */
        public const uint FLEXAR_SHORT2 = 30; /* short */
        public const uint FLEXAR_LONG2 = 32; /* Long */
        public const uint FLEXAR_ULONG = 33; /* 4byte width unsigned number,  SHOW */
        /* bigger or smaller than CDX? */

        /* FlexFile3 Memo File Header exposed ones */
        /* $DOUBTFUL$ */
        /* This offset may be unnecessary because it requied padding in only MkMemo file
/* leave it for godd and evil has been sword styles. */
        public const uint FPT_ROOTBLOCK_OFFSET = 536;

        /* Memo item contents classification. */

        /* Documental item type definition */
        /* General type is 03xx */
        /* For the time being machine is the LONG type without byte. */
        public const uint FPTIT_FLEX_GC = 1000; /* flex garbage collect */
        public const uint FPTIT_FLEX_UNUSED = 1001; /* flex unused */
        public const uint FPTIT_FLEX_ARRAY = 1002; /* flex sequence array */
        public const uint FPTIT_FLEX_OBJECT = 1003; /* General type is */
        public const uint FPTIT_FLEX_VOARR = 1004; /* VO array must be clarified */
        public const uint FPTIT_FLEX_VOOBJ = 1005; /* VO object must be clarified */
        public const uint FPTIT_FLEX_NIL = 1006; /* Nil  */
        public const uint FPTIT_FLEX_TRUE = 1007; /* True */
        public const uint FPTIT_FLEX_FALSE = 1008; /* False */
        public const uint FPTIT_FLEX_LDATE = 1009; /* long Date */
        public const uint FPTIT_FLEX_CHAR = 1010; /* character */
        public const uint FPTIT_FLEX_UCHAR = 1011; /* UNSIGNED character */
        public const uint FPTIT_FLEX_SHORT = 1012; /* short type */
        public const uint FPTIT_FLEX_USHORT = 1013; /* unsigned short */
        public const uint FPTIT_FLEX_LONG = 1014; /* NORMALLY */
        public const uint FPTIT_FLEX_ULONG = 1015; /* Fat, expensive. But it must have use */
        public const uint FPTIT_FLEX_DOUBLE = 1016; /* FoxPlicit */
        public const uint FPTIT_FLEX_LDOUBLE = 1017; /* FoxPlicit */
        public const uint FPTIT_FLEX_COMPRCH = 1018; /* FoxPlicit */
        /// <summary>
        /// These three use 10000 and above to stay clear of the 1000-1018 flex range.
        /// </summary>
        public const uint FPTIT_FLEX_DBLITEM = 10000; /* Double floating position ffloating point, */
        public const uint FPTIT_FLEX_LOGICAL = 10001; /* Logical and VOBool, only One page */
        public const uint FPTIT_FLEX_NULSTR = 10018; /* xb_xxitem must be used as this abundantly */

        ////for DBT files
        public const string DBT_MEMOEXT = ".dbt";  /* the default file extension. for comibility*/
        public const string SMT_MEMOEXT = ".smt";  /* the default file extension for Harbour GC memo.*/
        public const string DBV_MEMOEXT = ".dbv";       /* the default file extension for DBV */
        /* DBT constants */
        public const uint DBT_DEFBLOCKSIZE = 512;
        /// <summary>
        /// SMT default block: a 100-byte item takes ceil(100/32) = 4 blocks.
        /// </summary>
        public const uint SMT_DEFBLOCKSIZE = 32; /* For Harbour */

        /* VF structs */
        /* Field types */
        public const uint VF_CHAR = 64000;
        public const uint VF_DATE = 64001;
        public const uint VF_INT = 64002;
        public const uint VF_LOG = 64003;
        public const uint VF_DNUM = 64004;
        public const uint VF_ARRAY = 64005;
        public const uint VF_BLOB = 64006;
        public const uint VF_BLOBCOMPRESS = 64007;
        public const uint VF_BLOBENCRYPT = 64008;

        /* DBT memo item contents classification */

        /* Dummy identification. Maybe undecisive become memo use. */
        public const uint FPTIT_DUMMY = 0xDEADBEAF; /* Necessary to contrast number */

        /* Six compatibles */
        public const uint FPTIT_BINARY = 0x0; /* Bynary */
        public const uint FPTIT_PICT = 0x0; /* Picture and bynary */
        public const uint FPTIT_TEXT = 0x1; /* Text */
        public const uint FPTIT_OBJ = 0x2; /* Specific object type.  */

        /* For Harbour DBT */
        /* Type defines */
        public const uint SMT_IT_NIL = 0; /* NIL const not send*/
        public const uint SMT_IT_CHAR = 1; /* Raw data */
        public const uint SMT_IT_INT = 2; /* integer u_int*/
        public const uint SMT_IT_DOUBLE = 3; /* double or floating determined by memofield */
        public const uint SMT_IT_DATE = 4; /* date u_long no time-set*/
        public const uint SMT_IT_LOGICAL = 5; /* logical u_char*/
        public const uint SMT_IT_ARRAY = 6; /* array, their meber item is described continuously.*/

        /* SIX compatibles */
        public const uint FPTIT_SIX_NIL = 0x0000;
        public const uint FPTIT_SIX_LNUM = 0x0002;
        public const uint FPTIT_SIX_DNUM = 0x0008;
        public const uint FPTIT_SIX_LDATE = 0x0020;
        public const uint FPTIT_SIX_LOG = 0x0080;
        public const uint FPTIT_SIX_CHAR = 0x0400;
        public const uint FPTIT_SIX_ARRAY = 0x8000;

        /// <summary>
        /// constants for .cdx.
        /// </summary>
        public const string CDX_INDEXEXT = ".cdx";      /* the default file extension for compound index file   */
        /// <summary>
        /// Key length is capped at 240 bytes and expressions at 255 characters, so an expression
        /// length fits in one byte.
        /// </summary>
        public const int CDX_MAXKEY = 240;
        public const int CDX_MAXEXP = 255;
        public const int CDX_MAXTAGNAMELEN = 10;
        public const int CDX_PAGELEN = 512;    /* number of bytes in CDX index page */
        /// <summary>
        /// The header is two 512-byte pages: CDX_HEADERPAGES * CDX_PAGELEN = 1024. The three values
        /// must change together.
        /// </summary>
        public const int CDX_HEADERLEN = 1024;   /* length of root node for index */
        public const int CDX_HEADEREXPLEN = 512; /* length of root node extensions */
        public const int CDX_HEADERPAGES = 2;    /* number of pages for root node */
        /* free space in internal nodes */
        public const int CDX_INT_FREESPACE = (CDX_PAGELEN - 12);
        /* free space in leaf nodes */
        public const int CDX_EXT_FREESPACE = (CDX_PAGELEN - 24);
        /// <summary>
        /// All bits set marks "no page"; a real page offset is never 0xFFFFFFFF.
        /// </summary>
        public const uint CDX_DUMMYNODE = 0xFFFFFFFF;   /* pointer to not existing dummy node */
        /// <summary>
        /// Depth limit for the page stack walked from root to leaf.
        /// </summary>
        public const int CDX_STACKSIZE = 64;        /* the standard stack size for CDX index */
        /* maximum page (tag) cache size value */
        public const uint CDX_PAGECACHESIZE = 8;
        /* CDX node attributes */
        public const uint CDX_NODE_BRANCH = 0; /* branch node */
        /// <summary>
        /// Declared byte while its sibling node types are uint, so comparisons against it may need
        /// a cast.
        /// </summary>
        public const byte CDX_NODE_ROOT = 1; /* root node */
        public const uint CDX_NODE_LEAF = 2; /* leaf node */
        public const uint CDX_NODE_UNUSED = 0xFF; /* unused node */
        public const uint CDX_IGNORE_REC_NUM = 0; /* ignore record number in page item */
        /// <summary>
        /// 0 means "ignore the record number" and 0xFFFFFFFF is the top of the range, so a search
        /// for a key can bound record numbers from 0 to this value.
        /// </summary>
        public const uint CDX_MAX_REC_NUM = 0xFFFFFFFF; /* maximum record number in page item */
        public const uint CDX_BALANCE_LEAFPAGES = 3; /* number of leaf pages juged by balance condition */
        public const uint CDX_BALANCE_INTPAGES = 3; /* number of internal pages juged by balance condition */
        /* Curkey definitions for computation */
        public const int CDX_CURKEY_UNDEF = 0x0001; /* undefined value of curkey */
        public const int CDX_CURKEY_REC = 0x0002; /* curkey contains record number */
        public const int CDX_CURKEY_VAL = 0x0004; /* curkey contains index key value  */
        public const int CDX_CURKEY_INPAGE = 0x0008; /* current poistion on page */
        public const int CDX_CURKEY_INSTACK = 0x0010; /* current position on stack */
        public const int CDX_CURKEY_NOTEXIST = 0x0020; /* curkey is not on the tag */
        public const int CDX_CURKEY_RAWCNT = 0x0040; /* real page numer in tag and key rec number */
        public const int CDX_CURKEY_RAWPOS = 0x0080; /* real position in tag */
        public const int CDX_CURKEY_LOGCNT = 0x0100; /* logical page numer in tag and key rec number */
        public const int CDX_CURKEY_LOGPOS = 0x0200; /* logical position in tag */



        //end cpp special needs
        //end RDD special needs

        public DbfConst()
        {
        }

        /// <summary>
        /// Lock constants used by table-level locking. BLANK_* are small codes that pick which lock
        /// an append or a goto needs.
        /// </summary>
        public class Dbf
        {
            /// <summary>
            /// Size of the locked area by APPEND BLANK for concurrent appending operation.
            /// </summary>
            public const uint BLANK_APPEND = 1;
            /// <summary>
            /// Size of the locked area by GOTO EOF.
            /// </summary>
            public const uint BLANK_EOF = 2;
            /// <summary>
            /// Size of the locked area by APPEND BLANK for rollback operation in the case of the failure.
            /// </summary>
            public const uint BLANK_ROLLBACK = 3;
            /// <summary>
            /// Size of the locked area by APPEND BLANK for skip-gaping mechanism.
            /// </summary>
            public const uint BLANK_SKIP = 100;
            /// <summary>
            /// Size of the locked area by APPEND BLANK for autoincrement fields.
            /// </summary>
            public const uint BLANK_AUTOINC = 101;

            ////Extra definitions not part of Xbase++
            //Locking related
            /* file locking */
            public const uint DBF_LOCKPOS_CLIP = 1000000000;
            /// <summary>
            /// A file lock covers [DBF_LOCKPOS_x, DBF_LOCKPOS_x + DBF_FLCKSIZE_x). For CL53 that is
            /// 1000000000 + 1000000000 = 2000000000, still below int.MaxValue.
            /// </summary>
            public const uint DBF_LOCKPOS_CL53 = 1000000000;   /* 32bit LKS_LOCKPOS_CL53 */
            /// <summary>
            /// For VFP, 0x40000000 + 0x3FFFFFFD = 0x7FFFFFFD, just under the positive 32-bit limit.
            /// </summary>
            public const uint DBF_LOCKPOS_VFP = 0x40000000;  /*  = FoxPro/VFP
                                                     = Harbour Flex/(x)BaseXXX   */
            public const uint DBF_LOCKPOS_VFPX = 0x7FFFFFFE;  /* like VFP with bug VFP treats it as (DWORD) */
            /// <summary>
            /// 0xEE6B2800 is 4000000000. Adding DBF_FLCKSIZE_CL53EXT (294967295) gives 4294967295 =
            /// 0xFFFFFFFF, which fills the 32-bit range exactly.
            /// </summary>
            public const uint DBF_LOCKPOS_CL53EXT = 0xEE6B2800;  /* Like 53 with extended NTX size */
            /// <summary>
            /// Same value as the outer IDX_LOCKPOS_XHB64.
            /// </summary>
            public const ulong DBF_LOCKPOS_XHB64 = 0x7FFFFFFF00000001; //32&64 /*  64bit for XHB */

            /* AUTOLOCK index behavior */
            public const int DBF_LOCKDIR_CLIP = 1;
            public const int DBF_LOCKDIR_CL53 = 1;
            public const int DBF_LOCKDIR_VFP = 2;
            public const int DBF_LOCKDIR_VFPX = -1;
            public const int DBF_LOCKDIR_CL53EXT = 1;
            public const int DBF_LOCKDIR_XHB64 = 1;

            /* locked area sizes */
            public const uint DBF_FLCKSIZE_CLIP = 1000000000U;
            public const uint DBF_FLCKSIZE_CL53 = 1000000000U;
            public const uint DBF_FLCKSIZE_VFP = 0x3FFFFFFDU;
            public const uint DBF_FLCKSIZE_VFPX = 0x07FFFFFFU;
            /// <summary>
            /// Chosen together with DBF_LOCKPOS_CL53EXT so that the range ends at 0xFFFFFFFF;
            /// changing either one breaks that.
            /// </summary>
            public const uint DBF_FLCKSIZE_CL53EXT = 294967295U;
            public const uint DBF_FLCKSIZE_XHB64 = 0x7FFFFFFE;
            /// <summary>
            /// Every scheme locks one byte per record.
            /// </summary>
            public const uint DBF_RLCKSIZE_CLIP = 0x00000001U;
            public const uint DBF_RLCKSIZE_CL53 = 0x00000001U;
            public const uint DBF_RLCKSIZE_VFP = 0x00000001U;
            public const uint DBF_RLCKSIZE_VFPX = 0x00000001U;
            public const uint DBF_RLCKSIZE_CL53EXT = 0x00000001U;
            public const uint DBF_RLCKSIZE_XHB64 = 0x00000001U;

            /* file locking */
            public const uint IDX_LOCKPOS_CLIP = (1000000000);
            public const uint IDX_LOCKPOS_CL53 = 0xFFFEFFFF;   /* 32bit LKS_LOCKPOS_CL53 */
            public const uint IDX_LOCKPOS_VFP = 0x7FFFFFFE;   /*  = FoxPro/VFP
                                                  = Harbour Flex/(x)BaseXXX   */
            public const uint IDX_LOCKPOS_CL53EXT = 0xFFFEFFFF;   /* Like 53 with extended NTX size */
            public const ulong IDX_LOCKPOS_XHB64 = 0x7FFFFFFF00000001; //32&64 /*  64bit for XHB */

            /// <summary>
            /// Repeats the outer IDX_LOCKPOOL_* values as uint.
            /// </summary>
            public const uint IDX_LOCKPOOL_CLIP = 0x00000000;   /* dbf */
            public const uint IDX_LOCKPOOL_CL53 = 0x00010000;   /* dbf */
            public const uint IDX_LOCKPOOL_VFP = 0x00000000;   /* dbf */
            public const uint IDX_LOCKPOOL_CL53EXT = 0x00010000;   /* dbf */
            public const uint IDX_LOCKPOOL_XHB64 = 0x00000000;   /* dbf */

            /// <summary>
            /// The read mode codes run 0 to 2.
            /// </summary>
            public const int  IDXREAD_CLEAN = 0;                         /* the index will be read to read buffers */
            public const int  IDXREAD_DEFAULT = 1;                         /* the index will be read to read/write buffers if index is not locked or read them to read buffers */
            public const int IDXREAD_DIRTY = 2;                         /* the index will be reread to read/write buffers */
            /// <summary>
            /// Masks for testing read-mode bits. The values differ from the mode codes above, so a
            /// mask must not be used as a mode or a mode as a mask.
            /// </summary>
            public const UInt16 IDXREAD_CLEANMASK = 0x0002;                /* 0b0000000000000010 */
            public const UInt16 IDXREAD_DIRTYMASK = 0x0003;                /* 0b0000000000000011 */
        }
    }
    /// <summary>
    /// Info codes by name, as the memo drivers ask for them.
    /// </summary>
    internal static class DBI
    {
        public const int MEMOEXT = DbfConst.DBI_MEMOEXT;
        public const int MEMOBLOCKSIZE = DbfConst.DBI_MEMOBLOCKSIZE;
        public const int MEMOTYPE = DbfConst.DBI_MEMOTYPE;
    }

    internal static class RDDI
    {
        public const int MEMOEXT = DbfConst.RDDI_MEMOEXT;
        public const int MEMOTYPE = DbfConst.RDDI_MEMOTYPE;
        public const int MEMOBLOCKSIZE = DbfConst.RDDI_MEMOBLOCKSIZE;
        public const int MEMOVERSION = DbfConst.RDDI_MEMOVERSION;
        public const int MULTITAG = DbfConst.RDDI_MULTITAG;
        /// <summary>
        /// The first free code after RDDI_DIRTYREAD (44).
        /// </summary>
        public const int RESETTAGS = 45;
    }

    /// <summary>
    /// Field type codes of DbfFieldInfo.uiType (the FT_ values).
    /// </summary>
    internal static class DBFieldType
    {
        public const uint Memo = DbfConst.FT_MEMO;
        public const uint Picture = DbfConst.FT_PICTURE;
        public const uint General = DbfConst.FT_OLE;
    }

    internal static class DBFTableType
    {
        public const int None = 0;
        public const int Clipper = DbfConst.DB_DBF_STD;
        public const int VisualFox = DbfConst.DB_DBF_VFP;
    }

    internal static class DBFMemoType
    {
        public const int None = DbfConst.DB_MEMO_NONE;
    }

    internal static class DBFLockScheme
    {
        public const int Noset = DbfConst.DB_DBFLOCK_DEFAULT;
    }
}
