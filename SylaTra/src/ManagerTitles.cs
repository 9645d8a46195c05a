/*
 * Supplies display text and tooltip text for user-interface commands, looked up by a command key
 * in an XML resource. The resource text is read once, on first access, into a three-column string
 * table that is cached in a static field. Each public property passes its fixed key to GetTitle,
 * which finds the matching row and returns a new TitleItem built from it. An unknown key throws an
 * exception.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace SylaTra
{
    public class ManagerTitles
    {
        public const string colDescription = "Description";
        public const string colId = "Id";
        public const string colTooltiptext = "Tooltiptext";

        static DataTable _tbTitles;
        static DataTable tbTitles
        {
            get {
                if (_tbTitles == null) _tbTitles = GetTableTitles();
                return _tbTitles;
            }
        }

        static DataTable GetTableTitles()
        {
            DataTable tb = GetStructTable();

            // ReadXml reads from a stream, so the resource string is first converted to code page
            // 1251 bytes.
            System.IO.Stream sr = new System.IO.MemoryStream(System.Text.Encoding.GetEncoding(1251).GetBytes(Properties.Resources.DbfTitles));

            // Rows are loaded into the columns defined beforehand, which are matched by name: Id,
            // Description and Tooltiptext.
            tb.ReadXml(sr);
            return tb;
        }

        /// <summary>
        /// Builds the empty table that ReadXml fills, named Titles so that it matches the table
        /// name in the resource.
        /// </summary>
        static DataTable GetStructTable()
        {
            DataTable tb = new DataTable("Titles");

            DataColumn col = new DataColumn(colId, typeof(string));
            tb.Columns.Add(col);

            col = new DataColumn(colDescription, typeof(string));
            tb.Columns.Add(col);

            col = new DataColumn(colTooltiptext, typeof(string));
            tb.Columns.Add(col);

            return tb;
        }


        static TitleItem GetTitle(string id)
        {
            // The filter is built from the key, so a call with cmdExit selects rows where
            // Id='cmdExit'.
            DataRow[] rr = tbTitles.Select("Id='" + id + "'");
            // If no row matches, the exception message is "Not " followed by the key, for example
            // "Not cmdExit". When keys are duplicated, only the first matching row is used.
            if (rr.Length == 0) throw new Exception("Not "+id);
            TitleItem ti = new TitleItem() { Description = rr[0][colDescription].ToString(), ToolTiptext = rr[0][colTooltiptext].ToString() };
            return ti;
        }


        /// <summary>
        /// Each read of a property runs a new lookup and creates a new TitleItem. The key string
        /// must match an Id in the resource exactly.
        /// </summary>
        public static TitleItem cmdExit { get { return GetTitle("cmdExit"); } }
        public static TitleItem cmdCreateTable { get { return GetTitle("cmdCreateTable"); } }
        public static TitleItem cmdOpenTable { get { return GetTitle("cmdOpenTable"); } }
        public static TitleItem cmdAddRecord { get { return GetTitle("cmdAddRecord"); } }
        public static TitleItem cmdDeleteRecord { get { return GetTitle("cmdDeleteRecord"); } }
        public static TitleItem cmdEditRecord { get { return GetTitle("cmdEditRecord"); } }
        public static TitleItem cmdAddIndex { get { return GetTitle("cmdAddIndex"); } }
        public static TitleItem cmdDeleteIndex { get { return GetTitle("cmdDeleteIndex"); } }
        public static TitleItem cmdEditIndex { get { return GetTitle("cmdEditIndex"); } }
        public static TitleItem cmdFilter { get { return GetTitle("cmdFilter"); } }
        public static TitleItem cmdPrintData { get { return GetTitle("cmdPrintData"); } }
        public static TitleItem cmdRefresh { get { return GetTitle("cmdRefresh"); } }
        public static TitleItem cmdReBuildIndexs { get { return GetTitle("cmdReBuildIndexs"); } }
        public static TitleItem cmdPack { get { return GetTitle("cmdPack"); } }
        public static TitleItem cmdZap { get { return GetTitle("cmdZap"); } }
        public static TitleItem cmdRecoveryRecord { get { return GetTitle("cmdRecoveryRecord"); } }
        public static TitleItem cmdColumns { get { return GetTitle("cmdColumns"); } }
        public static TitleItem cmdHelp { get { return GetTitle("cmdHelp"); } }
        public static TitleItem cmdAbout { get { return GetTitle("cmdAbout"); } }

        public static TitleItem cmdRefreshFiles { get { return GetTitle("cmdRefreshFiles"); } }
        public static TitleItem cmdEditRecentFilesList { get { return GetTitle("cmdEditRecentFilesList"); } }
        public static TitleItem cmdViewFile { get { return GetTitle("cmdViewFile"); } }
        public static TitleItem cmdDeleteFile { get { return GetTitle("cmdDeleteFile"); } }
        public static TitleItem cmdOptions { get { return GetTitle("cmdOptions"); } }

        /// <summary>
        /// Holds the two texts copied from a row. The Id itself is not kept.
        /// </summary>
        public class TitleItem
        {
            public string ToolTiptext { get; set; }
            public string Description { get; set; }
        }
    }
}
