namespace SylaTra.DbfData
{
    /// <summary>
    /// Driver-wide settings held in RDDNODE.lpvCargo; zero or null means not set.
    /// </summary>
    internal class DbfData
    {
        public string szTableExt;
        public string szMemoExt;
        public string szPasswd;
        public string szPendingPasswd;
        public string szTrigger;
        public string szPendingTrigger;
        public int bLockType;
        public int bTableType;
        public byte bMemoType;
        public byte bMemoExtType;
        public ushort uiMemoBlockSize;
        public ushort uiDirtyRead;
    }
}
