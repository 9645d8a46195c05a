/*
 * Exposes a DBF table as a cursor-style recordset by delegating nearly all work to the one
 * NtxDbfTable held in table. Callers open the table through a constructor, move with the Move
 * methods, and read or write fields by 0-based index or by name, locking around changes with Edit
 * and Update. Field metadata is cached in _Fields and reset when Open is called again. A temporary
 * index file, if one exists, is deleted before any index is created, on IndexesClear and on Close.
 * The Rediscover methods close this table, run Reindex, Pack or Zap on a second, exclusive table
 * object, and reopen with the saved sharing flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Data;
using SylaTra.DbfData;


namespace SylaTra.DbfData
{
    public sealed class NtxRecordset : IDbfRecordset, IDisposable
    {
        public DbfRecordsetType RecordsetType
        {
            get { return _RecordsetType; }
        }
       /// <summary>
       /// Fixed value; this class always reports DbfDbtNtx.
       /// </summary>
       DbfRecordsetType _RecordsetType = DbfRecordsetType.DbfDbtNtx;

        public NtxRecordset(string DbfFileName)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);

            table = new NtxDbfTable();
            table.Open(DbfFileName);
        }

        /// <summary>
        /// ShowDeletedRecord is applied to the session before Open runs.
        /// </summary>
        public NtxRecordset(string DbfFileName, bool showDeletedRecord)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);

            table = new NtxDbfTable();
            ShowDeletedRecord = showDeletedRecord;
            table.Open(DbfFileName);
        }

        public NtxRecordset(string DbfFileName, bool Shared, bool Readonly, bool  showDeletedRecord)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);

            table = new NtxDbfTable();
            ShowDeletedRecord = showDeletedRecord;
            table.Open(DbfFileName, Shared, Readonly);
        }
        /// <summary>
        /// Reopens this recordset's own table object; it throws when the table is missing or still
        /// open, so the caller must close it first.
        /// </summary>
        internal void Open(string DbfFileName, bool Shared, bool Readonly, bool showDeletedRecord)
        {
            if(table == null || table.Opened)
            {
                throw new DbfException(string.Format("This file is used {0}", DbfFileName));
            }
            ShowDeletedRecord = showDeletedRecord;
            table.Open(DbfFileName, Shared, Readonly);
            // A reopen after DbfBuilder may bring another structure.
            _Fields = null;
        }

        /// <summary>
        /// Visible-field list built on first use of Fields.
        /// </summary>
        private List<DbfFieldInfo> _Fields;
        internal NtxDbfTable table;

        public NtxRecordset(string DbfFileName, bool Shared, bool Readonly)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);

            table = new NtxDbfTable();
            table.Open(DbfFileName, Shared, Readonly);
        }

        /// <summary>
        /// The inverse of the session's DeletedInaccessible flag: setting true clears it and
        /// setting false sets it.
        /// </summary>
        public bool ShowDeletedRecord
        {
            get
            {
                return !table.Session.DeletedInaccessible;
            }
            set
            {
                table.Session.DeletedInaccessible = !value;
            }
        }
        static void ArgumentIsNull(string argumentName, object argument)
        {
            if(argument == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }
        /// <summary>
        /// The temporary index file is removed before the table closes, because that removal first
        /// clears the table's order list.
        /// </summary>
        public void Close()
        {
            DeleteTmpIndexFile();
            table.Close();
        }
        /// <summary>
        /// Positions here are 0-based while the table's are 1-based, so index 0 reads and writes
        /// table field 1.
        /// </summary>
        public object this[int FieldIndex]
        {
            get
            {
                object value = null;

                table.GetValue(((uint)FieldIndex) + 1, ref value);


                return value;
            }
            set
            {
                table.PutValue(((uint)FieldIndex) + 1, value);
            }
        }
        public object this[string FieldName]
        {
            get
            {
                ArgumentIsNull("FieldName", FieldName);

                return table.GetValue(FieldName);
            }
            set
            {
                ArgumentIsNull("FieldName", FieldName);

                table.PutValue(FieldName, value);
            }
        }
        /// <summary>
        /// Builds one array in Fields order; character fields ('C') have trailing spaces trimmed,
        /// and other types are returned as read.
        /// </summary>
        public object[] Values
        {
            get
            {
                object[] record = new object[Fields.Count];
                for(int k = 0; k < Fields.Count; k++)
                {
                    if(Fields[k].InternalType == 'C')
                        record[k] = ((string)this[k]).TrimEnd();
                    else
                        record[k] = this[k];
                }
                return record;
            }
            set
            {
                // Writes by position, so a shorter array leaves the remaining fields unchanged.
                for (int k = 0; k < value.Length; k++)
                    this[k] = value[k];
            }
        }

        public object GetValue(int FieldIndex)
        {
            return this[FieldIndex];
        }

        public object GetValue(string FieldName)
        {
            return this[FieldName];
        }

        /// <summary>
        /// Formatting goes through DbfRecordset.ObjectToString with the field's metadata and the
        /// table's encoding.
        /// </summary>
        public string GetValueAsString(int FieldIndex)
        {
            return DbfRecordset.ObjectToString(Fields[FieldIndex], this[FieldIndex], Encoding);
        }
        public string GetValueAsString(string FieldName)
        {
            return DbfRecordset.ObjectToString(Fields[GetFieldIndex(FieldName)], this[FieldName], Encoding);
        }
        public void PutValue(int FieldIndex, object value)
        {
            this[FieldIndex] = value;
        }
        public void PutValue(string FieldName, object value)
        {
            this[FieldName] = value;
        }

        /// <summary>
        /// Upper-cases the argument and compares it exactly with the names in table.Fields, which
        /// can include hidden fields; for example "name" finds a field stored as "NAME". Returns -1
        /// when no field matches.
        /// </summary>
        public int GetFieldIndex(string FieldName)
        {
            string name = FieldName.ToUpper();


            for(int k = 0; k < (table.Fields.Count); k++)
            {
                if(name == table.Fields[k].Name)
                {
                    return k;
                }
            }
            return -1;
        }
        public int FieldCount
        {
            get { return Fields.Count; }
        }

        /// <summary>
        /// The table's unsigned count is cast to int.
        /// </summary>
        public int RecordCount
        {
            get
            {
                return (int)table.RecCount;
            }
        }


        public string FileName
        {
            get { return table.DataFileName; }
        }

        public string MemoFileName
        {
            get { return table.MemoFileName; }
        }

        public Encoding Encoding
        {
            get  { return table.Encoder; }
        }

        /// <summary>
        /// Always reports None; the text encoding actually used is given by Encoding.
        /// </summary>
        public DbfCodePage CodePage
        {
            get  {  return DbfCodePage.None; }
        }

        /// <summary>
        /// Hidden fields are left out; the list is built once and reused until Open resets it.
        /// </summary>
        public List<DbfFieldInfo> Fields
        {
            get
            {
                if(_Fields == null)
                {
                    _Fields = new List<DbfFieldInfo>();
                    foreach(DbfFieldInfo fi in table.Fields)
                    {
                        if(!fi.IsHidden) _Fields.Add(fi.Clone());
                    }
                }
                return _Fields;
            }
        }

        public bool Eof
        {
            get { 
                return table.Eof; 
            }
        }

        public bool Bof
        {
            get { return table.Bof; }
        }

        /// <summary>
        /// The table's RecNo value; ForEach saves it and returns to it with Move.
        /// </summary>
        public int AbsolutePosition
        {
            get
            {
                return (int)table.RecNo();
            }
        }

        public void MoveFirst()
        {
            table.GoTop();
        }

        public void MoveLast()
        {
            table.GoBottom();
        }

        public void MoveNext()
        {
            table.Skip(1);
        }


        /// <summary>
        /// A negative count moves backward, as MovePrevious does with -1.
        /// </summary>
        public void MoveNext(int nRecords)
        {
              table.Skip(nRecords);
        }


        public void MovePrevious()
        {
              table.Skip(-1);
        }

        /// <summary>
        /// Goes to a record number through GoTo, the counterpart of AbsolutePosition.
        /// </summary>
        public void Move(int NumberRecord)
        {
            table.GoTo((uint)NumberRecord);
        }

        public void AddNew()
        {
            table.Append(true);
        }

        /// <summary>
        /// Locks the current record, marks it deleted, then unlocks and flushes; when the lock
        /// fails it returns false and changes nothing.
        /// </summary>
        public bool Delete()
        {
            if(Edit())
            {
                bool isTrue = table.DeleteRec();
                Update();
                return isTrue;
            }
            return false;
        }

        /// <summary>
        /// Returns whether the record lock was obtained; changes made after it should be closed
        /// with Update.
        /// </summary>
        public bool Edit()
        {
              return table.LockRecord();
        }

        /// <summary>
        /// Releases the lock taken by Edit, then writes the buffered changes.
        /// </summary>
        public void Update()
        {
            table.UnLock();
            table.Flush();
        }

        /// <summary>
        /// Unlike Delete, a failed lock throws RecordNotLocked instead of returning false.
        /// </summary>
        public bool Recall()
        {
            if(Edit())
     {
                bool isTrue = table.Recall();
                Update();
                return isTrue;
            }
            throw new DbfException(DbfErrorMessage.RecordNotLocked, FileName);
        }

        public static NtxRecordset Create(string DbfFileName, List<DbfFieldInfo> pStruct)
        {
            return Create(DbfFileName, pStruct, false, false);
        }
        /// <summary>
        /// The file is created in the CliperCA version with no code page, closed again, and then
        /// reopened as a recordset with the requested Shared and Readonly flags.
        /// </summary>
        public static NtxRecordset Create(string DbfFileName, List<DbfFieldInfo> pStruct, bool Shared, bool Readonly)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);
            ArgumentIsNull("pStruct", pStruct);

            using(NtxDbfTable table = new NtxDbfTable())
            {
                table.Create(DbfFileName, pStruct, DbfCodePage.None,VersionDbfTable.CliperCA);
                table.Close();
            }
            return new NtxRecordset(DbfFileName, Shared, Readonly);
        }

        #region Index
        /// <summary>
        /// When no tags are loaded yet, OrderListAdd is called with an empty name before TagList is
        /// returned, so the first read can change the list.
        /// </summary>
        public List<TagInfo> Indexes
        {
            get
            {
                if(table.TagList.Count == 0)
                {
                    table.OrderListAdd("");
                }
                return table.TagList;
            }
        }
        /// <summary>
        /// The temporary index file is dropped first, then the whole order list is cleared.
        /// </summary>
        public void IndexesClear()
        {
            DeleteTmpIndexFile();
            table.OrderListClear();
        }
        public void CreateIndex(string IndexName, string Expression, string ForExpression)
        {
            ArgumentIsNull("Expression", Expression);

            DeleteTmpIndexFile();

            table.OrderCreate(IndexName, Expression, ForExpression);
        }
        public void CreateIndex(string IndexName, string Expression, string ForExpression, bool Ascend)
        {
            ArgumentIsNull("Expression", Expression);

            DeleteTmpIndexFile();

            table.OrderCreate(IndexName, Expression, ForExpression, Ascend);
        }

        public void CreateIndex(string IndexName, string Expression, string ForExpression, string IndexFile)
        {
            ArgumentIsNull("Expression", Expression);

            DeleteTmpIndexFile();

            table.OrderCreate(IndexName, Expression, ForExpression, IndexFile);
        }
        public void CreateIndex(string IndexName, string Expression, string ForExpression, string IndexFile, bool Ascend)
        {
            ArgumentIsNull("Expression", Expression);
            DeleteTmpIndexFile();

            table.OrderCreate(IndexName, Expression, ForExpression, IndexFile, Ascend);
        }
        /// <summary>
        /// KeyLen and KeyDec are written to the table's defaults and stay set for later index
        /// creations on this table.
        /// </summary>
        public void CreateIndex(string IndexName, string Expression, string ForExpression, int KeyLen, int KeyDec)
        {
            ArgumentIsNull("Expression", Expression);
            DeleteTmpIndexFile();

            table.DefaultKeyLen = KeyLen;
            table.DefaultKeyDec = KeyDec;
            table.OrderCreate(IndexName, Expression, ForExpression);
        }
        public void CreateIndex(string IndexName, string Expression, string ForExpression, int KeyLen, int KeyDec, bool Ascend)
        {
            ArgumentIsNull("Expression", Expression);
            DeleteTmpIndexFile();

            table.DefaultKeyLen = KeyLen;
            table.DefaultKeyDec = KeyDec;
            table.OrderCreate(IndexName, Expression, ForExpression, Ascend);
        }


        public void CreateAndUseTmpIndex(string IndexName, string Expression, string ForExpression)
        {
            CreateAndUseTmpIndex(IndexName, Expression, ForExpression, true);
        }
        /// <summary>
        /// Overloads without a name pass null, and those without Ascend create an ascending index.
        /// </summary>
        public void CreateAndUseTmpIndex(string Expression)
        {
            CreateAndUseTmpIndex(null, Expression, null, true);
        }
        public void CreateAndUseTmpIndex(string Expression, string ForExpression)
        {
            CreateAndUseTmpIndex(null, Expression, ForExpression, true);
        }
        /// <summary>
        /// Any earlier temporary index is deleted, a new one is created in a fresh temp .cdx file,
        /// and the order name that Index reports right after creation is saved for TmpIndexTag.
        /// </summary>
        public void CreateAndUseTmpIndex(string IndexName, string Expression, string ForExpression, bool Ascend)
        {
            DeleteTmpIndexFile();
           _TmpIndexFileName = DbfUtils.GetTempFileName("cdx");
            table.OrderCreate(IndexName, Expression, ForExpression, _TmpIndexFileName, Ascend, true);
            _TmpIndexTag = Index;
        }
        public void CreateAndUseTmpIndex(string Expression, bool Ascend)
        {
            CreateAndUseTmpIndex(null, Expression, null, Ascend);
        }
        public void CreateAndUseTmpIndex(string Expression, string ForExpression, bool Ascend)
        {
            CreateAndUseTmpIndex(null, Expression, ForExpression, Ascend);
        }
      string  _TmpIndexFileName = null;
        string _TmpIndexTag;
        /// <summary>
        /// Returns null once the temporary index file is gone, even if _TmpIndexTag still holds an
        /// old name.
        /// </summary>
        internal string TmpIndexTag
        {
            get { return _TmpIndexFileName == null ? null : _TmpIndexTag; }
        }
        public void DeleteIndex(string IndexName)
        {
            ArgumentIsNull("IndexName", IndexName);

            table.OrderDestroy(IndexName);
        }
        /// <summary>
        /// Does nothing when no temporary file exists; otherwise the order list is cleared before
        /// File.Delete and the name is reset so a second call is a no-op.
        /// </summary>
        void DeleteTmpIndexFile()
        {
            if(!string.IsNullOrEmpty(_TmpIndexFileName))
            {
                table.OrderListClear();
                System.IO.File.Delete(_TmpIndexFileName);
                _TmpIndexFileName = null;
            }
        }
        public string Index
        {
            get
            {
                DBORDERINFO di = new DBORDERINFO();
                // Order info query DBOI_NAME returns the active order name as a string.
                table.OrderInfo(DbfConst.DBOI_NAME, ref di);
                return di.itmResult as string;
            }
            // Both null and empty become "" before SetOrderTo is called.
            set
            {
                table.SetOrderTo(string.IsNullOrEmpty(value) ? "" : value);
            }
        }
        public void SetIndex(int IndexNumber)
        {
            table.SetOrderTo(IndexNumber);
        }
        public bool Seek(object eExpression)
        {
            return table.Seek(eExpression);
        }
        public void Reindex()
        {
            table.Reindex();
        }
        /// <summary>
        /// Reindexes through a second, exclusive table object; this one is closed and reopened.
        /// </summary>
        public void ReindexRediscoverExclusive()
        {
            // The current sharing and readonly flags are saved so the outer finally can reopen
            // exactly as before.
            bool Shared = table.fShared;
            bool Readonly = table.fReadonly;
            string file = FileName;
            table.Close();
            try
            {
                NtxDbfTable newTable = new NtxDbfTable();
                try
                {
                    // Shared false and Readonly false give the exclusive, writable open these
                    // operations use.
                    newTable.Open(file, false, false);
                    newTable.Reindex();
                }
                finally
                {
                    newTable.Close();
                }
            }
            finally
            {
                // The finally restores the table even if reindexing fails.
                table.Open(file, Shared, Readonly);
            }
        }
        public void AddIndexFile(string FileName)
        {
            ArgumentIsNull("IndexName", FileName);
            table.OrderListAdd(FileName);
        }
        public int OrdKeyNo
        {
            get { return table.OrdKeyNo(); }
        }
        public void OrdKeyGoto(int ulKeyNo)
        {
            table.OrdKeyGoto((uint)ulKeyNo);
        }
        public int OrdKeyCount
        {
            get { return table.OrdKeyCount(); }
        }
        #endregion

        public bool Locate(string ForCondition)
        {
            ArgumentIsNull("ForCondition", ForCondition);
            return table.Locate(ForCondition);
        }
        public bool Continue()
        {
            return table.Continue();
        }
        public bool Found
        {
            get { return table.Found; }
        }
        public string Filter
        {
            get { return table.FilterText(); }
            set { table.SetFilter(value); }
        }
        public object Eval(string expression)
        {
            ArgumentIsNull("expression", expression);
            return table.Eval(expression);
        }
        public bool Deleted
        {
            get { return table.Deleted(); }
        }

        #region Import
        /// <summary>
        /// Create DataTable from .dbf file. 
        /// </summary>
        /// <param name="dbfTable">This variable is the path for the .dbf file containing the data to export.</param>
        /// <param name="forExpression">The expression will be the criteria with which we accept the data.</param>
        /// <param name="indexName">This is the index used when reading the data.</param>
        /// <returns>Returns a DataTable with .dbf file data.</returns>
        public static DataTable GetDataTable(string dbfTable, string forExpression, string indexName)
        {
            // The file is opened shared and readonly, since rows are only read here; deleted
            // records are hidden just after opening.
            DataTable dt = null;
            using(NtxRecordset recordset = new NtxRecordset(dbfTable, true, true))
            {
                dt = CreateDataTable(recordset);
                recordset.ShowDeletedRecord = false;
                if(!string.IsNullOrEmpty(indexName))
                    recordset.Index = indexName;

                recordset.MoveFirst();
                bool rowAccepted;
                bool noExpr = string.IsNullOrEmpty(forExpression);
                while(!recordset.Eof)
                {
                    // With no for expression every visible record is taken; otherwise Eval must
                    // return a boolean, or the cast throws.
                    rowAccepted = noExpr || (bool)recordset.Eval(forExpression);
                    if(rowAccepted)
                    {
                        // A memo comes as bytes; its column holds the text.
                        object[] values = recordset.Values;
                        for(int k = 0; k < values.Length; k++)
                            if(values[k] is byte[]) values[k] = recordset.Encoding.GetString((byte[])values[k]);
                        dt.Rows.Add(values);
                    }
                    recordset.MoveNext();
                }
                recordset.Close();
            }
            return dt;
        }

        private static DataTable CreateDataTable(NtxRecordset dbf)
        {
            DataTable dataTable = new DataTable(System.IO.Path.GetFileNameWithoutExtension(dbf.FileName));
            for (int i = 0; i < dbf.Fields.Count; i++)
            {
                DbfFieldInfo dbfCol = dbf.Fields[i];
                // Keeps the first character and lower-cases the rest, e.g. CUSTNAME becomes
                // Custname; the column type comes from GetSharpType.
                string colName = dbfCol.Name.Substring(0, 1) + dbfCol.Name.Substring(1).ToLower();
                DataColumn dataCol = new DataColumn(colName);
                dataCol.Caption = colName;
                dataCol.DataType = dbfCol.GetSharpType;
                dataTable.Columns.Add(dataCol);
            }
            return dataTable;
        }
        #endregion

        public void Pack()
        {
            table.Pack();
        }

        /// <summary>
        /// Delete from DBF records marked for deletion by reopening the file exclusively and performing PACK.
        /// For Exclusive usage only.
        /// </summary>
        public void PackRediscoverExclusive()
        {
            // Same close, exclusive operation and reopen pattern as ReindexRediscoverExclusive;
            // the reopen runs even when Pack throws.
            bool Shared = table.fShared;
            bool Readonly = table.fReadonly;
            string file = FileName;
            table.Close();
            try
            {
                NtxDbfTable newTable = new NtxDbfTable();
                try
                {
                    newTable.Open(file, false, false);
                    newTable.Pack();
                }
                finally
                {
                    newTable.Close();
                }
            }
            finally
            {
                table.Open(file, Shared, Readonly);
            }
        }

        public void Zap()
        {
            table.Zap();
        }

        /// <summary>
        /// Clear DBF by reopening the file exclusively and performing ZAP.
        /// For Exclusive usage only.
        /// </summary>
        public void ZapRediscoverExclusive()
        {
            // Same pattern again for Zap, with the original flags restored in the outer finally.
            bool Shared = table.fShared;
            bool Readonly = table.fReadonly;
            string file = FileName;
            table.Close();
            try
            {
                NtxDbfTable newTable = new NtxDbfTable();
                try
                {
                    newTable.Open(file, false, false);
                    newTable.Zap();
                }
                finally
                {
                    newTable.Close();
                }
            }
            finally
            {
                table.Open(file, Shared, Readonly);
            }
        }

        /// <summary>
        /// The handler returns false to stop the loop early.
        /// </summary>
        public delegate bool NtxEvalEventHandler(NtxRecordset recordset);

        public void ForEach(NtxEvalEventHandler dbEvalEvent)
        {
            ForEach(dbEvalEvent, null);            
        }
        public void ForEach(NtxEvalEventHandler dbEvalEvent, string filter)
        {
            bool hasFilter = !string.IsNullOrEmpty(filter);

            // The record number is saved so the loop can end on the record that was current before
            // the call.
            int pos = AbsolutePosition;

            // The old filter is read only when a new one is applied, and it is set back after the
            // loop.
            string oldFilter = hasFilter ? Filter : null;
            if (hasFilter) Filter = filter;

            MoveFirst();
            while (!Eof)
            {
                if (!dbEvalEvent(this))
                    break;
                MoveNext();
            }
            if (hasFilter) Filter = oldFilter;
            Move(pos); 
        }
#region Relation

        public void ClearRelation()
        {
            table.ClearRel();
        }
        
        /// <summary>
        /// ChildRecordset must be an NtxRecordset; any other IDbfRecordset implementation makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public void SetRelation(IDbfRecordset ChildRecordset, string Expresion)
        {
            ArgumentIsNull("ChildRecordset", ChildRecordset);
            ArgumentIsNull("Expresion", Expresion);


            NtxRecordset childRecordset = (NtxRecordset)ChildRecordset;


            table.SetRelation(childRecordset.table, Expresion, null, null, false);
        }
        
        /// <summary>
        /// Same as the overload above, but Scoped is passed through to the table instead of false.
        /// </summary>
        public void SetRelation(IDbfRecordset ChildRecordset, string Expresion, bool Scoped)
        {
            ArgumentIsNull("ChildRecordset", ChildRecordset);
            ArgumentIsNull("Expresion", Expresion);


            NtxRecordset childRecordset = (NtxRecordset)ChildRecordset;


            table.SetRelation(childRecordset.table, Expresion, null, null, Scoped);
        }

#endregion

        /// <summary>
        /// Only the first call closes the table.
        /// </summary>
        public void Dispose()
        {
            if ( !_Disposed )
            {
                _Disposed = true;
                Close();
            }
        }
        bool _Disposed;

        /// <summary>
        /// Case-sensitive comparison with tag names read through Indexes, which can load tags on
        /// first use; returns -1 when no tag matches.
        /// </summary>
        public int GetIndexByName(string IndexName)
        {
            int index = -1;
            for (int i = 0; i < Indexes.Count; i++)
            {
                if (Indexes[i].Name.Equals(IndexName))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        public bool Shared
        {
            get { return table.fShared; }
        }

        public bool Readonly
        {
            get { return table.fReadonly; }
        }
    }
}
