/*
 * Edits a DBF table's field and index definitions in memory, then builds them into a new table or
 * into a rebuilt copy of an open one. Each field and tag sits in an InfoField or InfoTag that
 * pairs its old definition with the new one. The public Fields and Indexes lists hold the same new
 * objects in the same order, and the editing methods keep both sides in step and renumber
 * positions after each change. CheckStructure compares the old and new definitions and test-builds
 * the indexes on an empty temp table. ApplyChanged either creates the table from scratch or copies
 * the records into a temp table of the new shape, swaps the files in, reopens the table and
 * reloads the lists from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SylaTra.DbfData
{
    /// <summary>
    /// Determines what will be the result of checking  the DBF-structure 
    /// </summary>
    public enum CheckInfoType
    {
        /// <summary>
        /// No errors oe warnings
        /// </summary>
        None = 0,
        /// <summary>
        /// Only warnings - the structure may be changed
        /// </summary>
        Worning = 1,
        /// <summary>
        /// Errors of structure - structure can't be changed
        /// </summary>
        Error = 2,
        /// <summary>
        /// Possbly two eror & worning
        /// </summary>
        ErrorAndWorning = 3
    };
    /// <summary>
    /// Possible types of check results
    /// </summary>
    public enum CheckInfo
    {
        /// <summary>
        /// The definition of the index has a syntax error
        /// </summary>
        IndexKeyExpressionSyntaxError,
        /// <summary>
        /// The key expression is empty
        /// </summary>
        IndexKeyExpressionEmpty,
        /// <summary>
        /// The index filter expression has a syntax error
        /// </summary>
        IndexForExpressionSyntaxError,
        /// <summary>
        /// The type of the index filter expression is incorrect. It can only be Logical!
        /// </summary>
        IndexForExpressionTypeError,         
        /// <summary>
        /// The field is too long
        /// </summary>
        FieldLenTooLong,
        /// <summary>
        /// A float field is too long (over 19)
        /// </summary>
        FieldLenFloatErr,
        /// <summary>
        /// Field length is 0 or undefined
        /// </summary>
        FieldLenCounterZero,
        /// <summary>
        /// Check warning - data can be converted
        /// </summary>
        FieldDataConvert,
        /// <summary>
        /// The data will be trimmed upon conversion
        /// </summary>
        FieldDataTrancate,
        /// <summary>
        /// The field name cannot be empty
        /// </summary>
        FieldNameEmpty,
        /// <summary>
        /// The field name cannot exceed 10 character
        /// </summary>
        FieldNameToLong,
        /// <summary>
        /// Two fields have the same name
        /// </summary>
        FieldNameDuplicate,
        /// <summary>
        /// The name contains reserved keywords
        /// </summary>
        FieldNameReserved,
        /// <summary>
        /// The name attribute is unknown
        /// </summary>
        FieldNameAttribUnknow,
        /// <summary>
        /// The unknown system exception (look closely at the defination (Exception))
        /// </summary>
        Exception
    }
    /// <summary>
    /// Holds no file of its own: it works through _Recordset, which stays null until ApplyChanged
    /// creates a table for a builder made from a file name.
    /// </summary>
    public class DbfBuilder
    {
        /// <summary>
        /// With only a file name the builder plans a new DbfFptCdx table in windows_1251; nothing
        /// is written until ApplyChanged.
        /// </summary>
        public DbfBuilder(string dbfFileName)
	    {
            _Recordset = null;
            _DbfType = DbfRecordsetType.DbfFptCdx;
            _CodePage = DbfCodePage.windows_1251;
            _DbfFileName = dbfFileName;
            InitLists();
	    }

        public DbfBuilder(string dbfFileName, DbfRecordsetType recordsetType)
        {
            _Recordset = null;
            _DbfType = recordsetType;
            _DbfFileName = dbfFileName;
            // Only the DbfFptCdx type gets windows_1251; every other type falls back to
            // windows_1252.
            _CodePage = ((recordsetType == DbfRecordsetType.DbfFptCdx) ? DbfCodePage.windows_1251 : DbfCodePage.windows_1252);
            InitLists();
        }
        public DbfBuilder(string dbfFileName, DbfRecordsetType recordsetType, DbfCodePage codePage)
        {
            _Recordset = null;
            _DbfType = recordsetType;
            _DbfFileName = dbfFileName;
            _CodePage = codePage;
            InitLists();
        }

        /// <summary>
        /// Takes the type, file name and code page from the open recordset and loads its current
        /// fields and tags, so later edits are measured against them.
        /// </summary>
        public DbfBuilder(IDbfRecordset recordset)
        {
            _Recordset = recordset;
            _DbfType = recordset.RecordsetType;
            _DbfFileName = recordset.FileName;
            _CodePage = recordset.CodePage;
            InitLists();
            FillLists();
        }

        /// <summary>
        /// Wraps each existing field and tag in an InfoField or InfoTag whose old and new halves
        /// start equal, so Changed reports None until the caller edits the object in Fields or
        /// Indexes.
        /// </summary>
        private void FillLists()
        {
            for (int i = 0; i < _Recordset.Fields.Count; i++)
            {
                // i is the field's position in the table, kept as both its old and its new index.
                InfoField ii = new InfoField(_Recordset.Fields[i].Clone(), i);
                _FieldsInfo.Add(ii);
                Fields.Add(ii.NewField);
            }
            // A recordset that is not a DbfRecordset is cast to NtxRecordset, so any other
            // IDbfRecordset type throws InvalidCastException here.
            string tmpTag = _Recordset is DbfRecordset ? ((DbfRecordset)_Recordset).TmpIndexTag : ((NtxRecordset)_Recordset).TmpIndexTag;
            for (int i = 0; i < _Recordset.Indexes.Count; i++)
            {
                // The temporary index in use is not one of the table's own.
                if (string.Equals(_Recordset.Indexes[i].Name, tmpTag, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // i still counts the skipped temporary tag. With tags A, tmp and B, tag B gets
                // index 2 although it is second in Indexes, and the next renumbering sets its new
                // index to 1.
                InfoTag ii = new InfoTag(_Recordset.Indexes[i].Clone(), i);
                _TagsInfo.Add(ii);
                Indexes.Add(ii.NewTag);
            }
        }

        /// <summary>
        /// Fields must stay in the same order as _FieldsInfo, and Indexes as _TagsInfo, holding the
        /// very NewField and NewTag objects. The editing methods change both lists together, and
        /// applying works from the Info lists.
        /// </summary>
        private void InitLists()
        {
            _FieldsInfo = new List<InfoField>();
            _FieldsDeleted = new List<InfoField>();
            Fields = new List<DbfFieldInfo>();
            _TagsInfo = new List<InfoTag>();
            _TagsDeleted = new List<InfoTag>();
            Indexes = new List<TagInfo>();
        }

        #region Internal lists
        /// <summary>
        /// Dbf file name
        /// </summary>
        private string _DbfFileName { get; set; }

        /// <summary>
        /// dBase, FoxPro or Clipper
        /// </summary>
        private DbfRecordsetType _DbfType { get; set; }

        /// <summary>
        /// The characte rencode
        /// </summary>
        private DbfCodePage _CodePage { get; set; }

        /// <summary>
        /// teh origina recordset 
        /// </summary>
        private IDbfRecordset _Recordset { get; set; }

        /// <summary>
        /// List of structural changes to all fields
        /// </summary>
        private List<InfoField> _FieldsInfo { get; set; }
        /// <summary>
        /// List of structural changes to deleted fields
        /// </summary>
        private List<InfoField> _FieldsDeleted { get; set; }
        /// <summary>
        /// New structure definition
        /// </summary>
        public List<DbfFieldInfo> Fields { get; set; }

        /// <summary>
        /// List of structural changes to all indexes
        /// </summary>
        private List<InfoTag> _TagsInfo { get; set; }
        /// <summary>
        /// List of structural changes to deleted index
        /// </summary>
        private List<InfoTag> _TagsDeleted { get; set; }
        /// <summary>
        /// New indexes definition
        /// </summary>
        public List<TagInfo> Indexes { get; set; }
        #endregion

        #region Field functions
        /// <summary>
        /// Append new field to list
        /// </summary>
        /// <param name="fieldName">Field Name</param>
        /// <param name="dbfType">Field Type</param>
        /// <param name="len">Length</param>
        /// <param name="dec">Decimals</param>
        /// <returns>The new field</returns>
        public DbfFieldInfo AppendField(string fieldName, DbfFieldType dbfType, int len, int dec)
        {
            // An InfoField with no OldField counts as Append, so CheckFields gives no warning for
            // it and CopyDbfToDbf leaves it at the value AddNew gives.
            InfoField NI = new InfoField();
            NI.NewField = new DbfFieldInfo(fieldName, dbfType, len, dec);
            // The count before Add is the new position: with three fields the new one gets 3.
            NI.NewIndexField = _FieldsInfo.Count;
            _FieldsInfo.Add(NI);
            Fields.Add(NI.NewField);
            return NI.NewField;
        }

        public DbfFieldInfo AppendField(string fieldName, DbfFieldType dbfType, int len)
        {
            return AppendField(fieldName, dbfType, len, DbfUtils.GetFieldDefaultDec(dbfType));
        }

        public DbfFieldInfo AppendField(string fieldName, DbfFieldType dbfType)
        {
            return AppendField(fieldName, dbfType, DbfUtils.GetFieldDefaultLen(dbfType), DbfUtils.GetFieldDefaultDec(dbfType));
        }

        /// <summary>
        /// A name alone gives a Character field of the default Character length.
        /// </summary>
        public DbfFieldInfo AppendField(string fieldName)
        {
            return AppendField(fieldName, DbfFieldType.Character);
        }

        /// <summary>
        /// Only the name, type, length and decimals are read, so the stored field is a new object,
        /// not the one passed in.
        /// </summary>
        public DbfFieldInfo AppendField(DbfFieldInfo field)
        {
            return AppendField(field.Name, field.Type, (int) field.Len, (int) field.Dec);
        }

        /// <summary>
        /// Insert new field to list
        /// </summary>
        /// <param name="index">Position in list for new field</param>
        /// <param name="fieldName">Field Name</param>
        /// <param name="dbfType">Field Type</param>
        /// <param name="len">Length</param>
        /// <param name="dec">Decimals</param>
        /// <returns>The new field</returns>
        public DbfFieldInfo InsertField(int index, string fieldName, DbfFieldType dbfType, int len, int dec)
        {
            InfoField NI = new InfoField();
            NI.NewField = new DbfFieldInfo(fieldName, dbfType, len, dec);
            // index may run from 0 to Count. Outside that range the first Insert throws
            // ArgumentOutOfRangeException before either list has changed.
            NI.NewIndexField = index;
            _FieldsInfo.Insert(index, NI);
            Fields.Insert(index, NI.NewField);
            // Every later entry moves down one: inserting at 1 into a, b, c gives the new field 1,
            // moves b from 1 to 2 and moves c from 2 to 3.
            for (int i = index + 1; i < _FieldsInfo.Count; i++)
            {
                _FieldsInfo[i].NewIndexField = _FieldsInfo[i].NewIndexField + 1;
            }
            return NI.NewField;
        }

        public DbfFieldInfo InsertField(int index, string fieldName, DbfFieldType dbfType, int len)
        {
            return InsertField(index, fieldName, dbfType, len, DbfUtils.GetFieldDefaultDec(dbfType));
        }

        public DbfFieldInfo InsertField(int index, string fieldName, DbfFieldType dbfType)
        {
            return InsertField(index, fieldName, dbfType, DbfUtils.GetFieldDefaultLen(dbfType));
        }

        /// <summary>
        /// Remove field from list
        /// </summary>
        /// <param name="field">Field info</param>
        public void DeleteField(DbfFieldInfo field)
        {
            // Entries are matched with Compare rather than by reference, so the first field equal
            // to the given one is removed.
            foreach (InfoField f in _FieldsInfo)
            {
                if (f.NewField.Compare(field))
                {
                    Fields.Remove(f.NewField);
                    // The list is changed inside foreach, which is why every match must break at
                    // once; going on would make the enumerator throw.
                    _FieldsInfo.Remove(f);
                    // A null NewField makes Changed report Deleted.
                    f.NewField = null;
                    // A field added in this session has no old data and simply disappears. An
                    // existing field goes to _FieldsDeleted, which CheckFields counts as a
                    // structure change.
                    if (f.OldField == null)
                    {
                        break; // remove new field
                    }
                    _FieldsDeleted.Add(f);
                    break;
                }
            }
            // Closes the gap: with a, b, c and b deleted, c moves from index 2 to 1.
            RecalcNewIndexFields();
        }

        public void DeleteField(string fieldName)
        {
            // The name match ignores case and takes the first hit; an unknown name changes
            // nothing.
            foreach (DbfFieldInfo f in Fields)
            {
                if (String.Compare(f.Name, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    DeleteField(f);
                    break;
                }
            }
        }

        /// <summary>
        /// An index outside Fields throws ArgumentOutOfRangeException.
        /// </summary>
        public void DeleteField(int fieldIndex)
        {
            DeleteField(Fields[fieldIndex]);
        }

        /// <summary>
        /// Moves a field in the list
        /// </summary>
        /// <param name="field">Field info</param>
        /// <param name="newIndex">Index of new position</param>
        public void MoveField(DbfFieldInfo field, int newIndex)
        {
            // newIndex is a position in the list after the field is taken out, so moving a to 2 in
            // a, b, c gives b, c, a. A field that matches nothing leaves the order as it was.
            foreach (InfoField f in _FieldsInfo)
            {
                if (f.NewField.Compare(field))
                {
                    Fields.Remove(f.NewField);
                    Fields.Insert(newIndex, f.NewField);
                    _FieldsInfo.Remove(f);
                    _FieldsInfo.Insert(newIndex, f);
                    RecalcNewIndexFields();
                    break;
                }
            }
            RecalcNewIndexFields();
        }

        public void MoveField(string fieldName, int newIndex)
        {
            foreach (DbfFieldInfo f in Fields)
            {
                if (String.Compare(f.Name, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    MoveField(f, newIndex);
                    break;
                }
            }
        }

        public void MoveField(int fieldIndex, int newIndex)
        {
            MoveField(Fields[fieldIndex], newIndex);
        }

        /// <summary>
        /// Recalc the problem created by changing the sequence of fields
        /// </summary>
        private void RecalcNewIndexFields()
        {
            // After any reordering, each NewIndexField is simply the entry's position in
            // _FieldsInfo.
            for (int i = 0; i < _FieldsInfo.Count; i++)
            {
                _FieldsInfo[i].NewIndexField = i;
            }
        }
        #endregion

        #region Index function
        /// <summary>
        /// Append new indexto list
        /// </summary>
        /// <param name="IndexName">Index Name</param>
        /// <param name="Expression">Index expression</param>
        /// <param name="ForExpression">For expression</param>
        /// <param name="Ascend">Order flag: true sorts ascending, as TagInfo.Ascend</param>
        /// <returns>The new index</returns>
        public TagInfo AppendIndex(string IndexName, string Expression, string ForExpression, bool Ascend)
        {
            // Tags follow the same scheme as fields: no OldTag means Append, and the tag is
            // written only when ApplyChanged runs.
            InfoTag NI = new InfoTag();
            NI.NewTag = new TagInfo(IndexName, Expression, ForExpression, Ascend);
            NI.NewIndexTag = _TagsInfo.Count;
            _TagsInfo.Add(NI);
            Indexes.Add(NI.NewTag);
            return NI.NewTag;
        }

        public TagInfo AppendIndex(string IndexName, string Expression, string ForExpression)
        {
            return AppendIndex(IndexName, Expression, ForExpression, true);
        }

        public TagInfo AppendIndex(string IndexName, string Expression)
        {
            return AppendIndex(IndexName, Expression, "", true);
        }

        public TagInfo AppendIndex(string IndexName)
        {
            // A tag with no expression is accepted here, but CheckStructure reports it as
            // IndexKeyExpressionEmpty, which stops ApplyChanged from rebuilding an existing table.
            return AppendIndex(IndexName, "", "", true);
        }

        public TagInfo AppendIndex(TagInfo tag)
        {
            // The tag's Ascend is passed on as it stands.
            return AppendIndex(tag.Name, tag.Expression, tag.ForExpression, tag.Ascend);
        }
        /// <summary>
        /// Insert new Index to list
        /// </summary>
        /// <param name="index">Position in list for new Index</param>
        /// <param name="IndexName">Index Name</param>
        /// <param name="Expression">Index expression</param>
        /// <param name="ForExpression">For  expression</param>
        /// <param name="Ascend">Order flag: true sorts ascending, as TagInfo.Ascend</param>
        /// <returns>The new index</returns>
        public TagInfo InsertIndex(int index, string IndexName, string Expression, string ForExpression, bool Ascend)
        {
            InfoTag NI = new InfoTag();
            NI.NewTag = new TagInfo(IndexName, Expression, ForExpression, Ascend);
            NI.NewIndexTag = index;
            _TagsInfo.Insert(index, NI);
            Indexes.Insert(index, NI.NewTag);
            // Later tags shift down one, as in InsertField.
            for (int i = index + 1; i < _TagsInfo.Count; i++)
            {
                _TagsInfo[i].NewIndexTag = _TagsInfo[i].NewIndexTag + 1;
            }
            return NI.NewTag;
        }

        public TagInfo InsertIndex(int index, string IndexName, string Expression, string ForExpression)
        {
            return InsertIndex(index, IndexName, Expression, ForExpression, true);
        }

        public TagInfo InsertIndex(int index, string IndexName, string Expression)
        {
            return InsertIndex(index, IndexName, Expression, "", true);
        }

        public TagInfo InsertIndex(int index, string IndexName)
        {
            return InsertIndex(index, IndexName, "", "", true);
        }

        /// <summary>
        /// Remove Index from list
        /// </summary>
        /// <param name="tag">Index info</param>
        public void DeleteIndex(TagInfo tag)
        {
            // Works as DeleteField does: it matches by Compare and breaks right after changing the
            // list. A tag added in this session is dropped, and an existing one is remembered in
            // _TagsDeleted.
            foreach (InfoTag f in _TagsInfo)
            {
                if (f.NewTag.Compare(tag))
                {
                    Indexes.Remove(f.NewTag);
                    _TagsInfo.Remove(f);
                    f.NewTag = null;
                    if (f.OldTag == null)
                    {
                        break; // remove new Index - don't add
                    }
                    _TagsDeleted.Add(f);
                    break;
                }
            }
            RecalcNewIndexTags();
        }

        public void DeleteIndex(string tagName)
        {
            foreach (TagInfo f in Indexes)
            {
                if (String.Compare(f.Name, tagName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    DeleteIndex(f);
                    break;
                }
            }
        }

        public void DeleteIndex(int tagIndex)
        {
            DeleteIndex(Indexes[tagIndex]);
        }
        /// <summary>
        /// Moves a tag in the list
        /// </summary>
        /// <param name="tag">Index info</param>
        /// <param name="newIndex">Index of new position</param>
        public void MoveIndex(TagInfo tag, int newIndex)
        {
            // newIndex counts positions after the tag is taken out, as in MoveField.
            foreach (InfoTag f in _TagsInfo)
            {
                if (f.NewTag.Compare(tag))
                {
                    Indexes.Remove(f.NewTag);
                    Indexes.Insert(newIndex, f.NewTag);
                    _TagsInfo.Remove(f);
                    _TagsInfo.Insert(newIndex, f);
                    RecalcNewIndexTags();
                    break;
                }
            }
            RecalcNewIndexTags();
        }

        public void MoveIndex(string tagName, int newIndex)
        {
            foreach (TagInfo f in Indexes)
            {
                if (String.Compare(f.Name, tagName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    MoveIndex(f, newIndex);
                    break;
                }
            }
        }

        public void MoveIndex(int tagIndex, int newIndex)
        {
            MoveIndex(Indexes[tagIndex], newIndex);
        }

        /// <summary>
        /// Recalc the problem created by changing the sequence of indexes
        /// </summary>
        private void RecalcNewIndexTags()
        {
            for (int i = 0; i < _TagsInfo.Count; i++)
            {
                _TagsInfo[i].NewIndexTag = i;
            }
        }
        #endregion

        /// <summary>
        /// Applies the changes that were made in the structure lists
        /// </summary>
        public IDbfRecordset ApplyChanged()
        {
            // A null _Recordset means the builder was made from a file name and no table exists
            // yet.
            if (_Recordset == null)
            {
                CreateNewRecordset();
            }
            else
            {
                RecreateRecordser();
            }
            // The lists start again from the table as it now is, so a later apply compares with it.
            InitLists();
            FillLists();
            return _Recordset;
        }

        private void CreateNewRecordset()
        {
            IDbfRecordset recordset = null;
            try
            {
                recordset = CreateRecordset(_DbfFileName);
                CreateAllIndexes(recordset);
                _Recordset = recordset;
            }
            catch (Exception er)
            {
                // On any failure the half-built table is closed and the files sharing its base
                // name are deleted where possible before the exception goes on.
                if (recordset != null)
                {
                    recordset.Close();
                    recordset.Dispose();
                    recordset = null;
                }
                DeleteTempFilesAllExtension(_DbfFileName);
                throw er;
            }
        }

        private IDbfRecordset CreateRecordset(string dbfFileName)
        {
            IDbfRecordset recordset = null;
            // Only DbfFptCdx builds a DbfRecordset with the chosen code page. Every other type
            // becomes an NtxRecordset, created without a code page argument.
            if (_DbfType == DbfRecordsetType.DbfFptCdx)
            {
               recordset = DbfRecordset.Create(dbfFileName, Fields, _CodePage, false, false);
            }
            else
            {
               recordset = NtxRecordset.Create(dbfFileName, Fields, false, false);
            }
            return recordset;
        }

        private void CreateAllIndexes(IDbfRecordset tb)
        {
            TagInfo ti;
            // Tags are built in their list order.
            foreach (InfoTag f in _TagsInfo)
            {
                ti = f.NewTag;
                tb.CreateIndex(ti.Name, ti.Expression, ti.ForExpression, ti.Ascend);
            }
        }

        private void DeleteTempFilesAllExtension(string fullPath)
        {
            // The folder comes from the full path, so a bare name resolves against the current
            // directory.
            string path = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fullPath));
            string nameTmp = System.IO.Path.GetFileNameWithoutExtension(fullPath);

            // Matches every extension of the base name, for example tmp1.dbf, tmp1.fpt and
            // tmp1.cdx. With the table's own name it also takes any other file of that base name
            // in the folder.
            string[] info = System.IO.Directory.GetFiles(path, nameTmp + ".*", SearchOption.TopDirectoryOnly);

            foreach (string i in info)
            {
                try
                {
                    // A file that cannot be deleted is skipped, so the rest are still tried.
                    System.IO.File.Delete(i);
                }
                catch (Exception)
                {
                }
            }
        }

        private void RecreateRecordser()
        {
            // The open mode is saved before closing, so the table can be reopened as the caller
            // had it whether the rebuild works or fails.
            bool shared = _Recordset.Shared;
            bool readOnly = _Recordset.Readonly;
            bool showDeleted = _Recordset.ShowDeletedRecord;
            string fileName = _Recordset.FileName;
            // An NTX order is a file of its own: the file of each open one, by tag name.
            Dictionary<string, string> bags = _DbfType == DbfRecordsetType.DbfFptCdx ? null : ((NtxRecordset)_Recordset).table.BagNames();
            List<string> ntxNames = new List<string>();
            List<string> ntxNamesTmp = new List<string>();
            IDbfRecordset tmpRecordset = null;
            string newFileName = null;
            _Recordset.Close();
            try
            {
                // Going by the argument order used when reopening below, this opens the table not
                // shared, read-only and with deleted records shown, so the copy reads every
                // record, deleted ones included.
                if (_DbfType == DbfRecordsetType.DbfFptCdx)
                {
                    (_Recordset as DbfRecordset).Open(fileName, false, true, true);
                }
                else
                {
                    (_Recordset as NtxRecordset).Open(fileName, false, true, true);
                }
                // The temp table is built under this name and moved into place only at the end.
                newFileName = DbfUtils.GetTempFileName("dbf");

                // Chaeke structue for correct
                List<DbfCheckInfo> message;
                CheckInfoType err = CheckStructure(out message);
                // The check types are bit flags. Error is 2 and ErrorAndWorning is 3, so both stop
                // the rebuild, while warnings alone (1) let it go on.
                if ((err & CheckInfoType.Error) != 0)
                {
                    throw new DbfException(DbfErrorMessage.BadStructOrIndexes);
                }

                // The temp table is made with the new Fields and then filled from the old table.
                tmpRecordset = CreateRecordset(newFileName);
                CopyDbfToDbf(tmpRecordset, _Recordset);
                // A CDX table keeps all its tags in one index file, so they are built on the temp
                // table directly; NTX tags are handled below.
                if (bags == null)
                {
                    CreateAllIndexes(tmpRecordset);
                }
      
                // Lists the old table's own files with the table file first, which
                // RenameAndReplaceFiles needs in order to find the target name.
                List<string> allNames = GetAllFilesName(_Recordset);
                if (bags != null)
                {
                    // Each NTX order is built in a temp file that takes the name of the tag's old
                    // file, or the tag's name, in the table's folder; every old file is put aside.
                    foreach (InfoTag f in _TagsInfo)
                    {
                        string tmpName = DbfUtils.GetTempFileName("ntx");
                        // The temp order file and its final name are stored at the same position
                        // in the two lists, so they can be paired when moved.
                        tmpRecordset.CreateIndex(f.NewTag.Name, f.NewTag.Expression, f.NewTag.ForExpression, tmpName, f.NewTag.Ascend);
                        ntxNamesTmp.Add(tmpName);
                        ntxNames.Add(f.OldTag != null && bags.ContainsKey(f.OldTag.Name) ? bags[f.OldTag.Name] : Path.Combine(Path.GetDirectoryName(fileName), f.NewTag.Name + ".ntx"));
                    }
                    // The old order files join the backup list, so they are moved to .bak and
                    // their names are free for the new files.
                    allNames.AddRange(bags.Values);
                }

                List<string> allNamesTmp = GetAllFilesName(tmpRecordset);

                // Both tables must be closed before their files can be renamed.
                tmpRecordset.Close();
                tmpRecordset = null;
                _Recordset.Close();

                // Renamed current file - store saveing first
                RenameAndReplaceFiles(allNames, allNamesTmp);
                for (int i = 0; i < ntxNames.Count; i++)
                {
                    // Each temp order file takes the name chosen for its tag.
                    File.Move(ntxNamesTmp[i], ntxNames[i]);
                }

                // Reopen current database
                if (_DbfType == DbfRecordsetType.DbfFptCdx)
                {
                    (_Recordset as DbfRecordset).Open(fileName, shared, readOnly, showDeleted);
                }
                else
                {
                    (_Recordset as NtxRecordset).Open(fileName, shared, readOnly, showDeleted);
                    // The new order files are attached to the reopened table one by one, in tag
                    // order.
                    ntxNames.ForEach(_Recordset.AddIndexFile);
                }
            }
            catch (Exception err)
            {
                // On failure the source is reopened with its original settings, so the caller
                // keeps a usable recordset, and the exception is rethrown. A temp table still open
                // is closed and its files deleted.
                if (tmpRecordset != null)
                {
                    tmpRecordset.Close();
                    DeleteTempFilesAllExtension(newFileName);
                    ntxNamesTmp.ForEach(File.Delete);
                }
                // The table may still be open read-only from the start of the rebuild, so it is
                // closed before being reopened with the saved settings.
                _Recordset.Close();
                if (_DbfType == DbfRecordsetType.DbfFptCdx)
                {
                    (_Recordset as DbfRecordset).Open(fileName, shared, readOnly, showDeleted);
                }
                else
                {
                    (_Recordset as NtxRecordset).Open(fileName, shared, readOnly, showDeleted);
                }
                throw err;
            }
        }

        private List<string> GetAllFilesName(IDbfRecordset tb)
        {
            // The table file always comes first. The memo file follows if the table has one, then
            // the index file of the same base name if it exists: .cdx for DbfFptCdx, .ntx
            // otherwise.
            List<string> allNames = new List<string>();
            allNames.Add(tb.FileName);
            if (!string.IsNullOrEmpty(tb.MemoFileName))
            {
                allNames.Add(tb.MemoFileName);
            }
            string _currentPath = Path.GetDirectoryName(tb.FileName);
            string _justName = Path.GetFileNameWithoutExtension(tb.FileName);

            string indexName = Path.Combine(_currentPath, _justName + (tb.RecordsetType == DbfRecordsetType.DbfFptCdx ? ".cdx" : ".ntx"));
            if (File.Exists(indexName))
            {
                allNames.Add(indexName);
            }
            return allNames;

        }

        private void RenameAndReplaceFiles(List<string> dbfNames, List<string> tmpNames)
        {
            try
            {
                List<string> deleteAfter = new List<string>();
                List<string> deleteTmp = new List<string>();

                // Target names come from the first entry, the old table file, so a temp file X.fpt
                // becomes sales.fpt next to sales.dbf.
                string _currentPath = Path.GetDirectoryName(dbfNames[0]);
                string _justName = Path.GetFileNameWithoutExtension(dbfNames[0]);

                foreach (string s in dbfNames)
                {
                    if (File.Exists(s))
                    {
                        // Each existing old file is kept as its name plus .bak, as in
                        // sales.dbf.bak. An older backup of that name is deleted first because
                        // File.Move will not overwrite.
                        string nameBak = String.Format("{0}.bak", s);
                        if (File.Exists(nameBak))
                        {
                            File.Delete(nameBak);
                        }
                        File.Move(s, nameBak);
                        deleteAfter.Add(nameBak);
                    }
                }
                foreach (string s in tmpNames)
                {
                    // Only the temp file's extension is kept, so each temp file must have a
                    // different extension.
                    string ext = Path.GetExtension(s);
                    string name = Path.Combine(_currentPath, _justName + ext);
                    // A file already at the target name that was not in the old list is also
                    // backed up rather than overwritten.
                    if (File.Exists(name))
                    {
                        string nameBak = String.Format("{0}.bak", name);
                        if (File.Exists(nameBak))
                        {
                            File.Delete(nameBak);
                        }
                        File.Move(name, nameBak);
                        deleteAfter.Add(nameBak);
                    }
                    File.Move(s, name);
                    deleteTmp.Add(name);
                }
            }
            catch (Exception er)
            {
                throw er;
            }        
        }

        private void CopyDbfToDbf(IDbfRecordset dist, IDbfRecordset source)
        {
            // Copies record by record from the first record to Eof, adding one target record for
            // each.
            source.MoveFirst();
            while (!source.Eof)
            {
                dist.AddNew();
                object field;
                object val;
                foreach (InfoField f in _FieldsInfo)
                {
                    // Appended fields have no old value and keep what AddNew gave them. Fields in
                    // _FieldsDeleted are not in _FieldsInfo, so their data is dropped.
                    if (f.Changed != DbfCangedType.Append)
                    {
                        // Reading by the old name and writing by the new one carries data across a
                        // rename.
                        field = source[f.OldField.Name];
                        // When the conversion reports false, nothing is written to this field.
                        if (DbfUtils.ConvertFieldValue(field, f.OldField, f.NewField, out val))
                        {
                            // A value the target field rejects is skipped, so one bad value does
                            // not stop the copy.
                            try
                            {
                                dist[f.NewField.Name] = val;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // The deleted mark is carried over, which relies on the source showing deleted
                // records.
                if (source.Deleted)
                {
                    dist.Delete();
                }
                source.MoveNext();
            }
        }

        /// <summary>
        /// Check changed structure and indexes
        /// </summary>
        /// <param name="messages"></param>
        /// <returns></returns>
        public CheckInfoType CheckStructure(out List<DbfCheckInfo> messages)
        {
            // messages is always a new list, even when nothing is wrong.
            messages = new List<DbfCheckInfo>();

            // With no table yet, or no records, there is no data to lose, so changes to existing
            // fields give no conversion warnings.
            bool  isEmpty = (_Recordset == null) || (_Recordset.RecordCount == 0);

            // Check fileld structure
            bool fChanged = CheckFields(messages, isEmpty);

            // Check Indexes structure
            bool iChanged = CheckIndexes(messages, isEmpty);

            // The index test table is built only when something changed and there is at least one
            // tag to test.
            if (fChanged || iChanged)
            {
                if (_TagsInfo.Count > 0)
                {
                    ChaeckIndexExpresion(messages);
                }
            }            

            // For example, one warning and two errors give ErrorAndWorning, errors alone give
            // Error, and no messages give None.
            int countWorning = 0;
            int countError = 0;
            foreach (DbfCheckInfo m in messages)
            {
                if (m.InfoType == CheckInfoType.Error)
                {
                    countError++;
                }
                else if (m.InfoType == CheckInfoType.Worning)
                {
                    countWorning++;
                }
            }
            CheckInfoType type = CheckInfoType.None;
            if ((countWorning > 0) && (countError > 0))
            {
                type = CheckInfoType.ErrorAndWorning;
            }
            else if (countWorning > 0)
            {
                type = CheckInfoType.Worning;
            }
            else if (countError > 0)
            {
                type = CheckInfoType.Error;
            }
            return type;
        }

        /// <summary>
        /// Creates a temporary table and tests the syntax of the indexes
        /// </summary>
        /// <param name="messages">A collection of exceptions</param>
        private void ChaeckIndexExpresion(List<DbfCheckInfo> messages)
        {
            // Tests the tags against an empty temp table with the new field list, so the
            // expressions are checked against the changed structure without touching any data.
            string newFileName = DbfUtils.GetTempFileName("dbf");
            IDbfRecordset tmpRecordset = null;
            try
            {
                object val;
                DbfCheckInfo info;
                try
                {
                    if (_DbfType == DbfRecordsetType.DbfFptCdx)
                    {
                        tmpRecordset = DbfRecordset.Create(newFileName, Fields, false, false);
                    }
                    else
                    {
                        tmpRecordset = NtxRecordset.Create(newFileName, Fields, false, false);
                    }
                    TagInfo ti;
                    bool iFail;
                    foreach (InfoTag f in _TagsInfo)
                    {
                        ti = f.NewTag;
                        // An empty key is reported and the tag is skipped; nothing else is tried
                        // for it.
                        if (String.IsNullOrEmpty(ti.Expression))
                        {
                            info = new DbfCheckInfo(CheckInfoType.Error, CheckInfo.IndexKeyExpressionEmpty, f.OldTag, f.NewTag, "Key Expression Empty");
                            messages.Add(info);
                            continue;
                        }
                        iFail = false;
                        try
                        {
                            // Eval only shows that the key can be evaluated on the new fields; its
                            // value is not used.
                            val = tmpRecordset.Eval(ti.Expression);
                        }
                        catch (Exception er)
                        {
                            iFail = true;
                            info = new DbfCheckInfo(CheckInfoType.Error, CheckInfo.IndexKeyExpressionSyntaxError, f.OldTag, f.NewTag, "Key Expression Error: " + er.Message);
                            messages.Add(info);
                        }

                        if (!String.IsNullOrEmpty(ti.ForExpression))
                        {
                            try
                            {
                                val = tmpRecordset.Eval(ti.ForExpression);
                                // A FOR condition must yield a Boolean; any other result type is
                                // an error.
                                if (!(val is Boolean))
                                {
                                    iFail = true;
                                    info = new DbfCheckInfo(CheckInfoType.Error, CheckInfo.IndexForExpressionTypeError, f.OldTag, f.NewTag, "Index For Expression Type Error");
                                    messages.Add(info);
                                }
                            }
                            catch (Exception er)
                            {
                                iFail = true;
                                info = new DbfCheckInfo(CheckInfoType.Error, CheckInfo.IndexForExpressionSyntaxError, f.OldTag, f.NewTag, "Key Expression Error: " + er.Message);
                                messages.Add(info);
                            }
                        }
                        // Only a tag whose expressions passed is built, which catches errors that
                        // appear only when the index is created.
                        if (!iFail)
                        {
                            try
                            {
                                tmpRecordset.CreateIndex(ti.Name, ti.Expression, ti.ForExpression, ti.Ascend);
                            }
                            catch (Exception er)
                            {
                                iFail = true;
                                info = new DbfCheckInfo(CheckInfoType.Error, CheckInfo.Exception, er);
                                messages.Add(info);
                            }
                        }

                    }
                }
                catch (Exception er)
                {
                    // Failing to create the temp table, or any other error outside the per-tag
                    // checks, becomes a single Exception entry.
                    info = new DbfCheckInfo(CheckInfoType.Error, CheckInfo.Exception, er);
                    messages.Add(info);
                }
            }
            finally
            {
                // The temp table is closed and its files removed whether or not the checks failed.
                if (tmpRecordset != null)
                {
                    tmpRecordset.Close();
                    tmpRecordset.Dispose();
                }
                DeleteTempFilesAllExtension(newFileName);
            }
        }
        
        /// <summary>
        /// Check Indexes
        /// </summary>
        /// <param name="messages"></param>
        /// <param name="isEmpty"></param>
        /// <returns></returns>
        private bool CheckIndexes(List<DbfCheckInfo> messages, bool isEmpty)
        {
            // Check deleted index
            bool iChanged = _TagsDeleted.Count > 0;
            // Returns true if any tag was deleted, appended or edited; no messages are added here.
            foreach (InfoTag f in _TagsInfo)
            {
                if (f.Changed != DbfCangedType.None)
                {
                    iChanged = true;
                }
            }
            return iChanged;
        }

        /// <summary>
        /// Check duplicate field names
        /// </summary>
        /// <param name="messages"></param>
        private void CheckDuplicateName(List<DbfCheckInfo> messages)
        {
            // Each pair is compared once, ignoring case. The names Name, Qty and NAME give one
            // error naming fields 0 and 2, while three equal names give three errors.
            for (int i = 0; i < _FieldsInfo.Count - 1; i++)
            {
                string name = _FieldsInfo[i].NewField.Name;
                for (int j = i + 1; j < _FieldsInfo.Count; j++)
                {
                    if (String.Compare(name, _FieldsInfo[j].NewField.Name, true) == 0)
                    {
                        DbfCheckInfo info = new DbfCheckInfo(
                            CheckInfoType.Error,
                            CheckInfo.FieldNameDuplicate,
                            _FieldsInfo[i].NewField,
                            _FieldsInfo[j].NewField,
                            "Duplicate Fields Names");
                        messages.Add(info);
                    }
                }
            }
        }
        private bool CheckFields(List<DbfCheckInfo> messages, bool isEmpty)
        {
            // Duplicate names are checked first, for every field whether it changed or not.
            CheckDuplicateName(messages);
            // Check deleted fields
            bool fChanged = _FieldsDeleted.Count > 0;
            DbfCheckInfo info;
            foreach (InfoField f in _FieldsInfo)
            {
                if (f.Changed != DbfCangedType.None)
                {
                    // Appended fields, and any change on an empty table, count as a change but
                    // give no message, since there is no data to convert.
                    if ((f.Changed == DbfCangedType.Append) || isEmpty)
                    {
                        fChanged = true;
                        continue;
                    }
                    info = null;
                    // A type change gives a conversion warning. Otherwise a smaller length or
                    // fewer decimals gives a truncation warning, for example length 10 to 8 or
                    // decimals 2 to 0. A wider field or a rename changes the structure with no
                    // message.
                    if (f.OldField.Type != f.NewField.Type)
                    {
                        info = new DbfCheckInfo(
                            CheckInfoType.Worning,
                            CheckInfo.FieldDataConvert,
                            f.OldField,
                            f.NewField,
                            "Field Data Convert");
                    }
                    else if ((f.OldField.Len > f.NewField.Len) || (f.OldField.Dec > f.NewField.Dec))
                    {
                        info = new DbfCheckInfo(
                            CheckInfoType.Worning,
                            CheckInfo.FieldDataTrancate,
                            f.OldField,
                            f.NewField,
                            "Field Data Trancate");
                    }
                    if (info != null)
                    {
                        messages.Add(info);
                    }
                }
            }
            return fChanged;
        }
    }

    /// <summary>
    /// Pairs a field's old definition and position with its new ones. OldField is null for a field
    /// added in the builder, and NewField becomes null when the field is deleted.
    /// </summary>
    internal class InfoField
    {
        public InfoField()
        {
        }
        public InfoField(DbfFieldInfo oldField, int oldIndexField)
        {
            OldField = oldField;
            OldIndexField = oldIndexField;
            NewField = oldField.Clone();
            NewIndexField = oldIndexField;
        }

        /// <summary>
        /// Структура оригинального поля
        /// </summary>
        public DbfFieldInfo OldField { get; set; }
        /// <summary>
        /// Оригинальный индекс полей
        /// </summary>
        public int OldIndexField { get; set; }

        /// <summary>
        /// Новая структура поля
        /// </summary>
        public DbfFieldInfo NewField { get; set; }
        /// <summary>
        /// Новый индекс поля
        /// </summary>
        public int NewIndexField { get; set; }

        public DbfCangedType Changed
        {
            get
            {
                // Checked in order: no old side means Append, no new side means Deleted, and
                // otherwise the two definitions are compared.
                if (OldField == null)
                {
                    return DbfCangedType.Append;
                }
                else if (NewField == null)
                {
                    return DbfCangedType.Deleted;
                }
                bool eq = DbfFieldInfo.Compare(NewField, OldField);
                if (!eq)
                {
                    return DbfCangedType.Canged;
                }
                return DbfCangedType.None;
            }
        }

        public override string ToString()
        {
            // For a deleted entry the old field and old position are shown, since the new side is
            // null.
            return String.Format("index={2}; {0} Changed={1}", 
                (NewField != null) ? NewField.ToString() : OldField.ToString(), 
                Changed, 
                ( NewField != null ) ? NewIndexField : OldIndexField);

        }
    }
    /// <summary>
    /// Gives index tags the same old/new pairing that InfoField gives fields.
    /// </summary>
    internal class InfoTag
    {
        public InfoTag()
        {
        }
        public InfoTag(TagInfo oldTag, int oldIndexTag)
        {
            OldTag = oldTag;
            OldIndexTag = oldIndexTag;
            NewTag = oldTag.Clone();
            NewIndexTag = oldIndexTag;
        }

        /// <summary>
        /// Структура оригинального индекса
        /// </summary>
        public TagInfo OldTag { get; set; }
        /// <summary>
        /// Оригинальный индекс тега
        /// </summary>
        public int OldIndexTag { get; set; }

        /// <summary>
        /// Новая структураявляется индекса
        /// </summary>
        public TagInfo NewTag { get; set; }
        /// <summary>
        /// Новый индекс индекса
        /// </summary>
        public int NewIndexTag { get; set; }
        
        public DbfCangedType Changed
        {
            get
            {
                if (OldTag == null)
                {
                    return DbfCangedType.Append;
                }
                else if (NewTag == null)
                {
                    return DbfCangedType.Deleted;
                }
                bool eq = TagInfo.Compare(NewTag, OldTag);
                if (!eq)
                {
                    return DbfCangedType.Canged;
                }
                return DbfCangedType.None;
            }
        }

        public override string ToString()
        {
            return String.Format("index={2}; {0} Changed={1}",
                (NewTag != null) ? NewTag.ToString() : OldTag.ToString(),
                Changed,
                (NewTag != null) ? NewIndexTag : OldIndexTag);

        }
    }

    /// <summary>
    /// Describes The checking structure results
    /// </summary>
    public class DbfCheckInfo
    {
        /// <summary>
        /// Field checks fill OldField and NewField, and index checks fill OldIndex and NewIndex; an
        /// exception entry leaves all four null.
        /// </summary>
        public CheckInfoType InfoType;
        public CheckInfo Info;
        public DbfFieldInfo OldField;
        public DbfFieldInfo NewField;
        public TagInfo OldIndex;
        public TagInfo NewIndex;
        public string Message = "";

        public DbfCheckInfo()
        {
        }
        public DbfCheckInfo(CheckInfoType infoType, CheckInfo info, Exception exception)
        {
            InfoType = infoType;
            Info = info;
            SysException = exception;
            Message = exception.Message;
        }

        public DbfCheckInfo(CheckInfoType infoType, CheckInfo info, DbfFieldInfo oldField, DbfFieldInfo newField, string message)
        {
            InfoType = infoType;
            Info = info;
            Message = message;
            OldField = oldField;
            NewField = newField;
        }

        public DbfCheckInfo(CheckInfoType infoType, CheckInfo info, TagInfo oldIndex, TagInfo newIndex, string message)
        {
            InfoType = infoType;
            Info = info;
            Message = message;
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public Exception SysException;

        public override string ToString()
        {
            // Shows the new field's name, else the new tag's name, else ?, as for an exception
            // entry.
            return String.Format("{0} {1} {2}", InfoType, Info, (NewField != null) ? NewField.Name : ((NewIndex != null) ? NewIndex.Name : "?"));
        }
    }
}
