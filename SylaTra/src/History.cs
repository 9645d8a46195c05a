/*
 * Keeps a per-machine list of file locations in a DataSet holding one "files" table with a single
 * "location" string column, stored as XML in the local application data folder. Open loads that
 * XML once per process, or builds the table and writes it when the file or its tables are absent.
 * GetRecentFiles, SaveFile and DeleteFile each call Open first. SaveFile and DeleteFile write the
 * whole DataSet back through Save after each change and set Changed.
 */
namespace SylaTra
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;

    class History
    {
        public static string AppPath;
        public static string XmlFile;
        public static DataSet _dsHistory = new DataSet("history");
        private static bool Opened;
        public static bool Changed;

        public static DataTable FilesTable
        {
            get { return _dsHistory.Tables["files"]; }
        }

        private static string Path
        {
            get
            {
                return System.Environment.GetFolderPath(
                    System.Environment.SpecialFolder.LocalApplicationData) + "\\";
            }
        }

        private static void Open()
        {
            if (Opened == true)
                return;

            // The machine name keys the file, so a machine named PC1 reads and writes
            // "PC1_history.xml" directly under the folder that Path ends with a backslash.
            XmlFile = Path + System.Environment.MachineName + "_history.xml";

            if (File.Exists(XmlFile) && !Opened)
            {
                _dsHistory.ReadXml(XmlFile);
                // A readable file with no tables leaves the DataSet empty, so the table is added
                // here and the file rewritten.
                if (_dsHistory.Tables.Count == 0)
                {
                    AddTableHistory(_dsHistory);
                }
            }
            else //no exist file
            {
                AddTableHistory(_dsHistory);
            }

            Opened = true;
        }

        private static void AddTableHistory(DataSet ds)
        {
            DataTable dt = new DataTable("files");
            dt.Columns.Add("location", typeof(string));

            ds.Tables.Add(dt);
            // XmlFile is already set by Open when this runs, so the new empty table is written out
            // at once.
            Save();
        }

        public static List<string> GetRecentFiles()
        {
            Open();
            DataTable dt = _dsHistory.Tables["files"];
            // Callers get null rather than an empty list when there is no table or no rows.
            if (dt == null || dt.Rows.Count == 0) return null;

            List<string> files = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                files.Add(dt.Rows[i]["location"].ToString());
            }

            return files;
        }

        public static void Save()
        {
            // A new account may not have the local application data folder yet.
            Directory.CreateDirectory(Path);
            _dsHistory.WriteXml(XmlFile);
        }

        public static void SaveFile(string file)
        {
            Open();

            DataTable dt = _dsHistory.Tables["files"];
            if (dt == null)
                return;

            // Single quotes are doubled for the Select filter, so O'Brien becomes 'O''Brien'. A
            // null file is matched as the empty string.
            DataRow[] row = dt.Select("location='" + (file ?? "").Replace("'", "''") + "'");

            //If exist then quit
            if (row.Length >= 1)
                return;

            //save file
            if (row.Length == 0) //no exist
            {
                DataRow newRow = dt.NewRow();
                newRow["location"] = file;
                dt.Rows.Add(newRow);
                Save();
                // Changed is only ever set to true in this class.
                Changed = true;
            }
        }

        public static void DeleteFile(string file)
        {
            Open();

            DataTable dt = _dsHistory.Tables["files"];

            DataRow[] row = dt.Select("location='" + (file ?? "").Replace("'", "''") + "'");

            if (row.Length >= 1)
            {
                // Only the first match is removed. SaveFile never adds a duplicate, so normally
                // there is just one.
                dt.Rows.Remove(row[0]);
                Save();
                Changed = true;
            }
        }
    }
}
