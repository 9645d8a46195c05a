namespace SylaTra.DbfData
{

    #region Public enums
    /// <summary>
    /// Each value is the ASCII type letter stored in the field descriptor, e.g. 'C' = 67, so a
    /// header byte casts straight to this enum. Bytes not listed here give unnamed values.
    /// </summary>
    public enum DbfFieldType
    {
        /// <summary>
        /// 0 is not a letter code, so None never matches a real field byte.
        /// </summary>
        None = 0, // This is extra value for none set or not-supported type
        Character = 'C',
        Date = 'D',
        DateTime = 'T',
        Double = 'B',
        General = 'G',
        Integer = 'I',
        Logical = 'L',
        Memo = 'M',
        Numeric = 'N',
        /// <summary>
        /// The character '0' (48), not the number zero, so it does not collide with None.
        /// </summary>
        BinaryNullable = '0',
        Varchar = 'V',
        Float = 'F',
        Currency = 'Y',
        Timestamp = '@',
        Int = '4', // integer whose width is the digit itself
        xBasePictureClipper = 'P',
        FoxProAutoInsert = '+',
        // Other names of the letters above, as the forms use them.
        Number = Numeric,
        GeneralOle = General,
        Logic = Logical,
        Binary = Double,
    }
    /// <summary>
    /// Same bits as the FF_* constants in DbfConst. The combined members are ORs, e.g.
    /// NullableBinary = 0x06.
    /// </summary>
    public enum DbfFieldFlags
    {
        None = 0,
        Hidden = 0x01,
        Nullable = 0x02,
        Binary = 0x04,
        Autoinc = 0x08,
        Compressed = 0x10, /* $DOUBTFUL$ Var length gc item */
        Encrypted = 0x20,
        NullableBinary = Nullable | Binary, //DateTime (value of field_flags)
        CompressedEncrypted = Compressed | Encrypted,
        BinaryHidden = Binary | Hidden,
    }
    /// <summary>
    /// Values are code page numbers, such as 1252. None (0) means the header gave no code page and
    /// must be handled before any lookup.
    /// </summary>
    public enum DbfCodePage : int
    {
        None = 0, // Code page is not found in Dbf header
        IBM437 = 437,
        ibm737 = 737,
        ibm850 = 850,
        ibm852 = 852,
        ibm857 = 857,
        ibm861 = 861,  /* dbfcpt.c */
        IBM865 = 865,
        cp866 = 866, // Russian MS-DOS
        windows_1250 = 1250,
        windows_1251 = 1251,
        windows_1252 = 1252,
        windows_1253 = 1253,
        windows_1254 = 1254,
        macintosh = 10000,
        x_mac_greek = 10006,
        x_mac_ce = 10029,
    }
    /// <summary>
    /// The changed state of a record. Only one value applies at a time.
    /// </summary>
    internal enum DbfCangedType
    {
        None = 0,
        Canged = 1,
        Append = 2,
        Deleted = 3,
    }
    #endregion
}
