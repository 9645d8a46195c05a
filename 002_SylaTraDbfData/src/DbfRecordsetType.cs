/*
 * The two file-format pairs a recordset can be created for.
 */
namespace SylaTra.DbfData
{
    public enum DbfRecordsetType
    {
        DbfFptCdx = 0,
        DbfDbtNtx = 1
    }
}
