/*
 * Reads a database container file (itself a DBF table) and builds a list of its tables, optionally
 * with each table's fields. FillListTables filters the container to table records and decodes each
 * one's binary property blob for its relative path, comment and primary key. For each table,
 * FillFieldList opens the table's own DBF file to read its columns, then re-filters the same
 * container cursor to that table's field records and links each one to its matching column. Field
 * lookup changes the container's Filter, so every table must be listed before any fields are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SylaTra.DbfData
{
  public class DbcTableInfo
  {
    public DbcTableInfo() { }
    public DbcTableInfo(int idTable, string name, string relativePath)
    {
      IdTable = idTable;
      Name = name;
      Path = relativePath;
    }


    public override string ToString()
    {
      return Name ?? base.ToString();
    }

    public int IdTable;
    public string Name;
    public string Path;
    public string ClassInternal;
    public string Comment;
    public string RuleExpr;
    public string RuleText;
    public string InsertTrigger;
    public string UpdateTrigger;
    public string DeleteTrigger;

    public string PrimaryKey;

    public List<DbcFieldInfo> Fields = new List<DbcFieldInfo>();
  }

  public class DbcFieldInfo
  {
    public DbcFieldInfo() { }

    public DbcFieldInfo(int idField, string fullName)
    {
      IdField = idField;
      FullName = fullName;
    }

    /// <summary>
    /// Name padded with spaces to ten characters, or empty when FullName is null; used in property
    /// error messages.
    /// </summary>
    public string DbfFieldName
    {
      get
      {
        return FullName == null ? "" : FullName.PadRight(10);
      }
    }

    public override string ToString()
    {
      return FullName ?? base.ToString();
    }

    public int IdField;
    public string FullName;
    public string Comment;
    public string RuleExpr;
    public string RuleText;
    public string DefaultValue;
    public string UpdateName;
    public string KeyField;
    public string UpdaTableField;
    public string Caption;
    public string TimeStampInternal;
    public string DataType;

    /// <summary>
    /// The matching column of the table's own DBF file, set by GetDbfField.
    /// </summary>
    internal DbfFieldInfo Field;
  }


  public class FoxDbc
  {

    /// <summary>
    /// Lists tables only, leaving each Fields list empty, sorted case-insensitively by name.
    /// </summary>
    public static List<DbcTableInfo> GetDbcTablesInfo(string fullDbcPath)
    {
      var tableList = new List<DbcTableInfo>();
      using (var dbc = new DbfRecordset(fullDbcPath, true, true))
      {
        FillListTables(dbc, tableList);
        tableList.Sort(CompareTablesByName);
        dbc.Close();
      }
      return tableList;
    }

    /// <summary>
    /// Lists tables with their fields, in the container's record order; a field with no matching
    /// column in its table file throws DbfException.
    /// </summary>
    public static List<DbcTableInfo> GetDbcInfo(string fullDbcPath)
    {
      var tableList = new List<DbcTableInfo>();
      using (var dbc = new DbfRecordset(fullDbcPath, true, true))
      {
        FillListTables(dbc, tableList);
        FillFieldsForTables(fullDbcPath, dbc, tableList);
        dbc.Close();

      }
      return tableList;
    }


    /// <summary>
    /// Null names sort before every non-null name, and two nulls are equal.
    /// </summary>
    private static int CompareTablesByName(DbcTableInfo table1, DbcTableInfo table2)
    {
      string valueName1 = table1.Name;
      string valueName2 = table2.Name;
      if (valueName1 == null)
      {
        return valueName2 == null ? 0 : -1;
      }

      return valueName2 == null 
        ? 1 
        : String.Compare(valueName1, valueName2, true);
    }

    private static void FillFieldsForTables(string fullDbcPath, DbfRecordset dbc, List<DbcTableInfo> tablesInfo)
    {
      // Table Path values are relative to the container's folder, so C:\data\app.dbc with Path
      // cust.dbf opens C:\data\cust.dbf.
      string path = Path.GetDirectoryName(fullDbcPath) + "\\";
      for (int i = 0; i < tablesInfo.Count; i++)
      {
        FillFieldList(path, dbc, tablesInfo[i]);
      }
    }

    private static void FillFieldList(string path, DbfRecordset dbc, DbcTableInfo tableInfo)
    {
      // Cleared first so calling this again for the same table does not add its fields twice.
      tableInfo.Fields.Clear();
      
      List<DbfFieldInfo> fields;
      // The table's columns are copied and its file closed before the container cursor is moved.
      using (var tbl = new DbfRecordset(path + tableInfo.Path, true, true))
      {
        fields = new List<DbfFieldInfo>(tbl.Fields.ToArray());
        tbl.Close();
        
      }
      // Replaces the table filter left by FillListTables, keeping only field records whose
      // ParentId is this table's ObjectId.
      dbc.Filter = string.Format("ParentId={0} AND UPPER(ALLTRIM(Objecttype))=='FIELD'", tableInfo.IdTable);
      dbc.MoveFirst();
      while (!dbc.Eof)
      {
        int idObject = (int)dbc["ObjectId"];
        string name = ((string)dbc["ObjectName"]).Trim();
        byte[] prop = (byte[])dbc["Property"];
        var fldInfo = new DbcFieldInfo(idObject, name);
        // Field properties are parsed only when the blob is non-empty; otherwise they stay null.
        if( prop != null && prop.Length > 0)
          ParsFieldProperty(fldInfo, prop, dbc.Encoding);

        GetDbfField(fields, fldInfo);
        tableInfo.Fields.Add(fldInfo);
        dbc.MoveNext();
      }
    }

    private static void GetDbfField(List<DbfFieldInfo> fields, DbcFieldInfo fld)
    {
      // Padding is trimmed off again, so this only upper-cases the name, e.g. "custid" is compared
      // as "CUSTID".
      string name = fld.FullName.PadRight(10).ToUpper().Trim();
      for (int i = 0; i < fields.Count; i++)
      {
        if (name == fields[i].Name)
        {
          fld.Field = fields[i];
          return;
        }
      }
      throw new DbfException(String.Format("Field not found '{0}'", name));
    }

    private static void ParsFieldProperty(DbcFieldInfo fld, byte[] buf, Encoding encoding)
    {
      BitConverter.ToInt32(buf, 0);
      // After the four-byte header, each segment is a two-byte marker (0 ends the list, 1
      // continues, any other value throws), one type byte, then the value.
      int i = 4;
      while (i < buf.Length)
      {
        int idSeg = BitConverter.ToInt16(buf, i);
        if (idSeg == 0)
          return;

        if (idSeg != 1)
          throw new DbfException(String.Format("Error field property '{0}'.", fld.DbfFieldName));

        i += 2;

        // Any type code not listed throws DbfNotImplementedException.
        byte propsT = buf[i++];
        switch (propsT)
        {
          case 7:
            fld.Comment = GetStringProperty(buf, ref i, encoding);
            break;
          case 9:
            fld.RuleExpr = GetStringProperty(buf, ref i, encoding);
            break;
          case 10:
            fld.RuleText = GetStringProperty(buf, ref i, encoding);
            break;
          case 11:
            fld.DefaultValue = GetStringProperty(buf, ref i, encoding);
            break;
          case 35:
            fld.UpdateName = GetStringProperty(buf, ref i, encoding);
            break;
          case 45:
            fld.UpdaTableField = GetStringProperty(buf, ref i, encoding);
            break;
          case 56:
            fld.Caption = GetStringProperty(buf, ref i, encoding);
            break;

          default:
            throw new DbfNotImplementedException(propsT.ToString());
        }
      }
    }

    /// <summary>
    /// Every table record's property blob is parsed, and ParseTableProperty throws when it is
    /// shorter than six bytes.
    /// </summary>
    private static void FillListTables(DbfRecordset dbc, List<DbcTableInfo> tablesInfo)
    {
      dbc.Filter = "UPPER(ALLTRIM(Objecttype))=='TABLE'";
      dbc.MoveFirst();
      while (!dbc.Eof)
      {
        int idObject = (int)dbc["ObjectId"];
        string name = ((string)dbc["ObjectName"]).Trim();
        byte[] prop = (byte[])dbc["Property"];
        var tbInfo = new DbcTableInfo(idObject, name, null);
        ParseTableProperty(tbInfo, prop, dbc.Encoding);
        tablesInfo.Add(tbInfo);
        dbc.MoveNext();
      }
    }

    private static void ParseTableProperty(DbcTableInfo tbInfo, byte[] buf, Encoding encoding)
    {
      // Six bytes cover the four-byte header and the first two-byte segment marker.
      if(buf.Length < 6)
        throw new DbfException("Error property length.");

      BitConverter.ToInt32(buf, 0);
      int i = 4;
      while (i < buf.Length)
      {
        int idSeg = BitConverter.ToInt16(buf, i);
        if (idSeg == 0)
          return;

        if (idSeg != 1)
          throw new DbfException(String.Format("Error field property {0}.", tbInfo.Name));

        i += 2;
        byte propsT = buf[i++];
        switch (propsT)
        {
          case 1:
            tbInfo.Path = GetStringProperty(buf, ref i, encoding);
            break;
          case 7:
            tbInfo.Comment = GetStringProperty(buf, ref i, encoding);
            break;
          case 2:
            // A type-2 value is skipped as five bytes and not stored.
            i += 5;
            break;
          case 20:
            tbInfo.PrimaryKey = GetStringProperty(buf, ref i, encoding);
            break;
          default:
            throw new DbfNotImplementedException(propsT.ToString());
        }
      }
    }

    /// <summary>
    /// Decodes bytes from index up to the next zero byte, then moves index past that zero and four
    /// more bytes; e.g. "ab" followed by a zero at index 10 returns "ab", and index goes from 12 to
    /// 17.
    /// </summary>
    private static string GetStringProperty(byte[] buf, ref int index, Encoding encoding)
    {
      int from = index;
      while (buf[index] != 0) index++;
      string s = encoding.GetString(buf, from, index - from);

      index += 5;
      return s;
    }
  }
}
