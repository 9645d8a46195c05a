using System.IO;

namespace SylaTra.DbfData
{
    /// <summary>
    /// A file name split into path, name and extension; FNameMerge joins them again.
    /// </summary>
    internal class FNAME
    {
        public string szPath;
        public string szName;
        public string szExtension;

        public FNAME(string szFileName)
        {
            szPath = Path.GetDirectoryName(szFileName);
            szName = Path.GetFileNameWithoutExtension(szFileName);
            szExtension = Path.GetExtension(szFileName);
        }

        public string FNameMerge()
        {
            string szFileName = szName + szExtension;
            return string.IsNullOrEmpty(szPath) ? szFileName : Path.Combine(szPath, szFileName);
        }
    }
}
