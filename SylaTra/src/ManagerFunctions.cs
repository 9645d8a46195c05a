using System;
using System.Data;

namespace SylaTra
{
    /// <summary>
    /// The function tree of ucFilterAssist: groups (IdParent 0) and the functions of each group,
    /// read from the DbfFunctions resource the way ManagerTitles reads DbfTitles.
    /// </summary>
    public class ManagerFunctions
    {
        public static DataTable GetTableFunctions()
        {
            DataTable tb = new DataTable("Functions");
            tb.Columns.Add("Id", typeof(int));
            tb.Columns.Add("IdParent", typeof(int));
            tb.Columns.Add("Name", typeof(string));
            tb.Columns.Add("Description", typeof(string));

            System.IO.Stream sr = new System.IO.MemoryStream(System.Text.Encoding.GetEncoding(1251).GetBytes(Properties.Resources.DbfFunctions));
            tb.ReadXml(sr);
            return tb;
        }
    }
}
