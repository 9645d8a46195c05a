using System;
namespace SylaTra.DbfData
{
  /// <summary>
  /// Describes one table column: name, type, length, decimals and flags, with the type kept both as
  /// an enum and as its single type letter.
  /// </summary>
  public class DbfFieldInfo
  {
    internal uint uiType;
    internal uint uiTypeExtended;
    /// <summary>
    /// Always set through Type, so the letter and the enum stay equal.
    /// </summary>
    internal char _InternalType;
    private DbfFieldType _Type;
    private uint _Len;
    private uint _Dec;
    private DbfFieldFlags _Flags;
    private int _Step;
    internal uint uiArea;
    internal int bNullPos;
    internal int bVarPos;
    private String _Name;
    public DbfFieldInfo()
    {
    }
    public DbfFieldInfo(string fieldName, DbfFieldType dbfType, int len)
    {
      // Each setter below applies its own rule, so a name over 10 characters is cut and
      // upper-cased here.
      Name = fieldName;
      Type = dbfType;
      // A zero or negative len does not change Len: zero is ignored by the setter, and a negative
      // int cast to uint becomes a very large value.
      Len = (uint)len;
    }
    public DbfFieldInfo(string fieldName, DbfFieldType dbfType, int len, int dec)
    {
      Name = fieldName;
      Type = dbfType;
      Len = (uint)len;
      Dec = (uint)dec;
    }
    public DbfFieldInfo(string fieldName, char dbfType, int len)
    {
      Name = fieldName;
      InternalType = dbfType;
      Len = (uint)len;
    }
    public DbfFieldInfo(string fieldName, char dbfType, int len, int dec)
    {
      Name = fieldName;
      InternalType = dbfType;
      Len = (uint)len;
      Dec = (uint)dec;
    }
    ///<summary>
    ///	Ім'я поля бази	даних		</summary>
    public string Name { get { return _Name; } set { if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("Name"); if (value.Length > 10) this._Name = value.Substring(0, 10).ToUpper(); else this._Name = value.ToUpper(); } }
    /// <summary>
    /// Setting the letter goes through Type, which casts the char straight to the enum, so the enum
    /// values must equal the type letters.
    /// </summary>
    internal char InternalType { get { return _InternalType; } set { Type = (DbfFieldType)value; } }
    ///<summary>
    ///	Тип поля бази даних		</summary>
    public DbfFieldType Type
    {
      get { return _Type; }
      set
      {
        // Both fields change together, so InternalType never differs from Type.
        if (_Type != value)
        {
          _Type = value;
          _InternalType = (char)value;
        }
      }
    }
    ///<summary>
    ///	Тип поля бази	даних	в	термінах	Платфоми	.NET	</summary>
    public Type GetSharpType
    {
      get
      {
        Type dataType = null;
        // Maps each type letter to the .NET type that holds its values; any letter not listed
        // throws.
        switch (this.InternalType)
        {
          case 'C':
            dataType = System.Type.GetType("System.String");
            break;
          case 'N':
            // A numeric field over 9 digits or with decimals may not fit an Int32, so it maps to
            // Double. For example N(10,0) and N(5,2) give Double, N(9,0) gives Int32.
            if (Len > 9 || Dec > 0)
              dataType = System.Type.GetType("System.Double");
            else
              dataType = System.Type.GetType("System.Int32");
            break;
          case 'I':
            dataType = System.Type.GetType("System.Int32");
            break;
          case 'D':
          case 'T':
            dataType = System.Type.GetType("System.DateTime");
            break;
          case 'L':
            dataType = System.Type.GetType("System.Boolean");
            break;
          case 'M':
            // A memo holds bytes only when the Binary flag is set; otherwise it is read as text.
            if ((Flags & DbfFieldFlags.Binary) != 0)
              dataType = System.Type.GetType("System.Byte[]");
            else
              dataType = System.Type.GetType("System.String");
            break;
          case 'G':
            dataType = System.Type.GetType("System.Byte[]");
            break;
          case '8':
          case 'B':
            dataType = System.Type.GetType("System.Double");
            break;
          case '0':
            dataType = System.Type.GetType("System.Byte[]");
            break;
          case 'Y':
            dataType = System.Type.GetType("System.Decimal");
            break;
          case 'F':
            dataType = System.Type.GetType("System.Single");
            break;
          default:
            throw new DbfException(string.Format("Unknown type of '{0}'", Type));
        }
        return dataType;
      }
    }
    ///<summary>
    ///	Довжина	поля бази	даних		</summary>
    public uint Len
    {
      get { return _Len; }
      set
      {
        // Zero is ignored, so once set Len never goes back to 0; a new field keeps 0 until a
        // positive length is given.
        if (_Len != value && value > 0)
          _Len = value;
      }
    }
    ///<summary>
    ///	Довжина	дробової	частини	числових полів	бази	даних	</summary>
    public uint Dec
    {
      get { return _Dec; }
      set
      {
        if (_Dec != value)
          _Dec = value;
      }
    }
    ///<summary>
    ///	Признаки описування	структури таблиці		</summary>
    public DbfFieldFlags Flags
    {
      get { return _Flags; }
      set { _Flags = value; }
    }
    ///<summary>
    ///	Признак	того, що поле	є прихованим		</summary>
    public bool IsHidden { get { return (Flags & DbfFieldFlags.Hidden) != DbfFieldFlags.None; } }
    ///<summary>
    ///	Поділюваність	значень	поля	бази	даних	для		</summary>
    ///<remarks>	
    ///	Призначена для програмування та відображення	значень		
    ///	числових полів. Встановлюється	користувачем, якщо не задіяний словник	полів		
    ///	бази	даних.	 	</remarks>
    public int Step { get { return _Step; } set { _Step = value; } }
    ///<summary>
    ///	Признак видимості поля при відображенні бази даних на екран 	</summary>
    ///<remarks>	Призначає користувач	</remarks>		
    public bool Visible { get; set; }
    public override string ToString()
    {
      // The check guards the default constructor, where Name stays null until it is set.
      return "Name='" + (string.IsNullOrEmpty(Name) ? "" : Name) + "' Type='" + Type + "' Len=" + Len + " Dec=" + Dec;
    }
    ///<summary>
    ///	Дублює	поточний об'єкт			</summary>
    public DbfFieldInfo Clone()
    {
      // The constructor runs the Name and Len setters again, so a clone made while Len is still 0
      // keeps Len 0. The internal fields, such as uiArea and the null and var positions, and
      // Visible are not copied.
      DbfFieldInfo clone = new DbfFieldInfo(Name, Type, (int)Len, (int)Dec);
      clone.Flags = Flags;
      clone.Step = Step;
      return clone;
    }
///<summary>
///	Порівнює об'єкт з поточним	
///	</summary>
    public bool Compare(DbfFieldInfo field)
    {
      return DbfFieldInfo.Compare(this, field);
    }
///<summary>
///	Порівнює	два об'єкти		
///	</summary>
    public static bool Compare(DbfFieldInfo fieldA, DbfFieldInfo fieldB)
    {
      // Names match without regard to case, while Flags and Step are left out, so two fields that
      // differ only in flags compare equal. Both arguments must be non-null.
      return string.Compare(fieldA.Name, fieldB.Name, StringComparison.OrdinalIgnoreCase) == 0
      && (fieldA.Type == fieldB.Type)
      && (fieldA.Len == fieldB.Len)
      && (fieldA.Dec == fieldB.Dec);
    }
  }
}
