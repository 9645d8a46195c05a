using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace SylaTra.DbfData
{
	/// <summary>
	/// Implementation IDbfRecordset
	/// <example>
	/// Example of opening, sorting and visualized databsae DBase
	/// <code>
	/// using System;
	/// using System.Collections.Generic;
	/// using System.Text;
	/// using SylaTra.DbfData;
	/// 
	///namespace Examples
	///{
	///	class Example
	///	{
	///		string db = "..\\..\\data\\customer.dbf";
	///		DbfRecordset dbfRecordset;
	///		List&lt;DbfFieldInfo&gt; dbfStructOfCustomer;
	///
	///		/// <summary>
	///		/// The main entry point for the application.
	///		/// </summary>
	///		/// <param name="args">not used</param>
	///		[STAThread]
	///		static void Main(string[] args)
	///		{
	///			Example example = new Example();
	///			example.DemoMethod();
	///		}
	///		private void DemoMethod()
	///		{
	///			//Open database, when second parameter is true deleted records are shown
	///			dbfRecordset = new DbfRecordset(db, true);
	///			//Struct of all filed at database
	///			dbfStructOfCustomer = dbfRecordset.Fields;
	///			//Sorting of database use of index representing string with adapter
	///			//Adapter combine COMPANY and LASTNAME fields
	///			dbfRecordset.CreateAndUseTmpIndex("STR(COMPANY,30) + STR(LASTNAME,30)");
	///			//Print out values of all field at active record
	///			for (int i=0; i&lt;dbfRecordset.FieldCount; i++)
	///				Console.Write("{1}{0}", dbfRecordset.GetValueAsString(i), ';');
	///			Console.WriteLine();
	///			//Cursor move to first record
	///			dbfRecordset.MoveFirst();
	///			//Loop pass all records in database
	///			while(!dbfRecordset.Eof)
	///			{
	///				//Print out values of all field at active record
	///				for (int i=0; i&lt;dbfRecordset.FieldCount; i++)
	///					Console.Write("{1}{0}", dbfRecordset.GetValueAsString(i), ';');
	///				Console.WriteLine();
	///				//Cursor move to next record
	///				dbfRecordset.MoveNext();
	///			}
	///			dbfRecordset.Close();
	///			Console.WriteLine("For stop press any key...");
	///			Console.ReadKey();
	///		}
	///	}
	///}
	/// </code>
	/// </example>
	/// <example>
	/// Example of create new database DBase and insert two new record into
	/// <code>
	/// using System;
	/// using System.Collections.Generic;
	/// using System.Text;
	/// using SylaTra.DbfData;
	///
	///namespace Examples
	///{
	///	class Example2
	///	{
	///		/// <summary>
	///		/// The main entry point for the application.
	///		/// </summary>
	///		/// <param name="args">not used</param>
	///		[STAThread]
	///		static void Main(string[] args)
	///		{
	///			Example2 example = new Example2();
	///			example.DemoMethod();
	///		}
	///		private void DemoMethod()
	///		{
	///			//Create new database 
	///			//Create Struct - one coulumn
	///			string DbfTableName = ".\\Examples\\DbfData\\My.dbf";
	///			List&lt;DbfFieldInfo&gt; Struct = new List&lt;DbfFieldInfo&gt;();
	///			DbfFieldInfo fi;
	///			fi.Name = "DESCRIP";
	///			fi.Type = DbfFieldType.Character;
	///			fi.Length = 150;
	///			fi.Dec = 0;
	///			Struct.Add(fi);
	///
	///			//Create database and open as writable
	///			DbfRecordset dbfRecordset = DbfRecordset.Create(DbfTableName, Struct);
	///
	///			//Insert record type A
	///			dbfRecordset.AddNew();
	///			//We can use index of column
	///			dbfRecordset[0] = "A";
	///			//Write
	///			dbfRecordset.Update();
	///			//Insert record type B
	///			dbfRecordset.AddNew();
	///			//This time we use name of column
	///			dbfRecordset["DESCRIP"] = "B";
	///			//Write
	///			dbfRecordset.Update();
	///			//Close database
	///			dbfRecordset.Close();
	///		}
	///	}
	///}
	/// </code>
	/// </example>
	/// </summary>
	public sealed class DbfRecordset : IDbfRecordset, IDisposable
	{
		#region Delegate
		/// <summary>
		/// Event handler using for DbfRecordset.ForEach
		/// </summary>
		/// <param name="recordset">DbfRecordset </param>
		/// <returns>if retunr false loop is stop</returns>
		public delegate bool DbfEvalEventHandler(DbfRecordset recordset);
		#endregion Delegate

		#region Private_Members
		/// <summary>
		/// Tmp index name
		/// </summary> 
		private string _TmpIndexName = "TmpTagOby";
		// The tag of the temporary index in use, which the caller may have named.
		private string _TmpIndexTag;
		internal string TmpIndexTag
		{
			get { return this._TmpIndexFileName == null ? null : this._TmpIndexTag; }
		}

        /// <summary>
        /// Recordset type
        /// </summary>
        public DbfRecordsetType RecordsetType
        {
            get { return this._RecordsetType; }
        }

        /// <summary>
        /// Manegment of Dbf file
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// When <b>DbfFileName</b> is null reference.
        /// </exception> 
        /// <param name="DbfFileName">
        /// Full name of Dbf file
        /// </param>
        public DbfRecordset(string DbfFileName)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);
            
            // Nastavi rozhrani
            this.table = new DbfFptCdxTable();
            // otevre tabulku
            this.table.Open(DbfFileName);
        }
        public DbfRecordset(string DbfFileName,bool showDeletedRecord)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);

            // Nastavi rozhrani
            this.table = new DbfFptCdxTable();
            ShowDeletedRecord = showDeletedRecord;
            // otevre tabulku
            this.table.Open(DbfFileName);
        }
        public DbfRecordset(string DbfFileName, bool Shared, bool Readonly, bool showDeletedRecord)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);

            // Nastavi rozhrani
            this.table = new DbfFptCdxTable();
            this.ShowDeletedRecord = showDeletedRecord;
            // otevre tabulku
            this.table.Open(DbfFileName, Shared, Readonly);
        }
        internal void Open(string DbfFileName, bool Shared, bool Readonly, bool showDeletedRecord)
        {
            if ((this.table == null) || this.table.Opened)
            {
                throw new DbfException(string.Format("This file is used {0}", DbfFileName));
            }
            this.ShowDeletedRecord = showDeletedRecord;
            this.table.Open(DbfFileName, Shared, Readonly);
            // A reopen after DbfBuilder may bring another structure.
            this._Fields = null;
        }
		/// <summary>
		/// Manegment of Dbf file
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// When <b>DbfFileName</b> is null reference.
		/// </exception>
		/// <param name="DbfFileName">
		/// Full name of Dbf file
        /// </param>
        /// <param name="Shared">Database is open as shared</param>
        /// <param name="Readonly">Database is open as Readonly</param>
        public DbfRecordset(string DbfFileName, bool Shared, bool Readonly)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);
            
            // Nastavi rozhrani
            this.table = new DbfFptCdxTable();
            // otevre tabulku
            this.table.Open(DbfFileName, Shared, Readonly);
        }

        public bool ShowDeletedRecord
        {
            get { return !this.table.Session.DeletedInaccessible; }
            set { this.table.Session.DeletedInaccessible = !value; }
        } 
        /// <summary>
        /// Throws ArgumentNullException when argument is null.
        /// </summary>
        /// <param name="argumentName">Name of argument</param>
        /// <param name="argument">Value of argument</param>
		private static void ArgumentIsNull(string argumentName, object argument)
		{
			if (argument == null)
			{
				throw new ArgumentNullException(argumentName);
            }
		}
		/// <summary>
		/// Close DBF file
		/// </summary>
		public void Close()
		{
			// Delete Tmp index file
			DeleteTmpIndexFile();
			// Close file
			this.table.Close();
		}
		#endregion Private_Members
		#region IDbfRecordset_Members
		/// <summary>
		/// Access to value of field of active record
		/// </summary>
		/// <param name="FieldIndex">Index of field</param>
		/// <returns>Value</returns>
		public object this[int FieldIndex]
		{
			get
			{
                object value = null;
                // The public index is zero-based while the table's field numbers start at one, so
                // 0 maps to field 1; a negative index wraps when cast to uint.
                this.table.GetValue((uint)(FieldIndex + 1), ref value);
                return value;
			}
			set
			{
                // Same zero-based to one-based shift as the getter: recordset[2] writes table
                // field 3.
                this.table.PutValue((uint)(FieldIndex + 1), value);
			}
		}
		/// <summary>
		/// Access to value of field of active record
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// When <b>FieldName</b> is null reference.
		/// </exception> 
		/// <param name="FieldName">Name of field</param>
		/// <returns>Value</returns>
		public object this[string FieldName]
		{
			get
			{
				ArgumentIsNull("FieldName", FieldName);

                // Get value
                return this.table.GetValue(FieldName);
			}
			set
			{
				ArgumentIsNull("FieldName", FieldName);

                // Set value
                this.table.PutValue(FieldName, value);
			}
		}
		/// <summary>
		/// Get all field of active record.
		/// </summary>
		public object[] Values
		{
			get
			{
				// The count comes from Fields, which skips hidden fields, so a table with hidden
				// fields can give a shorter array than the table's own field list.
				object[] values = new object[this.Fields.Count];

                for (int i = 0; i < this.Fields.Count; i++)
                {
                    if (this.Fields[i].Type == DbfFieldType.Character)
                    {
                        // Character values come back padded to the field length, so trailing
                        // blanks are cut here; a null Character value throws on the cast.
                        values[i] = ((string)this[i]).TrimEnd();
                    }
                    else
                    {
                        values[i] = this[i];
                    }
                }
				return values;
			}
			set
			{
				for (int i = 0; i < value.Length; i++)
				{
					this[i] = value[i];
				}
			}
		}
		/// <summary>
		/// Get value of filed with index
		/// </summary>
		/// <param name="FieldIndex">Index of field</param>
		/// <returns>Value</returns>
		public object GetValue(int FieldIndex)
		{
			return this[FieldIndex];
		}
		/// <summary>
		/// Get value of filed with name
		/// </summary>
		/// <param name="FieldName">Name of filed</param>
		/// <returns>Value</returns>
		public object GetValue(string FieldName)
		{
			return this[FieldName];
		}

        public string GetValueAsString(int FieldIndex)
        {
            return ObjectToString(this.Fields[FieldIndex], this[FieldIndex], this.Encoding);
        }
        public string GetValueAsString(string FieldName)
        {
            // An unknown name gives -1 from GetFieldIndex, and Fields[-1] then throws
            // ArgumentOutOfRangeException.
            return ObjectToString(this.Fields[this.GetFieldIndex(FieldName)], this[FieldName], this.Encoding);
        }
        internal static string ObjectToString(DbfFieldInfo dbfField, object value, Encoding encoding)
        {
            if (value == null) return null;
            if (value is string) return (string)value;
            // All small integer types go through Int64 so uint values above Int32.MaxValue print
            // without sign loss.
            if (value is int || value is uint || value is short || value is ushort || value is byte)
                return Convert.ToInt64(value).ToString();
            if (value is double || value is float)
            {
                // The field's decimal count sets the digits: with Dec = 2, 3.14159 prints as
                // "3.14".
                int dec = (int)dbfField.Dec;
                double val = Convert.ToDouble(value);
                string format = "{0:F" + dec.ToString() + "}";
                return string.Format(format, val);
            }
            // Raw bytes are decoded with the table's own encoding, not the platform default.
            if (value is byte[]) return encoding.GetString((byte[])value);
            if (value is bool) return ((bool)value) ? "True" : "False";
            if (value is DateTime)
            {
                DateTime val = (DateTime)value;
                // Date fields print only the current culture's short date; DateTime fields add the
                // long time, so the text depends on the thread culture.
                if (dbfField.Type == DbfFieldType.Date)
                {
                    string format = "{0:" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + "}";
                    return string.Format(format, val);
                }
                if (dbfField.Type == DbfFieldType.DateTime)
                {
                    string format =
                        "{0:" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + "} " +
                        "{0:" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern + "}";
                    return string.Format(format, val);
                }
                // A DateTime value is only valid for Date or DateTime fields; any other field type
                // is rejected here.
                throw new DbfException(string.Format("Invalid field type [{0}] and DateTime value.", dbfField.Type.ToString()));
            }
            throw new DbfException(string.Format ("Invalid value type {0}.",value.GetType().Name));
        }

		/// <summary>
		/// Set value of field at active relation
		/// </summary>
		/// <param name="FieldIndex">Index of field</param>
		/// <param name="value">Value</param>
		public void PutValue(int FieldIndex, object value)
		{
			this[FieldIndex] = value;
		}
		/// <summary>
		/// Set value of field at active relation
		/// </summary>
		/// <param name="FieldIndex">Index of field</param>
		/// <param name="value">Value</param>
		public void SetValue(int FieldIndex, object value)
		{
			// The value is written and flushed only if the record lock succeeds; on a failed lock
			// the call does nothing and reports nothing.
			if (this.Edit())
			{
				this[FieldIndex] = value;
				this.Update();
			}
		}
		/// <summary>
		/// Set value of field at active relation
		/// </summary>
		/// <param name="FieldName">Name of field</param>
		/// <param name="value">Value</param>
		public void PutValue(string FieldName, object value)
		{
			this[FieldName] = value;
		}
		/// <summary>
		/// Return index of filed with the name.
		/// </summary>
		/// <param name="FieldName">Name of filed.</param>
		/// <returns>Index. (-1 = Not found!)</returns>
		public int GetFieldIndex(string FieldName)
		{
            // Names are compared upper-cased, so "descrip" finds DESCRIP; a null name throws
            // NullReferenceException, not ArgumentNullException.
            string FieldName_ = FieldName.ToUpper();
            for (int i = 0; i < this.table.Fields.Count; i++)
            {
                if (FieldName_ == this.table.Fields[i].Name)
                    return i;
            }
            return -1;
		}
		/// <summary>
		/// Return a value that indicates the number of fields in a Recordset object.
		/// </summary>
		public int FieldCount
		{
			get
			{
				return this.Fields.Count;
			}
		}
		/// <summary>
		/// Returns a value that indicates the number of records in a Recordset object. 
		/// </summary>
		public int RecordCount
		{
            get { return (int)this.table.RecCount; }
		}
		/// <summary>
		/// Full name of DBF file
		/// </summary>
		public string FileName
		{
            get { return this.table.DataFileName; }
		}
		/// <summary>
		/// Full name of DBT file
		/// </summary>
		public string MemoFileName
		{
            get { return this.table.MemoFileName; }
		}
		/// <summary>
		/// Encoding
		/// </summary>
		public Encoding Encoding
		{
            get { return this.table.Encoder; }
        }

        public DbfCodePage CodePage
        {
            get { return this.table.CodePage; }
        }

		/// <summary>
		/// Struct af table
		/// </summary>
		public List<DbfFieldInfo> Fields
		{
			get
			{
                // The structure is built once and cached; later changes to the table's fields are
                // not seen, and callers get clones, so editing an item does not touch the table.
                if (this._Fields == null)
                {
                    this._Fields = new List<DbfFieldInfo>();
                    foreach (DbfFieldInfo fi in this.table.Fields)
                    {
                        if (!fi.IsHidden)
                        {
                            this._Fields.Add(fi.Clone());
                        }
                    }
                }
                return this._Fields; 
            }
		}
		#region Pohyb_kurzoru_v_Recordsetu
		/// <summary>
		/// Returns a value that indicates whether a Recordset object’s current record position is after the last record. 
		/// </summary>
		public bool Eof
		{
            get { return this.table.Eof; }
		}
		/// <summary>
		/// Returns a value that indicates whether a Recordset object’s current record position is before the first record. 
		/// </summary>
		public bool Bof
		{
            get { return this.table.Bof; }
		}
		/// <summary>
		/// Ordinal record number
		/// </summary>
		public int AbsolutePosition
		{
            get { return (int)this.table.RecNo(); }
		}
		/// <summary>
		/// Move cursor on first record
		/// </summary>
		public void MoveFirst()
		{
            this.table.GoTop();
		}
		/// <summary>
		/// Move cursor on last record
		/// </summary>
		public void MoveLast()
		{
            this.table.GoBottom();
		}
		/// <summary>
		/// Move cursor on next record
		/// </summary>
		public void MoveNext()
		{
            this.table.Skip(1);
		}
		/// <summary>
		/// Move cursor on next n record
		/// </summary>
		/// <param name="nRecords">Move of records and direction</param>
		public void MoveNext(int nRecords)
		{
            this.table.Skip(nRecords);
		}
		/// <summary>
		/// Move cursor on previous record
		/// </summary>
        public void MovePrevious()
        {
            this.table.Skip(-1);
        }
		/// <summary>
		/// Move cursor on record with absolut numbr from first record in databse.
		/// </summary>
		/// <param name="NumberRecord">Ordinal record number of record from first record in database</param>
		public void Move(int NumberRecord)
		{
            this.table.GoTo((uint)NumberRecord);
		}
		#endregion Pohyb_kurzoru_v_Recordsetu
		#region Operation
		/// <summary>
		/// Creates a new record for an additive Recordset object. It opens a new, blank row for data entry, positioned at the beginning of the underlying table.
		/// </summary>
		public void AddNew()
		{
            // The new blank record becomes the active record; values set after this go into it
            // until Update.
            this.table.Append(true);
        }
		/// <summary>
		/// Delete active record
		/// </summary>
		public bool Delete()
		{
			// Delete needs the record lock first; Update then releases the lock and flushes, so
			// the deleted flag reaches the file.
			if (this.Edit())
			{
                bool ret = this.table.DeleteRec();
                this.Update();
                return ret;
			}
            return false;
		}
		/// <summary>
		/// Prepare record to edit.
		/// </summary>
		public bool Edit()
		{
            return this.table.LockRecord();
		}
		/// <summary>
		/// Write changes.
		/// </summary>
		public void Update()
		{
            // Unlock comes before Flush, so another shared user can take the lock before the
            // buffered write is flushed.
            this.table.UnLock();
            this.table.Flush();
		}
        /// <summary>
        /// Recall active record if it is deleted.
        /// </summary>
        /// <returns>True if recall is successfull, false is recall fails</returns>
        /// <exception cref="DbfException">When record can't lock for update.</exception>
        public bool Recall()
        {
            // Unlike Delete, a failed lock throws here instead of returning false.
            if (this.Edit())
            {
                bool ret = this.table.Recall();
                this.Update();
                return ret;
            }
            throw new DbfException(DbfErrorMessage.RecordNotLocked, FileName);
        }
        #endregion Operation
        #region Create
        /// <summary>
        /// Craete new Dbf file with struct and after open.
        /// </summary>
        /// <param name="DbfFileName">Full nema of file</param>
        /// <param name="pStruct">Struct of Dbf file</param>
        /// <returns>New DbfRecordset.</returns>
        /// <exception cref="ArgumentNullException">
        /// When <b>DbfFileName</b> or <b>pStruct</b> is null reference.
        /// </exception>      
        public static DbfRecordset Create(string DbfFileName, List<DbfFieldInfo> pStruct)
        {
            return Create(DbfFileName, pStruct, false, false);
        }
        public static DbfRecordset Create(string DbfFileName, List<DbfFieldInfo> pStruct, DbfCodePage codePage)
        {
            return Create(DbfFileName, pStruct, codePage, false, false);
        }
		/// <summary>
		/// Craete new Dbf file with struct and after open.
		/// </summary>
		/// <param name="DbfFileName">Full nema of file</param>
		/// <param name="pStruct">Struct of Dbf file</param>
        /// <param name="Shared">Database is open as shared</param>
        /// <param name="Readonly">Database is open as Readonly</param>
        /// <returns>New DbfRecordset.</returns>
        /// <exception cref="ArgumentNullException">
        /// When <b>DbfFileName</b> or <b>pStruct</b> is null reference.
        /// </exception>      
        public static DbfRecordset Create(string DbfFileName, List<DbfFieldInfo> pStruct, bool Shared, bool Readonly)
        {
            // Without an explicit code page new tables are created as windows_1251.
            return Create(DbfFileName, pStruct, DbfCodePage.windows_1251, Shared, Readonly);
        }

        public static DbfRecordset Create(string DbfFileName, List<DbfFieldInfo> pStruct, DbfCodePage codePage, bool Shared, bool Readonly)
        {
            ArgumentIsNull("DbfFileName", DbfFileName);
            ArgumentIsNull("pStruct", pStruct);
            
            // Vytvori tabulku
            using( DbfFptCdxTable table = new DbfFptCdxTable())
            {
                // The file is created and closed before reopening through the constructor, so the
                // returned recordset opens it with the requested Shared and Readonly flags.
                table.Create(DbfFileName, pStruct, codePage, VersionDbfTable.VisualFoxPro);
                // Close table
                table.Close();
            }

            // Otevre databazi, pro editaci
            return new DbfRecordset(DbfFileName, Shared, Readonly);
        }		
        #endregion Create
		#region Run-Time

        #region Indexy
        /// <summary>
        /// List with informations about indexes.
        /// </summary>
        public List<TagInfo> Indexes
        {
            get
            {
                // An empty tag list gets one OrderListAdd("") call so that index files tied to the
                // table are loaded before the list is returned.
                if (this.table.TagList.Count == 0)
                {
                    this.table.OrderListAdd("");
                }
                return this.table.TagList;
            }
        }

        /// <summary>
        /// Clear order(Index) list.
        /// </summary>
        public void IndexesClear()
        {
            DeleteTmpIndexFile();
            this.table.OrderListClear();
        }

        /// <summary>
        /// Create new index.
        /// </summary>
        /// <param name="IndexName">Index name</param>
        /// <param name="Expression">Expression</param>
        /// <param name="ForExpression">Where condition</param>
        public void CreateIndex(string IndexName, string Expression, string ForExpression)
        {
            ArgumentIsNull("Expression", Expression);
            
            // Any temporary index is dropped first, so building a new index always leaves the
            // recordset without its temp order.
            DeleteTmpIndexFile();
            this.table.OrderCreate(IndexName, Expression, ForExpression);
        }
        public void CreateIndex(string IndexName, string Expression, string ForExpression, bool Ascend)
        {
            ArgumentIsNull("Expression", Expression);
            DeleteTmpIndexFile();
            this.table.OrderCreate(IndexName, Expression, ForExpression, null, Ascend);
        }

        public void CreateIndex(string IndexName, string Expression, string ForExpression, string IndexFile)
        {
            ArgumentIsNull("Expression", Expression);
            DeleteTmpIndexFile();
            this.table.OrderCreate(IndexName, Expression, ForExpression, IndexFile);
        }
        public void CreateIndex(string IndexName, string Expression, string ForExpression, string IndexFile, bool Ascend)
        {
            ArgumentIsNull("Expression", Expression);
            DeleteTmpIndexFile();
            this.table.OrderCreate(IndexName, Expression, ForExpression, IndexFile, Ascend);
        }
        public void CreateIndex(string IndexName, string Expression, string ForExpression, int KeyLen, int KeyDec)
        {
            CreateIndex(IndexName, Expression, ForExpression, KeyLen, KeyDec, true);
        }
        public void CreateIndex(string IndexName, string Expression, string ForExpression, int KeyLen, int KeyDec, bool Ascend)
        {
            ArgumentIsNull("Expression", Expression);
            DeleteTmpIndexFile();
            this.table.DefaultKeyLen = KeyLen;
            this.table.DefaultKeyDec = KeyDec;
            this.table.OrderCreate(IndexName, Expression, ForExpression, null, Ascend);
        }
        /// <summary>
        /// Craete new tmp Dbase index
        /// </summary>
        /// <param name="IndexName"></param>
        /// <param name="Expression"></param>
        /// <param name="ForExpression"></param>
        public void CreateAndUseTmpIndex(string IndexName, string Expression, string ForExpression)
        {
            CreateAndUseTmpIndex(IndexName, Expression, ForExpression, true);
        }
        /// <summary>
        /// Craete new tmp Dbase index
        /// </summary>
        /// <param name="Expression"></param>
        public void CreateAndUseTmpIndex(string Expression)
        {
            CreateAndUseTmpIndex(this._TmpIndexName, Expression, null, true);
        }
        /// <summary>
        /// Craete new tmp Dbase index
        /// </summary>
        /// <param name="Expression"></param>
        /// <param name="ForExpression"></param>
        public void CreateAndUseTmpIndex(string Expression, string ForExpression)
        {
            CreateAndUseTmpIndex(this._TmpIndexName, Expression, ForExpression, true);
        }
        /// <summary>
        /// Create new tmp Dbase index.
        /// </summary>
        /// <param name="IndexName"></param>
        /// <param name="Expression"></param>
        /// <param name="ForExpression"></param>
        /// <param name="Ascend"></param>
		public void CreateAndUseTmpIndex(string IndexName, string Expression, string ForExpression, bool Ascend)
		{
            // Only one temporary index exists at a time; the old tag and its file are removed
            // before a new temp file is made.
            DeleteTmpIndexFile();
            this.table.OrderListAdd("");

            // Temp file name
            this._TmpIndexFileName = DbfUtils.GetTempFileName("cdx");
            this._TmpIndexTag = IndexName;
            // See expression and modife if is a big expression.
            object expression = Eval(Expression);
            // Key results longer than 240 characters are cut with LEFT: a 300-character key
            // expression becomes LEFT(expr,240).
            if ((expression is string) && (((string)expression).Length > DbfConst.CDX_MAXKEY))
            {
                Expression = string.Format("LEFT({0},{1})", Expression, DbfConst.CDX_MAXKEY);
            }
            // Create table
            this.table.OrderCreate(IndexName, Expression, ForExpression, this._TmpIndexFileName, Ascend, true);
		}
        public void CreateAndUseTmpIndex(string Expression, bool Ascend)
        {
            CreateAndUseTmpIndex(this._TmpIndexName, Expression, null, Ascend);
        }
        public void CreateAndUseTmpIndex(string Expression, string ForExpression, bool Ascend)
        {
            CreateAndUseTmpIndex(this._TmpIndexName, Expression, ForExpression, Ascend);
        }
        /// <summary>
        /// Delete tmp index file.
        /// </summary>
        private void DeleteTmpIndexFile()
        {
            if (!string.IsNullOrEmpty(this._TmpIndexFileName))
            {
                // The tag is removed from the order list before its file is deleted, so the table
                // no longer holds the file when it is removed.
                this.table.OrderDestroy(this._TmpIndexTag);
                System.IO.File.Delete(this._TmpIndexFileName);
                // Clearing the name makes repeated calls, such as Close after IndexesClear, do
                // nothing.
                this._TmpIndexFileName = null;
            }
        }
        /// <summary>
        /// Delete index.
        /// </summary>
        /// <param name="IndexName"></param>
        public void DeleteIndex(string IndexName)
        {
            ArgumentIsNull("IndexName", IndexName);
    
            this.table.OrderDestroy(IndexName);
        }
        public string Index
        {
            get
            {
                DBORDERINFO info = new DBORDERINFO();
                // Order info item DBOI_NAME is requested and its result read as a string; a
                // non-string result gives null.
                this.table.OrderInfo(DbfConst.DBOI_NAME, ref info);
                return info.itmResult as string;
            }
            set
            {
                if (this.table.TagList.Count == 0)
                {
                    this.table.OrderListAdd("");
                    // Setting a name on a table that still has no tags after loading is an error;
                    // setting null or empty only clears the order.
                    if (this.table.TagList.Count == 0 && !string.IsNullOrEmpty(value))
                    {
                        throw new DbfException(DbfErrorMessage.TableHasNoIndexOrderSet);
                    }
                }
                this.table.SetOrderTo(string.IsNullOrEmpty(value) ? null : value);    
            }
        }
        public void SetIndex(int IndexNumber)
        {
            this.table.SetOrderTo(IndexNumber);
        }
        public bool Seek(object eExpression)
        {
            return this.table.Seek(eExpression);
        }
        public void Reindex()
        {
            this.table.Reindex();
        }
        public void ReindexRediscoverExclusive()
        {
            bool shared = this.table.fShared;
            bool Readonly = this.table.fReadonly;
            string fileName = this.FileName;

            // Musi se zavrit a znova otevrit univerzalne taj va pro opetovne
            // pouziti
            this.table.Close();
          
            try
            {
                DbfFptCdxTable table = new DbfFptCdxTable();
                try
                {
                    table.Open(fileName, false, false);
                    table.OrderListAdd("");
                    table.Reindex();
                }
                finally
                {
                    table.Close();
                }
            }
            finally
            {
                // The recordset reopens in its old mode, even when the reindex failed.
                this.table.Open(fileName, shared, Readonly);
            }
        }

        public void AddIndexFile(string FileName)
        {
            ArgumentIsNull("IndexName", FileName);

            this.table.OrderListAdd(FileName);
        }

        /// <summary>
        /// Order, klic a index.
        /// Offset of klic at index from klice at cursor Postition.
        /// </summary>
        public int OrdKeyNo
        {
            get
            {
                return this.table.OrdKeyNo();
            }
        }

        /// <summary>
        /// Move on record from Order and Key and Index.
        /// </summary>
        /// <param name="ulKeyNo">Offset from position of cursor to next position.</param>
        public void OrdKeyGoto(int ulKeyNo)
        {
            this.table.OrdKeyGoto((uint)ulKeyNo);
        }

        /// <summary>
        /// Total records count at Index  
        /// </summary>
        public int OrdKeyCount
        {
            get
            {
                return this.table.OrdKeyCount();
            }
        }
        /// <summary>
        /// Locate the first record statisfying the specified condition.
        /// </summary>
        /// <param name="ForCondition"> A character expression that evaluates to a value of type Boolean. An expression based on the idexing xpression can be used to optimize the pLocate. </param>
        /// <returns>Return the first record statisfying the specified condition.</returns>
        public bool Locate(string ForCondition)
        {
            ArgumentIsNull("ForCondition", ForCondition);

            return this.table.Locate(ForCondition);
        }

        /// <summary>
        /// Continue last Locate operation.
        /// </summary>
        /// <returns>Return true if operation Continue is successfull.</returns>
        public bool Continue()
        {
            return this.table.Continue();
        }

        /// <summary>
        /// Result of last Locate or Continue operation.
        /// </summary>
        public bool Found
        {
            get
            {
                return this.table.Found;
            }
        }
        #endregion Indexy

        #region Filter
        /// <summary>
        /// Filter text.
        /// </summary>
        public string Filter
        {
            get { return this.table.FilterText(); }
            set { this.table.SetFilter(value); }
        }
        /// <summary>
        /// Evaluate expression value.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns>VAlue</returns>
        public object Eval(string expression)
        {
            ArgumentIsNull("expression", expression);
            return this.table.Eval(expression);
        }
        #endregion Filter

        /// <summary>
        /// Active record is deleted.
        /// </summary>
        public bool Deleted
        {
            get { return this.table.Deleted(); }
        }

        /// <summary>
        /// Return DataTable
        /// </summary>
        /// <param name="dbfTable">Full path to dbf file</param>
        /// <param name="forExpression">For condition, can be null or empty.</param>
        /// <param name="indexName">Index name, can be null or empty.</param>
        /// <returns>Ne DataTable</returns>
        public static DataTable GetDataTable(string dbfTable, string forExpression, string indexName)
        {
            DataTable dt = null;

            // Opened shared and read-only; deleted records are hidden only after the columns are
            // built.
            using (DbfRecordset dbfRecordset = new DbfRecordset(dbfTable, true, true))
            {
                dt = CreateDataTable(dbfRecordset);
                dbfRecordset.ShowDeletedRecord = false;
                // Nastaveni indexu
                if (!string.IsNullOrEmpty(indexName)) dbfRecordset.Index = indexName;


                dbfRecordset.MoveFirst();
                bool lastEval;
                bool forExpressionIsAbsent = string.IsNullOrEmpty(forExpression);
                while (!dbfRecordset.Eof)
                {
                    // Celkove vraceni hodnoty, pokud podminka neni vyhodnocena nebo je true, pak je OK.
                    lastEval = forExpressionIsAbsent ||
                               ((bool)dbfRecordset.Eval(forExpression));

                    // Pokud je OK, pak gennerate
                    if (lastEval)
                    {
                        // Values are trimmed and ordered as Fields, matching the columns made in
                        // CreateDataTable.
                        dt.Rows.Add(dbfRecordset.Values);
                    }
                    // Move next record
                    dbfRecordset.MoveNext();
                }
                dbfRecordset.Close();
            }
            return dt;
        }

        private static DataTable CreateDataTable(DbfRecordset dbf)
        {
            DataTable dataTable = new DataTable(System.IO.Path.GetFileNameWithoutExtension(dbf.FileName));
            // Create columns
            for (int j = 0; j < dbf.Fields.Count; j++)
            {
                DbfFieldInfo fi = dbf.Fields[j];
                // Column names keep the first letter and lower-case the rest: COMPANY becomes
                // Company. An empty field name throws.
                string columnName = fi.Name.Substring(0, 1) + fi.Name.Substring(1).ToLower();
                DataColumn dataColumn = new DataColumn(columnName);
                dataColumn.Caption = columnName;
                dataColumn.DataType = fi.GetSharpType;
                dataTable.Columns.Add(dataColumn);
            }
            return dataTable;
        }
        #endregion Run-Time

        #region Table
        /// <summary>
        /// Pack current databse table.
        /// </summary>
        public void Pack()
        {
            this.table.Pack();
        }
        /// <summary>
        /// Pack opened current table.
        /// At the first the current databse table is closed and discovery
        /// if database is open as exclusive. If database is open as exclusive
        /// pack is process. If not, database is closed and reopen as exclusive.
        /// Next operation pack is done and database is opened as a original state 
        /// (shared or not, readonly or not).
        /// </summary>
        /// <exception cref="DbfException">If fail pack. Shared state and Readonly
        /// state is not modified.</exception>
        public void PackRediscoverExclusive()
        {
            // Set-up
            bool shared = this.table.fShared;
            bool Readonly = this.table.fReadonly;
            string fileName = this.FileName;

            // Musi se zavrit a znova otevrit univerzalne taj va pro opetovne
            // pouziti
            this.table.Close();

            try
            {
                DbfFptCdxTable table = new DbfFptCdxTable();
                try
                {
                    table.Open(fileName, false, false);
                    table.OrderListAdd("");
                    table.Pack();
                }
                finally
                {
                    table.Close();
                }
            }
            finally
            {
                this.table.Open(fileName, shared, Readonly);
            }
        }
        /// <summary>
        /// Zap current databse table.
        /// </summary>
        public void Zap()
        {
            this.table.Zap();
        }
        /// <summary>
        /// Zap opened current table.
        /// At the first the current databse table is closed and discovery
        /// if database is open as exclusive. If database is open as exclusive
        /// zap is process. If not, database is closed and reopen as exclusive.
        /// Next operation pack is done and database is opened as a original state 
        /// (shared or not, readonly or not).
        /// </summary>
        /// <exception cref="DbfException">If fail pack. Shared state and Readonly
        /// state is not modified.</exception>
        public void ZapRediscoverExclusive()
        {
            // Set-up
            bool shared = this.table.fShared;
            bool Readonly = this.table.fReadonly;
            string fileName = this.FileName;

            // Musi se zavrit a znova otevrit univerzalne taj va pro opetovne
            // pouziti
            this.table.Close();
            
            try
            {
                DbfFptCdxTable table = new DbfFptCdxTable();
                try
                {
                    table.Open(fileName, false, false);
                    table.OrderListAdd("");
                    table.Zap();
                }
                finally
                {
                    table.Close();
                }
            }
            finally
            {
                this.table.Open(fileName, shared, Readonly);
            }
        }
        /// <summary>
        /// Run event for all records at database.
        /// </summary>
        public void ForEach(DbfEvalEventHandler dbEvalEvent)
        {
            ForEach(dbEvalEvent, null);
        }
        /// <summary>
        /// Run event for all records at database.
        /// </summary>
        /// <param name="dbEvalEvent"></param>
        /// <param name="filter"></param>
        public void ForEach(DbfEvalEventHandler dbEvalEvent, string filter)
        {
            bool havefilter = !string.IsNullOrEmpty(filter);
            // The cursor position is saved as a record number and restored afterwards, even if the
            // handler stopped the loop early.
            int index = this.AbsolutePosition;
            string oldFilter;
            // Filter
            if (havefilter)
            {
                oldFilter = this.Filter;
                this.Filter = filter;
            }
            else
            {
                oldFilter = null;
            }
            // Move to first record
            this.MoveFirst();
            // Loop
            while (!Eof)
            {
                // The handler returns false to end the loop; an exception here skips restoring the
                // filter and position.
                if (!dbEvalEvent(this)) break;
                MoveNext();
            }
            // Reset filter
            if (havefilter) this.Filter = oldFilter;
            // Set actual record
            this.Move(index);
        }
        /// <summary>
        /// Operation close current relation 
        /// </summary>
        public void ClearRelation()
        {
            this.table.ClearRel();
        }
        /// <summary>
        /// Create new relation
        /// </summary>
        /// <param name="ChildRecordset"></param>
        /// <param name="Expresion"></param>
        public void SetRelation(IDbfRecordset ChildRecordset, string Expresion)
        {
            ArgumentIsNull("ChildRecordset", ChildRecordset);
            ArgumentIsNull("Expresion", Expresion);

            // Only DbfRecordset children work, because the cast needs the inner table; other
            // implementations throw InvalidCastException.
            DbfRecordset childRecordset = (DbfRecordset)ChildRecordset;
            this.table.SetRelation(childRecordset.table, Expresion, null, null, false);
        }
        /// <summary>
        /// Create new relation
        /// </summary>
        /// <param name="ChildRecordset"></param>
        /// <param name="Expresion"></param>
        /// <param name="Scoped"></param>
        public void SetRelation(IDbfRecordset ChildRecordset, string Expresion, bool Scoped)
        {
            ArgumentIsNull("ChildRecordset", ChildRecordset);
            ArgumentIsNull("Expresion", Expresion);

            DbfRecordset childRecordset = (DbfRecordset)ChildRecordset;
            this.table.SetRelation(childRecordset.table, Expresion, null, null, Scoped);
        }
        #region Implements_of_IDisposable_Members
        /// <summary>
        /// Releases the resources used by the DbfTable class.
        /// </summary>
        public void Dispose()
        {
            if (!this._Disposed)
            {
                // The flag is set before Close so a second Dispose does nothing.
                this._Disposed = true;
                this.Close();
            }
        }
        #endregion Implements_of_IDisposable_Members
        /// <summary>
        /// Return position of index with the name (-1 = Not found).
        /// </summary>
        /// <param name="IndexName">Index name</param>
        public int GetIndexByName(string IndexName)
        {
            int result = -1;
            for (int i = 0; i < this.Indexes.Count; i++)
            {
                if (this.Indexes[i].Name.Equals(IndexName))
                {
                    result = i;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Database is open as Shared.
        /// Return if database was opened as Shared (true) or Exclusive (false).
        /// </summary>
        public bool Shared
        {
            get { return this.table.fShared; }
        }
        /// <summary>
        /// Database is open as Readonly.
        /// Return if database was opened as Readonly (true) or writable (false).
        /// </summary>
        public bool Readonly
        {
            get { return this.table.fReadonly; }
        }
        #endregion Table
        #endregion IDbfRecordset_Members
        #region Privat_data
        /// <summary>
        /// Windows DBF file.
        /// </summary>
        internal DbfFptCdxTable table;

        /// <summary>
        /// Recordset type
        /// </summary>
        private DbfRecordsetType _RecordsetType;

        /// <summary>
        /// Struct of current recordset
        /// </summary>
        private List<DbfFieldInfo> _Fields;

        /// <summary>
        /// Manegmet of tmp index
        /// </summary>		
        private string _TmpIndexFileName;

        /// <summary>
        /// Eiter of references is null, recordset is destroy.
        /// </summary>
        private bool _Disposed;

        #endregion Privat_data        
    }
}
