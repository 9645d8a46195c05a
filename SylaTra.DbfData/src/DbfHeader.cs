/*
 * In-memory form of a DBF table header. DbfHeaderSize gives the 32-byte header size, and the
 * public fields hold version, date, record count, header and record lengths, flags and code page.
 * The reserved byte arrays are created on first get with lengths 2, 12 and 2, so a reader gets a
 * zero-filled buffer of that size unless a setter replaced it.
 */
using System;
namespace SylaTra.DbfData
{
    internal class DbfHeader
    {
        public const int DbfHeaderSize = 32;

        public int Version;
        public int Year;
        public int Month;
        public int Day;
        public UInt32 RecCount;
        public UInt32 HeaderLen;
        public UInt32 RecordLen;
        byte[] _Reserved1;
        public UInt32 Transaction;
        public UInt32 Encrypted;
        byte[] _Reserved2;
        public int HasTags;
        public byte CodePage;
        byte[] _Reserved3;

        public byte[] Reserved1 { get { if (_Reserved1 == null) _Reserved1 = new byte[2]; return _Reserved1; } set { _Reserved1 = value; } }
        public byte[] Reserved2 { get { if (_Reserved2 == null) _Reserved2 = new byte[12]; return _Reserved2; } set { _Reserved2 = value; } }
        public byte[] Reserved3 { get { if (_Reserved3 == null) _Reserved3 = new byte[2]; return _Reserved3; } set { _Reserved3 = value; } }
    }
}
