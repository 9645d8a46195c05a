using System;



namespace SylaTra.DbfData
{
    /// <summary>
    /// Fixed message texts for DbfException. They are public static fields, not constants, so they
    /// can be reassigned at run time.
    /// </summary>
    internal static class DbfErrorMessage
    {
        /// <summary>
        /// Data type error.
        /// </summary>
        public static string ErrorDataType = "Data type error.";

        /// <summary>
        /// Data type mismatch.
        /// </summary>
        public static string DataTypeMismatch = "Data type mismatch.";

        /// <summary>
        /// Error any data type.
        /// </summary>
        public static string ErrorAnyDataType = "Error any data type.";

        /// <summary>
        /// DBF Corrupt.
        /// </summary>
        public static string DBFCorrupt = "DBF Corrupt.";

        /// <summary>
        /// FPT Corrupt.
        /// </summary>
        public static string FPTCorrupt = "FPT Corrupt.";

        /// <summary>
        /// Error Read DBF
        /// </summary>
        public static string ErrorReadDBF = "Error Read DBF.";

        /// <summary>
        /// Not Implimented Put Array.
        /// </summary>
        public static string NotImplimentedPutArray = "Not Implimented Put Array.";

        /// <summary>
        /// Error memo type
        /// </summary>
        public static string ErrorMemoType = "Error memo type.";

        /// <summary>
        /// Error append lock.
        /// </summary>
        public static string ErrorAppendLock = "Error Append Lock.";

        /// <summary>
        /// Not Implemented Trigger.
        /// </summary>
        public static string NotImplementedTriger = "Not Implemented Triger.";

        /// <summary>
        /// File open is not exclusive.
        /// </summary>
        public static string FileOpenNotExclusive = "File open is not exclusive.";

        /// <summary>
        /// File open is readonly.
        /// </summary>
        public static string FileOpenReadonly = "File open is readonly.";

        /// <summary>
        /// Error lock file.
        /// </summary>
        public static string ErrorLockFile = "Error lock file.";

        /// <summary>
        /// Error lock.
        /// </summary>
        public static string ErrorLock = "Error lock.";

        /// <summary>
        /// Error read index file.
        /// </summary>
        public static string BlockReadErrorReadIndexFile = "Error read index file.";

        /// <summary>
        /// Not locked index file.
        /// </summary>
        public static string NotLockedIndexFile = "Not locked index file.";

        /// <summary>
        /// Error write.
        /// </summary>
        public static string ErrorWrite = "Error write.";

        /// <summary>
        /// Error read.
        /// </summary>
        public static string ErrorRead = "Error read.";

        /// <summary>
        /// Page used.
        /// </summary>
        public static string PageGetBufferPageUsed = "Page used.";

        /// <summary>
        /// Page changed.
        /// </summary>
        public static string PageGetBufferPageChanged = "Page changed.";

        /// <summary>
        /// Unused page freed.
        /// </summary>
        public static string PageReleaseUnusedPage = "Unused page freed.";

        /// <summary>
        /// Unchaged page in the list.
        /// </summary>
        public static string IndexFlushUnchagedPage = "Unchaged page in the list.";

        /// <summary>
        /// Unchaged page in the list.
        /// </summary>
        public static string UnchagedPageInList = "Unchaged page in the list.";

        /// <summary>
        /// Readonly index.
        /// </summary>
        public static string ReadonlyIndex = "Readonly index.";

        /// <summary>
        /// WriteLock after readLock.
        /// </summary>
        public static string WriteLockAfterReadLock = "WriteLock after readLock.";

        /// <summary>
        /// Bad count of locks.
        /// </summary>
        public static string BadCountOfLocks = "Bad count of locks.";

        /// <summary>
        /// Index unlock error.
        /// </summary>
        public static string IndexUnlockError = "Index unlock error.";

        /// <summary>
        /// WriteUnLock before ReadUnLock.
        /// </summary>
        public static string WriteUnLockBeforeReadUnLock = "WriteUnLock before ReadUnLock.";

        /// <summary>
        /// Error create temp file.
        /// </summary>
        public static string ErrorCreateTempFile = "Error create temp file.";

        /// <summary>
        /// Error write in temporary file.
        /// </summary>
        public static string ErrorWriteTemp = "Error write in temporary file.";

        /// <summary>
        /// Error read from temporary file.
        /// </summary>
        public static string ErrorReadTemp = "Error read from temporary file.";

        /// <summary>
        /// Memory structure corrupted.
        /// </summary>
        public static string MemoryStructureCorrupted = "Memory structure corrupted.";

        /// <summary>
        /// Data type invalid key.
        /// </summary>
        public static string DataTypeInvalidKey = "Data type invalid key.";

        /// <summary>
        /// Dbf not indexed.
        /// </summary>
        public static string DbfNotIndexed = "Dbf not indexed.";

        /// <summary>
        /// Multiple appending without.
        /// </summary>
        public static string MultipleAppendingWithout = "Multiple appending without.";

        /// <summary>
        /// Multiple marking buffer as hot.
        /// </summary>
        public static string MultipleMarkingBufferAsHot = "Multiple marking buffer as hot.";

        /// <summary>
        /// Index corrupt.
        /// </summary>
        public static string IndexCorrupt = "Index corrupt.";

        /// <summary>
        /// Data Width Invalid Key.
        /// </summary>
        public static string DataWidthInvalidKey = "Data Width Invalid Key.";

        /// <summary>
        /// Data Width Invalid.
        /// </summary>
        public static string DataWidthInvalid = "Data Width Invalid.";

        /// <summary>
        /// Invalid Data Type FOR.
        /// </summary>
        public static string InvalidDataTypeFOR = "Invalid Data Type FOR.";

        /// <summary>
        /// Limit exceeded.
        /// </summary>
        public static string LimitExceeded = "Limit exceeded.";

        /// <summary>
        /// File not found.
        /// </summary>
        public static string FileNotFound = "File not found.";

        /// <summary>
        /// Error Set Order To.
        /// </summary>
        public static string ErrorSetOrderTo = "Error Set Order To.";

        /// <summary>
        /// The record not locked.
        /// </summary>
        public static string RecordNotLocked = "The record not locked.";

        /// <summary>
        /// Bad struct or indexes.
        /// </summary>
        public static string BadStructOrIndexes = "Bad struct or indexes.";

        /// <summary>
        /// Not found variable.
        /// </summary>
        public static string NotFountVariable = "Not found variable";

        /// <summary>
        /// Error call function.
        /// </summary>
        public static string ErrorCallFunction = "Error call function";

        /// <summary>
        /// Scope Type Mismatch.
        /// </summary>
        public static string ScopeTypeMismatch = "Scope Type Mismatch";

        /// <summary>
        /// Data integrity error.
        /// </summary>
        public static string DataIntegrityError = "Data integrity error.";

        /// <summary>
        /// Modification without write lock.
        /// </summary>
        public static string ModificationWithoutWriteLock = "Modification without write lock.";

        /// <summary>
        /// Read index page failed.
        /// </summary>
        public static string ReadIndexPageFailed = "Read index page failed.";

        /// <summary>
        /// Write in index page failed.
        /// </summary>
        public static string WriteIndexPageFailed = "Write in index page failed.";

        /// <summary>
        /// Table has no index order set.
        /// </summary>
        public static string TableHasNoIndexOrderSet = "Table has no index order set.";

        /// <summary>
        /// Index tag is not found.
        /// </summary>
        public static string IndexTagNotFound = "Index tag is not found.";

        /// <summary>
        /// Error pack.
        /// </summary>
        public static string ErrorPack = "Error pack.";

        /// <summary>
        /// Dbf create error data type.
        /// </summary>
        public static string DbfCreateErrorDataType = "Dbf create error data type.";
        /// <summary>
        /// Method Unsupported.
        /// </summary>
        public static string MethodUnsupported = "Method Unsupported.";

    }

}
