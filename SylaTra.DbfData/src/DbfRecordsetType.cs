/*
 * The two file-format pairs a recordset can be created for.
 */
namespace SylaTra.DbfData
{
    public enum DbfRecordsetType
    {
        DbfFptCdx = 0,
        DbfDbtNtx = 1,
        // The names frmCreateTable uses: Cdx is Dbase3NoMemo, Ntx is Dbase3Plus.
        Dbase3NoMemo = DbfFptCdx,
        Dbase3Plus = DbfDbtNtx
    }
}
