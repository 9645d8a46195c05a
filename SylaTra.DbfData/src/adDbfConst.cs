/*
 * Constants and enums for the table engine: lock and unlock codes with a mask, driver kinds, table
 * version numbers, date display formats and open or closed state.
 */
using System.Data.SqlClient;

namespace SylaTra.DbfData
{
    internal static class FL
    {
        public const ushort LOCK = 0;
        public const ushort UNLOCK = 1;
        public const ushort MASK = 0xff;
    }
    /// <summary>
    /// The members have fixed explicit values, so reordering them does not change any number.
    /// </summary>
    enum RddType
    {
        RDT_FULL = 1,
        RDT_TRANSFER = 2,
        RDT_HIDDEN = 0xFF
    }

    internal enum VersionDbfTable
    {
        Default = 0,
        CliperCA = 3,
        VisualFoxPro = 48
    }

    enum SetDateFormat
    {
        AMERICAN = 0,//MM/dd/yy
        ANSI,        //yy.MM.dd
        BRITISH,     //dd/MM/yy
        FRENCH,      //dd/MM/уу
        GERMAN,      //dd.MM.yy
        ITALIAN,     //dd-MM-yy
        JAPAN,       //yy/MM/dd
        TAIWAN,      //уу/MM/dd
        USA,         //MM-dd-yy
        MDY,
        DMY,
        YMD,
        SHORT,
        LONG,
    }

    /// <summary>
    /// Closed is zero, so an uninitialised StateEnum reads as Closed.
    /// </summary>
    public enum StateEnum
    {
        Closed = 0,
        Open = 1
    }
}
