/*
 * Declares the contract for a cursor that works on one current record of a table: callers read and
 * write its fields by position or name, move the position, add, edit, delete or recall records,
 * and manage indexes, filters, locates and relations to child recordsets. Navigation, Seek, Locate
 * and relation members all act on the same current position, and the value members read or write
 * whatever record that position names. Because the interface extends IDisposable, an instance can
 * be released by a using block as well as by Close. RecordsetType reports which DbfRecordsetType
 * value the instance was created for.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SylaTra.DbfData
{
    public interface IDbfRecordset : IDisposable
    {

        #region General properties

        // Property only for reading
        DbfRecordsetType RecordsetType { get; }

        // Do not work Record Status and Seek/Move methods
        bool ShowDeletedRecord { get; set; }

        // Close DBF file

        void Close();

        #endregion

        #region Record value processing

        /// <summary>
        /// Two indexers give the current record's field either by position or by field name, the
        /// same two kinds of key that GetValue and PutValue take.
        /// </summary>
        object this[int FieldIndex] { get; set; }

        object this[string FieldName] { get; set; }

        /// <summary>
        /// Reads or writes the current record's fields as one object array instead of one field at
        /// a time.
        /// </summary>
        object[] Values { get; set; }

        object GetValue(int FieldIndex);

        object GetValue(string FieldName);

        string GetValueAsString(int FieldIndex);

        string GetValueAsString(string FieldName);

        int GetIndexByName(string IndexName);

        void PutValue(int FieldIndex, object value);

        void PutValue(string FieldName, object value);

        /// <summary>
        /// Turns a field name into the int that the position-based indexer, GetValue and PutValue
        /// overloads accept.
        /// </summary>
        int GetFieldIndex(string FieldName);

        #endregion

        #region Fields and FileName  properties

        int FieldCount { get; }

        int RecordCount { get; }

        string FileName { get; }

        string MemoFileName { get; }

        System.Text.Encoding Encoding { get; }

        DbfCodePage CodePage { get; }

        #endregion

        //Table object buffer fields
        List<DbfFieldInfo> Fields { get; }

        #region Move on record

        bool Eof { get; }

        bool Bof { get; }

        // Return the number recorde
        int AbsolutePosition { get; }

        void MoveFirst();                  // == goto top
        void MoveLast();                   // == goto bottom
        void MoveNext();                   // == skip 1
        void MoveNext(int nRecords);        // == skip n
        void MovePrevious();               // == skip -1

        void Move(int NumberRecord);      // == goto N record

        #endregion

        #region Add New, Delete, Edit record

        /// <summary>
        /// Delete, Edit and Recall return a bool, while AddNew and Update return nothing, so
        /// callers cannot learn the outcome of those two from a return value.
        /// </summary>
        void AddNew();

        bool Delete();

        bool Edit();

        /// <summary>
        /// You do not need to use this method if you call the MoveNext() method
        /// </summary>
        void Update();

        /// <summary>
        /// Recall is the xBase counterpart of Delete, and the Deleted property reads the current
        /// record's deleted state.
        /// </summary>
        bool Recall();

        #endregion

        // Work with Index 
        List<TagInfo> Indexes { get; }

        void IndexesClear();

        /// <summary>
        /// All six overloads take a tag name, a key expression and a FOR condition; the others add
        /// an ascending flag, a separate index file, or a fixed key length and decimal count.
        /// </summary>
        void CreateIndex(string IndexName, string Expression, string ForExpression);

        void CreateIndex(string IndexName, string Expression, string ForExpression, bool Ascend);

        void CreateIndex(string IndexName, string Expression, string ForExpression, string IndexFile);

        void CreateIndex(string IndexName, string Expression, string ForExpression, string IndexFile, bool Ascend);

        void CreateIndex(string IndexName, string Expression, string ForExpression, int KeyLen, int KeyDec);

        void CreateIndex(string IndexName, string Expression, string ForExpression, int KeyLen, int KeyDec, bool Ascend);


        /// <summary>
        /// The overloads let the tag name and the FOR condition be left out, and some of them add
        /// the same ascending flag that CreateIndex takes.
        /// </summary>
        void CreateAndUseTmpIndex(string IndexName, string Expression, string ForExpression);

        void CreateAndUseTmpIndex(string Expression);

        void CreateAndUseTmpIndex(string Expression, string ForExpression);

        void CreateAndUseTmpIndex(string IndexName, string Expression, string ForExpression, bool Ascend);

        void CreateAndUseTmpIndex(string Expression, bool Ascend);

        void CreateAndUseTmpIndex(string Expression, string ForExpression, bool Ascend);


        void DeleteIndex(string IndexName);

        /// <summary>
        /// The current order can be chosen by name through this property or by number through
        /// SetIndex.
        /// </summary>
        string Index { get; set; }

        void SetIndex(int IndexNumber);

        /// <summary>
        /// Takes the search key as an object rather than a string and returns a bool for the
        /// outcome.
        /// </summary>
        bool Seek(object eExpression);

        void Reindex();

        /// <summary>
        /// Reindex, Pack and Zap each have a RediscoverExclusive twin with the same empty parameter
        /// list.
        /// </summary>
        void ReindexRediscoverExclusive();

        void AddIndexFile(string FileName);

        /// <summary>
        /// OrdKeyNo, OrdKeyGoto and OrdKeyCount give and set a position counted in keys of the
        /// current order, not in record numbers; OrdKeyGoto takes an int even though its parameter
        /// is named ulKeyNo.
        /// </summary>
        int OrdKeyNo { get; }

        void OrdKeyGoto(int ulKeyNo);

        int OrdKeyCount { get; }


        #region Set filter and locate

        // Method, which is offered instead foundcommand.
        bool Locate(string ForCondition);

        /// <summary>
        /// Continue goes on from the last Locate, and Found keeps the result of whichever of the
        /// two ran last.
        /// </summary>
        bool Continue();

        bool Found { get; }

        string Filter { get; set; }

        #endregion

        #region Delete record processing

        object Eval(string expression);

        // Delete reference
        bool Deleted { get; }

        #endregion

        void Pack();

        void PackRediscoverExclusive();

        void Zap();

        void ZapRediscoverExclusive();

        #region Relation

        void ClearRelation();

        void SetRelation(IDbfRecordset ChildRecordset, string Expresion);

        /// <summary>
        /// The two-argument overload gives no Scoped value; this one takes it explicitly.
        /// </summary>
        void SetRelation(IDbfRecordset ChildRecordset, string Expresion, bool Scoped);

        #endregion

        #region Read only properties

        bool Shared { get; }

        /// <summary>
        /// Shared and Readonly have getters only, so the access mode cannot be changed through this
        /// interface after the recordset is open.
        /// </summary>
        bool Readonly { get; }

        #endregion
    }
}
