/*
 * Static byte-level helpers for moving values between byte buffers and .NET types. They cover text
 * through one shared code page, little- and big-endian integer packing, sortable double keys,
 * Julian-day dates and millisecond time-of-day, and decimal rounding and fixed-width numeric
 * formatting. The text helpers decode through cdp and cut at the first NUL, and the
 * case-insensitive compare and trimming helpers build on them. The date forms (yyyyMMdd strings,
 * packed 3-byte fields, DateTime) all convert through DateEncode and DateDecode.
 * ConvertNumericToPaddedString uses modf and DateEncode to lay numbers out in a fixed field. The
 * only static state is the cdp encoding and a constant.
 */
using System;
using System.Text;
using System.Drawing;
using global::System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaTra.DbfData
{
    internal static class rddFuncs
    {
        /// <summary>
        /// Milliseconds per second; the time encodings count milliseconds since midnight.
        /// </summary>
        private const int MilliSec = 1000;
        /// <summary>
        /// Compares the first count bytes of two arrays as unsigned values and returns -1, 0 or 1.
        /// The compare length is cut to the shorter array. If all compared bytes match but count
        /// asked for more, the array lengths decide. Example: {1,2} against {1,2,3} with count 3
        /// compares two bytes, leaves count at 1 and returns -1.
        /// </summary>
        public static int ByteCmp(byte[] b1, byte[] b2, int count)
        {

            int iRet = 0;
            int iMin = 0;
            int iCount = count;
            int iLens1 = b1.Length;
            int iLens2 = b2.Length;
            if (iLens1 < count) iCount = b1.Length;
            if (iLens2 < iCount) iCount = iLens2;
            while ((iCount > 0) && (iRet == 0))
            {
                if (b1[iMin] != b2[iMin])
                {
                    if (b1[iMin] < b2[iMin]) iRet = -1;
                    else iRet = 1;
                }
                --iCount;
                ++iMin;
                // count tracks how many requested bytes are still uncompared; it is checked after
                // the loop.
                --count;
            }
            if ((iRet == 0) && (count > 0))
            {
                if (iLens1 < iLens2) iRet = -1;
                else iRet = 1;
            }
            return iRet;
        }
        /// <summary>
        /// Upper-cases both arrays into new arrays and compares them over the common length; a tie
        /// is broken by length, so "ab" sorts before "ABC". Only the local parameters are
        /// reassigned, so the caller's arrays keep their contents.
        /// </summary>
        public static int StrICmp(byte[] b1, byte[] b2)
        {
            strUpper(ref b1);
            strUpper(ref b2);
            int l1 = b1.Length;
            int l2 = b2.Length;
            int len = l1 < l2 ? l1 : l2;
            int iRet = ByteCmp(b1, b2, len);
            if (iRet == 0 && (l1 != l2)) 
              iRet = l1 < l2 ? -1 : 1;
            return iRet;
        }
        /// <summary>
        /// Replaces the array with a new one holding the upper-cased text. Because BytesToString
        /// cuts at the first NUL, the result can be shorter than the input.
        /// </summary>
        public static void strUpper(ref byte[] szText)
        {
            string tmp = BytesToString(szText);
            szText = StringToBytes(tmp.ToUpper());
        }
        /// <summary>
        /// Same conversion as strUpper, but it returns the new array and leaves the argument
        /// variable as it was.
        /// </summary>
        public static byte[] strUpperCopy(byte[] Text)
        {
            string tmp = BytesToString(Text);
            return StringToBytes(tmp.ToUpper());
        }
        /// <summary>
        /// Decodes count bytes from offset and drops trailing NUL characters, then cuts at the
        /// first NUL left inside, so "AB\0C\0\0" yields "AB".
        /// </summary>
        public static string ToString(byte[] b, int offset, int count)
        {

            string s = cdp.GetString(b, offset, count);
            string s2 = s.TrimEnd(new char[] { (char)0 });
            int i;
            if (s2.Contains("\0"))
            {
                for (i = 0; i < s2.Length; ++i)
                {
                    if (s2[i] == 0)
                    {
                        s2 = s2.Substring(0, i);
                        break;
                    }
                }

            }
            return s2;
        }
        /// <summary>
        /// Whole-array form of ToString with the same NUL handling; strUpper and BytesStrToDouble
        /// rely on it.
        /// </summary>
        public static String BytesToString(byte[] b)
        {
            string s = cdp.GetString(b);
            string s2 = s.TrimEnd(new char[] { (char)0 });
            int i;
            if (s2.Contains("\0"))
            {
                for (i = 0; i < s2.Length; ++i)
                {
                    if (s2[i] == 0)
                    {
                        s2 = s2.Substring(0, i);
                        break;
                    }
                }

            }
            return s2;
        }
        /// <summary>
        /// Encodes with the shared cdp code page, the inverse of BytesToString apart from its NUL
        /// trimming.
        /// </summary>
        public static byte[] StringToBytes(String s)
        {
            return cdp.GetBytes(s);
        }
        /// <summary>
        /// Writes an 8-byte big-endian key whose unsigned byte order matches numeric order. For
        /// non-negative values the sign bit is flipped; for negative ones every bit is inverted.
        /// The reversal reads b[7] as the sign byte, which holds where BitConverter returns
        /// little-endian bytes. Example: 1.0 (3F F0 00…) gives BF F0 00…, and -1.0 (BF F0 00…)
        /// gives 40 0F FF…, so -1.0 sorts first. buf needs at least 8 bytes.
        /// </summary>
        public static void DoubleToIeee754(double value, byte[] buf)
        {
            byte[] b = System.BitConverter.GetBytes(value);
            if (value >= 0.0)
            {
                buf[0] = (byte)(b[7] ^ 0x80);
                buf[1] = b[6];
                buf[2] = b[5];
                buf[3] = b[4];
                buf[4] = b[3];
                buf[5] = b[2];
                buf[6] = b[1];
                buf[7] = b[0];
            }
            else
            {
                buf[0] = (byte)(b[7] ^ 0xff);
                buf[1] = (byte)(b[6] ^ 0xff);
                buf[2] = (byte)(b[5] ^ 0xff);
                buf[3] = (byte)(b[4] ^ 0xff);
                buf[4] = (byte)(b[3] ^ 0xff);
                buf[5] = (byte)(b[2] ^ 0xff);
                buf[6] = (byte)(b[1] ^ 0xff);
                buf[7] = (byte)(b[0] ^ 0xff);
            }
        }
        /// <summary>
        /// Reverses the four bytes of w, so 0x11223344 becomes 0x44332211; the PutBEUInt32
        /// overloads use it to emit big-endian order.
        /// </summary>
        public static uint GetBEUInt32(uint w)
        {
            return (w & 0xff) << 24 | (w & 0xFF00) << 8 | ((w & 0xFF0000) >> 8) | ((w & 0xff000000) >> 24);

        }
        /// <summary>
        /// Writes only the low 24 bits of w, most significant byte first at offset; the top byte is
        /// dropped.
        /// </summary>
        public static void PutBEUint24(byte[] p, int offset, uint w)
        {
            p[offset + 2] = (byte)w;
            p[offset + 1] = (byte)(w >> 8);
            p[offset] = (byte)(w >> 16);
        }
        /// <summary>
        /// Same as the offset overload with offset 0.
        /// </summary>
        public static void PutBEUint24(byte[] p, uint w)
        {
            p[2] = (byte)w;
            p[1] = (byte)(w >> 8);
            p[0] = (byte)(w >> 16);
        }
        public unsafe static void PutBEUInt32(byte* b, uint v)
        {
             // Swapping first and then storing the low byte first leaves the bytes big-endian: v =
             // 0x11223344 is stored as 11 22 33 44.
             uint tmp = GetBEUInt32(v);
             *b = (byte)(0xff & tmp);
             *(b + 1) = (byte)((0xff & (tmp >> 8)));
             *(b+ 2) = (byte)((0xff & (tmp >> 16)));
             *(b + 3) = (byte)((0xff & (tmp >> 24)));

        }
        /// <summary>
        /// Array form of the pointer overload; writes b[offset] through b[offset + 3].
        /// </summary>
        public static void PutBEUInt32(byte[] b, int offset, uint v)
        {
            uint tmp = GetBEUInt32(v);
            b[offset] = (byte)(0xff & tmp);
            b[offset + 1] = (byte)((0xff & (tmp >> 8)));
            b[offset + 2] = (byte)((0xff & (tmp >> 16)));
            b[offset + 3] = (byte)((0xff & (tmp >> 24)));

        }

        public static uint GetBEUInt32(byte[] b)
        {
             // b[0] is most significant. A high bit in b[0] makes the int shift negative, but the
             // cast to uint keeps the bit pattern.
             return (uint)((b[0] << 24) + (b[1] << 16) + (b[2] << 8) + b[3]);
        }
        public static uint GetBEUInt32(byte[] b,int offset)
        {
            return (uint)((b[offset] << 24) + (b[1 + offset] << 16) + (b[2+offset] << 8) + b[3 + offset]);
        }
        /// <summary>
        /// Assembles the bytes little-endian and then byte-swaps, which gives the same big-endian
        /// value as the array overloads.
        /// </summary>
        public unsafe static uint GetBEUInt32(byte* b)
        {
            uint tmp = (uint)((*(b + 3) << 24) + (*(b + 2) << 16) + (*(b + 1) << 8) + *b);
            return (tmp & 0xff) << 24 | (tmp & 0xFF00) << 8 | (tmp & 0xFF0000) >> 8 | (tmp & 0xff000000) >> 24;

        }

        public static uint GetBEUInt24(byte[] p)
        {
            // p[0] is most significant; there is no sign extension, so the range is 0 to 0xFFFFFF.
            return (uint)(p[2]|(p[1] << 8) |(p[0] << 16));
        }
        public static ushort GetBEUInt16(UInt16 w)
        {
            // Swaps the two bytes of w, so 0x1234 becomes 0x3412.
            return (ushort)((w & (UInt16)0xFF00) >> 8 | (w & (UInt16)0xFF) << 8);
        }
        public static uint GetLEUint32(byte[] b)
        {
            return (uint) Byte4ToInt32(b);
        }
        /// <summary>
        /// Copies the four bytes at offset into a scratch array so the zero-offset Byte4ToInt32 can
        /// read them.
        /// </summary>
        public static uint GetLEUint32(byte[] b, int offset)
        {
            byte[] b2 = new byte[4];
            for (int i = 0; i < 4; ++i)
                b2[i] = b[i + offset];
            return (uint)Byte4ToInt32(b2);
        }
        public unsafe static uint GetLEUint32(byte* b)
        {
            int v=0;
            v = (*(b+3) << 24) + (*(b + 2) << 16) + (*(b + 1) << 8) + *b;
            return (uint)v;
        }
        /// <summary>
        /// b[0] is least significant. A b[3] of 0x80 or more yields a negative int, so FF FF FF FF
        /// gives -1.
        /// </summary>
        public static int Byte4ToInt32(byte[] b)
        {
            int l = 0;
            l = (b[3] << 24) + (b[2] << 16) + (b[1] << 8) + b[0];
            return l;
        }
        public static int Byte4ToInt32(byte[] b, int offset)
        {
            return (b[offset + 3] << 24) + (b[offset + 2] << 16) + (b[offset + 1] << 8) + b[offset];
        }
        /// <summary>
        /// Takes an int and writes its bit pattern little-endian into b[0..3], so -1 becomes FF FF
        /// FF FF.
        /// </summary>
        public static void PutLEUInt32(byte[] b, int v)
        {
            Int32ToByte4(b, v);
        }
        public static void PutLEUInt32(byte[] b, int offset, int v)
        {
            Int32ToByte4(b, offset,v);

        }
        /// <summary>
        /// Reinterprets the unsigned eight-byte value as signed.
        /// </summary>
        public static long GetLEInt64(byte[] p,int offset)
        {
            return (long)(GetLEUint64(p,offset));
        }
        public static UInt64 GetLEUint64(byte[] p,int offset)
        {   
        UInt64 num ;
            // Each byte is widened to UInt64 before shifting, so shifts of 32 and more keep their
            // bits instead of wrapping as an int shift would.
            num = p[offset] + ((UInt64)p[offset + 1] << 8) + ((UInt64)p[offset + 2] << 16) + ((UInt64)p[offset + 3] << 24)
            + ((UInt64)p[offset + 4] << 32) + ((UInt64)p[offset + 5] << 40) + ((UInt64)p[offset + 6] << 48) + ((UInt64)p[offset+7] << 56);
        return num;
        }
        /// <summary>
        /// BitConverter reads in the host byte order, so this is a little-endian read only on
        /// little-endian hosts.
        /// </summary>
        public static double GetLEDouble(byte[] p, int offset) {
            return BitConverter.ToDouble(p, offset);
        }
        /// <summary>
        /// Writes eight bytes least significant first; a negative w keeps its two's-complement
        /// pattern.
        /// </summary>
        public static void PutLEUInt64(byte[] b, int offset, Int64 w)
        {
            b[offset] = (byte)w;
            b[offset + 1] = (byte)(w >> 8);
            b[offset + 2] = (byte)(w >> 16);
            b[offset + 3] = (byte)(w >> 24);
            b[offset + 4] = (byte)(w >> 32);
            b[offset + 5] = (byte)(w >> 40);
            b[offset + 6] = (byte)(w >> 48);
            b[offset + 7] = (byte)(w >> 56);
        }
        public unsafe static void PutLEUInt32(byte* b, int v)
        {
            *b = (byte)(0xff & v);
            *(b + 1) = (byte)((0xff & (v >> 8)));
            *(b + 2) = (byte)((0xff & (v >> 16)));
            *(b + 3) = (byte)((0xff & (v >> 24)));
        }
        /// <summary>
        /// Reads three bytes little-endian and sign-extends from bit 23: FF FF FF gives -1, and 00
        /// 00 80 gives -8388608.
        /// </summary>
        public static int GetLEInt24(byte[] p, int offset)
        {
            return p[offset] + (p[offset + 1] << 8) + (p[offset + 2] << 16) + (((p[offset + 2] & 0x80) != 0 ? 0xFF : 0) << 24);
        }
        /// <summary>
        /// Writes the low 24 bits of v; a negative v within the 24-bit range round-trips through
        /// GetLEInt24.
        /// </summary>
        public static void PutLEUInt24(byte[] b, int offset, int v)
        {
            b[offset] = (byte)(0xff & v);
            b[offset + 1] = (byte)((0xff & (v >> 8)));
            b[offset + 2] = (byte)((0xff & (v >> 16)));
        }
        /// <summary>
        /// Writes v least significant byte first into b[0..3]; PutLEUInt32 delegates here.
        /// </summary>
        public static void Int32ToByte4(byte[] b, int v)
        {
            b[0] = (byte)(0xff & v);
            b[1] = (byte)((0xff & (v >> 8)));
            b[2] = (byte)((0xff & (v >> 16)));
            b[3] = (byte)((0xff & (v >> 24)));
        }
        public static void Int32ToByte4(byte[] b, int offset, int v)
        {
            b[offset] = (byte)(0xff & v);
            b[offset + 1] = (byte)((0xff & (v >> 8)));
            b[offset + 2] = (byte)((0xff & (v >> 16)));
            b[offset + 3] = (byte)((0xff & (v >> 24)));
        }
        public static UInt16 GetLEUInt16(byte[] b)
        {
            return Byte2ToUInt16(b);
        }
        public static ushort GetLEUInt16(byte[] buff, int offset)
        {
            // Copies the two bytes at offset into a scratch array for the zero-offset reader.
            byte[] arr = new byte[2];
            arr[0] = buff[offset];
            arr[1] = buff[offset+1];
            return Byte2ToUInt16(arr);
        }
        public unsafe static UInt16 GetLEUInt16(byte* b)
        {
            return (ushort)((*(b + 1) << 8) + (*b));

        }
        /// <summary>
        /// b[0] is the low byte and b[1] the high byte, so 34 12 gives 0x1234.
        /// </summary>
        public static UInt16 Byte2ToUInt16(byte[] b){
            UInt16 l = 0;
            l = (UInt16)((b[1] << 8) + b[0]);
            return l;
        }
        public static ushort Byte2ToUInt16(byte[] b, int offset)
        {
            UInt16 l = 0;
            l = (UInt16)((b[offset + 1] << 8) + b[offset]);
            return l;
        }
        /// <summary>
        /// The Int16 is widened with sign extension, but only the low 16 bits are written, so -2
        /// becomes FE FF.
        /// </summary>
        public static void PutLEUint16(byte[] b, Int16 v)
        {
            Int16ToByte2(b, (int)v);
        }
        /// <summary>
        /// Copies BitConverter's eight bytes, in host order, into b starting at offset.
        /// </summary>
        public static void PutLEDouble(byte[] b, int offset, double v)
        {
            byte[]	arr = BitConverter.GetBytes(v);
            for(int i=0;i<arr.Length;i++)
                 b[i+offset]=arr[i];
        }
        public static void PutLEUint16(byte[] b,int offset, Int16 v)
        {
            Int16ToByte2(b,offset,(int)v);
        }
        /// <summary>
        /// The Int16 and UInt16 overloads both end in Int16ToByte2, so equal bit patterns produce
        /// equal bytes.
        /// </summary>
        public static void PutLEUint16(byte[] b, int offset, UInt16 v)
        {
            Int16ToByte2(b, offset, (int)v);
        }
        /// <summary>
        /// Writes the low 16 bits of v into b[0..1], least significant first.
        /// </summary>
        public static void Int16ToByte2(byte[] b, int v)
        {
            b[0] = (byte)(0xff & v);
            b[1] = (byte)((0xff & (v >> 8)));
        }
        public static void Int16ToByte2(byte[] b, int offset, int v)
        {
            b[offset] = (byte)(0xff & v);
            b[offset + 1] = (byte)(0xff & (v >> 8));
        }
      
        public static double BytesStrToDouble(byte[] b)
        {
            string s = BytesToString(b).Trim();//转字串
            if (s != "")
                return Convert.ToDouble(s); ;
            return 0;
          
        }
        public static double Bytes8ToDouble(byte[] b)
        {
            // Reads the first eight bytes as a double in host order.
            return BitConverter.ToDouble(b, 0);
        }
        /// <summary>
        /// Returns a new Length-byte array taken from SourceArray at StartIndex.
        /// </summary>
        public static byte[] ByteArrayCopy(byte[] SourceArray, int StartIndex, int Length)
        {
            byte[] tmp = new byte[Length];
            for (int i = 0; i < Length; ++i)
                tmp[i]= SourceArray[StartIndex + i];
            return tmp;
        }
        /// <summary>
        /// Copies as many leading bytes as the shorter array holds; the rest of DistArray keeps its
        /// contents.
        /// </summary>
        public static void ByteArrayCopy(byte[] SourceArray, byte[] DistArray)
        {
            int count;
            if (SourceArray.Length < DistArray.Length)
                count = SourceArray.Length;
            else
                count = DistArray.Length;
            for (int i = 0; i < count; ++i)
                DistArray[i] = SourceArray[i];
        }
        /// <summary>
        /// Scans back from the last byte past trailing spaces, then takes at most MaxLen bytes from
        /// the start. "AB  " with MaxLen 10 gives "AB", and with MaxLen 1 gives "A". Only byte 0x20
        /// counts as padding; NUL bytes are kept.
        /// </summary>
        public static byte[] strncpyTrim(byte[] source, int MaxLen)
        {
            int index = source.Length - 1;
            while (source[index] == (byte)' ')
                --index;
            ++index;

            if (index > MaxLen)
                index = MaxLen;
            return ByteArrayCopy(source, 0, index);   //去除尾部空格，且拷贝指定长度
        }
        public static byte[] strncpyUpperTrim(byte[] source, int MaxLen)
        {
            // Trims first, then upper-cases; the upper-casing can shorten the result further at a
            // NUL.
            byte[] tmp = strncpyTrim(source, MaxLen);
            strUpper(ref tmp);
            return tmp;
        }
        /// <summary>
        /// Fills the first Len bytes with c; ConvertNumericToPaddedString uses it to pad fields
        /// with spaces and '*'.
        /// </summary>
        public static void MemSet(byte[] b,byte c,int Len)
        {
            for (int i = 0; i < Len; ++i)
                b[i] = c;
        }
        /// <summary>
        /// Fills Len bytes starting at offset.
        /// </summary>
        public static void MemSet(byte[] b,int offset, byte c, int Len)
        {
            int i = 1;
            int index = offset;
            while (i <= Len)
            {
                b[index] = c;
                i++;
                index++;
            }      
        }
        public unsafe static void MemSet(byte* pDest, byte c, int count)
        {
            for (uint i = 0; i < count; ++i)
            {
                pDest[i] = c;
            }
        }
        /// <summary>
        /// Copies forward one byte at a time; the caller must make sure count bytes are valid at
        /// both pointers.
        /// </summary>
        public unsafe static void MemCpy(byte* pDest, byte* pSrc, int count)
        {
            for (int i = 0; i < count; i++)
            {
                pDest[i] = pSrc[i];
            }  
        }
        /// <summary>
        /// Copies count bytes into a zeroed 8-byte buffer and reads it in host order, so bytes past
        /// count stay zero.
        /// </summary>
        public static double ToDouble(byte[] pSrc, int offset,int count)
        {
            byte[] arr1 = new byte[8];
            int i;
            for (i = 0; i < count; i++)        //原值
            {
                arr1[i] = pSrc[offset + i];
            }
            return BitConverter.ToDouble(arr1, 0);
        }

        /// <summary>
        /// Little-endian read of 2, 3 or 4 bytes. The 2- and 3-byte values are not sign-extended
        /// (FF FF gives 65535), and any other count throws DbfException.
        /// </summary>
        public static int _ToInt(byte[] b, int offset, int count)
        {
            int value = 0;
            switch(count)
            {
                case 2:
                    value = (b[offset + 1] << 8) + b[offset];
                    break;
                case 3:
                    value = (b[offset + 2] << 16) + (b[offset + 1] << 8) + b[offset];
                    break;
                case 4:
                    value = (b[offset + 3] << 24) + (b[offset + 2] << 16) + (b[offset +1] << 8) + b[offset];
                    break;
                default:
                     throw new DbfException(string.Format("Bad parameter count={0}.",count));
            }
            return value;
        }

        /// <summary>
        /// Big-endian read of 2 or 4 bytes; a count of 3 takes the same exception path as any other
        /// count. A 2-byte value is not sign-extended.
        /// </summary>
        public static int ToIntBE(byte[] p, int offset, int count)
        {
            int value ;
            switch (count)
            {
                case 2:
                    value = p[offset] << 8 | p[offset + 1];
                    break;
                case 4:
                    value = p[offset] << 24 | p[offset + 1] << 16 | p[offset + 2] << 8 | p[offset + 3];
                    break;
                case 3:
                default:
                    throw new DbfException(string.Format("Bad parameter count={0}.", count));

            }
            return value;
        }
        /// <summary>
        /// Unsigned variant of ToIntBE; casting each byte to uint before shifting keeps a set top
        /// bit as a large positive value.
        /// </summary>
        public static uint ToUIntBE(byte[] p, int offset, int count)
        {
            uint value;
            switch (count)
            {
                case 2:
                    value = (uint)p[offset] << 8 | p[offset + 1];
                    break;
                case 4:
                    value = (uint)p[offset] << 24 | (uint)p[offset + 1] << 16 | (uint)p[offset + 2] << 8 | p[offset + 3];
                    break;
                case 3:
                default:
                    throw new DbfException(string.Format("Bad parameter count={0}.", count));

            }
            return value;
        }

        /// <summary>
        /// Big-endian read of eight bytes: the first four are the high 32 bits.
        /// </summary>
        public static UInt64 ToUInt64(byte[] p, int offset)
        {
            UInt64 j;
            // Example: 00 00 00 01 00 00 00 02 gives 0x0000000100000002.
            j = ((UInt64)ToUIntBE(p, offset, 4) << 32) | ToUIntBE(p, offset + 4, 4);
            return j;
        }


        /// <summary>
        /// Reads the local clock once, so date and time come from the same instant. The date is the
        /// Julian day number and the time is milliseconds since midnight, so 13:45:30.250 gives
        /// 49530250.
        /// </summary>
        public static void DateTimeStamp(out int plJulian,out int plMilliSec)
        {
            System.DateTime dt;
            dt = DateTime.Now;//获得当前日期时间
            plJulian = DateEncode(dt.Year, dt.Month,dt.Day );
            plMilliSec = ((dt.Hour * 60 + dt.Minute) * 60 + dt.Second) * MilliSec + dt.Millisecond;
        }


        /// <summary>
        /// 把yyyyMMdd 转化成long
        /// </summary>
        /// <param name="iYear"></param>
        /// <param name="iMonth"></param>
        /// <param name="iDay"></param>
        /// <returns></returns>
        public static int DateEncode(System.DateTime dt)
        {
            // Uses only the date part of dt; the time of day is ignored.
            return DateEncode(dt.Year, dt.Month, dt.Day);
        }
        /// <summary>
        /// Returns the Julian day number of a Gregorian date, or 0 when the year is outside
        /// 0..9999, the month outside 1..12 or the day invalid for the month. February 29 passes
        /// only in years divisible by 4 and not by 100 unless by 400. Example (2000, 1, 1): i = -1,
        /// 6799*1461/4 = 2483334, 11*367/12 = 336 and 6899/100*3/4 = 51, so 2483334 + 336 - 51 + 1
        /// - 32075 = 2451545.
        /// </summary>
        public static int DateEncode(int iYear, int iMonth, int iDay)
        {
            if (iYear >= 0 && iYear <= 9999 && iMonth >= 1 && iMonth <= 12 && iDay >= 1)
            {
                int[] daysInMonth = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

                if ((iDay <= daysInMonth[(iMonth - 1)]) || (((iDay == 29) && (iMonth == 2)) && (((iYear & 3) == 0) && ((iYear % 100 != 0) || (iYear % 400 == 0)))))
                {
                    // For January and February i is -1. This counts them with the previous year
                    // and adds 12 to the month term, so the counted year starts in March and the
                    // leap day falls at its end.
                    int i = (iMonth < 3) ? -1 : 0;
                    return ((((i + 4800) + iYear) * 1461) / 4 + (iMonth - 2 - (i * 12)) * 367 / 12 - ((4900 + i) + iYear) / 100 * 3 / 4) + iDay - 32075;
                }
            }
            return 0;
        }
        /// <summary>
        /// Combines DateDecode and TimeDecode. The DateTime constructor throws
        /// ArgumentOutOfRangeException when the decoded year is below 1, as for a date value of 0,
        /// which decodes to year -4713. A time of 0 or less gives 00:00:00.
        /// </summary>
        public static System.DateTime ToDateTime(int date, int time)
        {
            int year= 0;
            int month= 0;
            int day = 0;
            DateDecode(date, ref year, ref month, ref day);
            int hour = 0;
            int minute=0;
            int seconds = 0;
            TimeDecode(time, ref hour, ref minute, ref seconds);
            return new DateTime(year, month, day, hour, minute, seconds);
        }
        /// <summary>
        /// Only whole seconds are passed on, so the milliseconds of dt are dropped.
        /// </summary>
        public static int TimeEncode(System.DateTime dt)
        {
            return TimeEncode(dt.Hour, dt.Minute, dt.Second);
        }
        /// <summary>
        /// Returns milliseconds since midnight; any part out of range returns 0, the same code as
        /// midnight. Fractional seconds are truncated to whole milliseconds, so (13, 45, 30.25)
        /// gives 49530250.
        /// </summary>
        public static int TimeEncode(int iHour, int iMinute, double dSeconds)
        {
            int iRet = 0;
            if ((iHour >= 0) && (iHour <= 23) && (iMinute >= 0)
                && (iMinute <= 59) && (dSeconds >= 0) && (dSeconds < 60))
            {
                iRet = iHour * 3600 * MilliSec + iMinute * 60 * MilliSec + (int)(dSeconds * MilliSec);
            }
            return iRet;
        }
        /// <summary>
        /// Splits milliseconds into hour, minute and whole seconds; the seconds are rounded and
        /// capped at 59, so 59.6 s gives 59, not 60. Example 49530600: hour 13 leaves 2730600,
        /// minute 45 leaves 30600, and 30.6 s rounds to 31. For a time of 0 or less the ref
        /// arguments keep their values.
        /// </summary>
        public static void TimeDecode(int time, ref int hour, ref int minute, ref int seconds)
        {
            if (time > 0)
            {
                hour = Math.DivRem(time, 3600000, out time);//除
                minute = Math.DivRem(time, 60000, out time);//除
                double s = time / 1000.0;
                seconds = (int)(Math.Round(s));
                if (seconds >= 60)
                    seconds = 59;
            }
        }
        /// <summary>
        /// Inverse of DateEncode. Example 2451545: Temp = 68 leaves 36465, d = 99 leaves 337, j =
        /// 11 and k = 1. So the year is 99 + 1 + 19*100 = 2000, the month 11 + 2 - 12 = 1 and the
        /// day 337 - 336 = 1.
        /// </summary>
        public static void DateDecode(int Julian, ref int Year, ref int Month, ref int Day)
        {
            int Temp;

            Julian += 68569;
            Temp = 4 * Julian / 146097;
            Julian = Julian - (146097 * Temp + 3) / 4;
            int d = 4000 * (Julian + 1) / 1461001;
            Julian -= (1461 * d / 4) - 31;
            int j = 80 * Julian / 2447;
            int k = j / 11;
            Year = d + k + (Temp - 49) * 100;
            Month = j + 2 - k * 12;
            Day = Julian - (2447 * j / 80);

        }
        /// <summary>
        /// 把Int32保存到3字节
        /// </summary>
        /// <param name="pDate"></param>
        /// <param name="dt"></param>
        public static void SixDateToInt24(byte[] pDate ,int offset, System.DateTime dt)
        {
            // Packs the year into bits 9 and up, the month into bits 5-8 (its top bit goes to bit
            // 8 through Month >> 3) and the day into bits 0-4, stored big-endian at offset.
            // Example (2000, 1, 15): 2000 << 9 | 1 << 5 | 15 = 0x0FA02F, stored as 0F A0 2F.
            uint tmp = (uint)((dt.Year << 1 | (dt.Month >> 3)) << 8
                | ((dt.Month & 7) << 5) |
                dt.Day);
            PutBEUint24(pDate,offset, tmp);
        }
        /// <summary>
        /// 把3字节的Int32转化成long
        /// </summary>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static int SixInt24ToDate(byte[] pDate,int offset)
        {
            int iYear, iMonth, iDay;
            // Unpacks the layout written by SixDateToInt24 and returns the Julian day number, or 0
            // when the unpacked fields are not a valid date.
            int iTmp = (int)(GetBEUInt24(ByteArrayCopy(pDate, offset, 3)));
            iDay = iTmp & 0x1F;
            iMonth = (iTmp >> 5) & 0x0F;
            iYear = iTmp >> 9;
            return DateEncode(iYear, iMonth, iDay);
        }
        /// <summary>
        /// Same as _ToInt: a little-endian read of 2, 3 or 4 bytes.
        /// </summary>
        public static int ToInt(byte[] pDest, int offset, int count)
        {
            return _ToInt(pDest, offset, count) ;
        }
        /// <summary>
        /// 把”yyyyMMdd“转化成long
        /// </summary>
        /// <param name="szDate"></param>
        /// <returns></returns>
        public static int dateEncodeString(string szDate)
        {
            // A null or wrong-length string leaves all fields at 0, which DateEncode rejects, so
            // the result is 0.
            int iYear = 0;
            int iMonth = 0;
            int iDay = 0;

            DateStrGet(szDate, ref iYear, ref iMonth, ref iDay);
            return DateEncode(iYear, iMonth, iDay);

        }
        /// <summary>
        /// 把"yyyyMMdd"转化成DateTime
        /// </summary>
        /// <param name="szDate"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(string szDate)
        {
            // A year of 1 or less, including the zeros from a null or wrong-length string, gives
            // DateTime.MinValue. Otherwise the DateTime constructor checks the month and day and
            // throws on invalid ones.
            int iYear = 0;
            int iMonth = 0;
            int iDay = 0;
            DateStrGet(szDate, ref iYear, ref iMonth, ref iDay);
            DateTime dt;
            if (iYear > 1)
                dt = new DateTime(iYear, iMonth, iDay);
            else
                dt = DateTime.MinValue;
            return dt;
        }
        /// <summary>
        /// 把"yyyyMMdd"转化为 int	iYear,int			iMonth,int			iDay
        /// </summary>
        /// <param name="szDate"></param>
        /// <param name="piYear"></param>
        /// <param name="piMonth"></param>
        /// <param name="piDay"></param>
        public static void DateStrGet(string szDate, ref int piYear, ref int piMonth, ref int piDay)
        {
            // Each character is taken as its offset from '0' with no check that it is a digit, so
            // "20000115" gives 2000, 1 and 15. Null or any length other than 8 sets all three to
            // 0.
            if (szDate != null && szDate.Length == 8)
                {
                    piYear = (UInt16)(szDate[0] - '0') * 1000 + (UInt16)(szDate[1] - '0') * 100 + (UInt16)(szDate[2] - '0') * 10 + (UInt16)(szDate[3] - '0');
                    piMonth = (szDate[4] - '0') * 10 + (szDate[5] - '0');
                    piDay = (szDate[6] - '0') * 10 + (szDate[7] - '0');
                    return;
                }

            piYear = piMonth = piDay = 0;

        }
        public static void MemCopy(byte[] pDest, byte[] pSrc, int count)
        {
            Array.Copy(pSrc, pDest, count);
        }
        public static void MemCopy(byte[] pDest, byte[] pSrc, int offset,int count)
        {
           Array.Copy(pSrc,offset, pDest, 0,count);
        }
        public static void MemCopy(byte[] pDest, int destoffset, byte[] pSrc, int offset, int count)
        {
           Array.Copy(pSrc, offset, pDest, destoffset,count);
        }

     
		/// <summary>
        /// 移动内存
		/// </summary>
		/// <param name="pDest"></param>
		/// <param name="pSrc"></param>
		/// <param name="count"></param>
        public unsafe static  void MemMove(byte[] pDest, int offsetDest, byte[] pSrc, int offsetSrc, int count)
        {
            // Copies through a temporary buffer, so overlapping ranges in the same array move
            // correctly.
            byte[] p = new byte[count];
            for (int i = 0; i < count; i++)
            {
                p[i] = pSrc[i+offsetSrc];
            }
            for (int i = 0; i < count; i++)
            {
                pDest[i + offsetDest] = p[i];
            }
        }
        public static void DateStrPut(byte[] szDate,DateTime dt)
        {
            DateStrPut(szDate, dt.Year, dt.Month, dt.Day);
        }
        /// <summary>
        /// Writes eight ASCII digits in yyyyMMdd order into szDate[0..7], keeping only the last
        /// four digits of the year. A year of 1 or less, or a month or day below 1, fills the 8
        /// bytes with spaces instead.
        /// </summary>
        public static void  DateStrPut(byte[] szDate , int lYear, int lMonth, int lDay)
        {
            if (lYear > 1 && lMonth >= 1 && lDay >= 1)
            {
                szDate[0] = (byte)((lYear % 10000) / 1000 + '0');
                szDate[1] = (byte)((lYear % 1000) / 100 + '0');
                szDate[2] = (byte)((lYear % 100) / 10 + '0');
                szDate[3] = (byte)((lYear % 10) + '0');

                szDate[4] = (byte)((lMonth / 10) + '0');
                szDate[5] = (byte)((lMonth % 10) + '0');
                szDate[6] = (byte)((lDay / 10) + '0');
                szDate[7] = (byte)((lDay % 10) + '0');
            }
            else
                MemSet(szDate, (byte)' ', 8);
        }
        public static void DateStrGet(byte[] szDate, out int  plYear,out int plMonth,out int plDay)
        {
            // Same digit parsing as the string overload, but any length other than 8 gives year,
            // month and day of 1 rather than 0.
            if (szDate.Length == 8)
            {
                plYear = (UInt16)(szDate[0] - '0') * 1000 + (UInt16)(szDate[1] - '0') * 100 + (UInt16)(szDate[2] - '0') * 10 + (UInt16)(szDate[3] - '0');
                plMonth = (szDate[4] - '0') * 10 + (szDate[5] - '0');
                plDay = (szDate[6] - '0') * 10 + (szDate[7] - '0');
                return;
            }
            else
            {
                plYear = 1;
                plMonth = 1;
                plDay = 1;
            }
        }

		/*
		***************************************************************************
		**
		** Convert a number with a specified decimal
		**
		***************************************************************************
		*/
		/// <summary>
        /// 转换一个数字带小数点
		/// </summary>
		/// <param name="dNum"></param>
		/// <param name="iDec"></param>
		/// <returns></returns>
        public static double NumDecConv(double dNum, int iDec)
        {
            // Treats dNum as a scaled integer. A positive iDec divides by 10^iDec and rounds to
            // iDec places, so (12345, 2) gives 123.45. A negative iDec multiplies, so (123, -2)
            // gives 12300. An iDec of 0 rounds to a whole number.
            if (iDec > 0)
            {
                   //可以看作以整数形式存储，需除以10的iDec次方，实现：右移iDec位,  
                
                    return NumRound(dNum / NumPow10(iDec), iDec); //与整数相对应的,需右移动小数点iDec位	
            }
            else if (iDec < 0)
            { //小数点左边的数据即整数部分，需要左移动小数点iDec位到四舍五入的右边,
                //与整数相对应的，需左移动小数点-iDec位,小数点左移实现:乘iDec的绝对值次方
                return NumRound(dNum * NumPow10(-iDec), 0);
            }

            return NumRound(dNum, 0);
        }
		/**
		***************************************************************************
		**		 计算10的幂
		***************************************************************************
		**/
		/// <summary>
		/// 计算10的幂
		/// </summary>
		/// <param name="nPrecision"></param>
		/// <returns></returns>
        public static double NumPow10(int nPrecision)
        {
            // Exponents from -15 to 15 come from the table, negative ones as its reciprocal; any
            // other exponent goes to Math.Pow.
            double[] dBase10dec = new double[16]{
	1.0,10.0 , 100.0 , 1000.0 , 10000.0 , 100000.0 , 1000000.0 , 10000000.0 , 
	100000000.0 , 1000000000.0 , 10000000000.0 , 100000000000.0 , 1000000000000.0 , 10000000000000.0 , 
	100000000000000.0 , 1000000000000000.0 
 };
            if (nPrecision < 16 && nPrecision > -16)
                if (nPrecision >= 0)
                    return dBase10dec[nPrecision];
                else
                    return 1.0 / dBase10dec[-(nPrecision)];
            else
                return Math.Pow(10, nPrecision);
        }
		/**
		***************************************************************************
		**
		** Given a floating point number, round it off to a specified precision
		** and return a new floating point number with the result.
		**
		***************************************************************************
		*/
        public static double NumRound(double dNum, int iDec)
        {
            // Rounds half away from zero. It scales so one extra digit sits left of the point,
            // adds or subtracts 5, divides by 10, truncates and scales back. (1.25, 1) gives 125 +
            // 5 = 130, then 13, then 1.3; (-1.25, 1) gives -1.3. A negative iDec rounds to tens,
            // hundreds and so on, so (1250, -2) gives 1300. Zero returns at once.
            double dTemp;
            double dBase10dec;
            if (dNum == 0)
                return 0;
            if (iDec < 0)
            {
                dBase10dec = NumPow10(-iDec);
                dTemp = (dNum / dBase10dec * 10.0);
            }
            else
            {
                dBase10dec = NumPow10(iDec);
                dTemp = (dNum * dBase10dec * 10.0);
            }

            if (dNum < 0)
                dTemp -= 5.0; //四舍五入

            else
                dTemp += 5.0;

            dTemp /= 10.0;
            double n = 0;
            modf(dTemp, ref n);

            if (iDec < 0)
            {
                return n * dBase10dec;
            }

            return n / dBase10dec;
        }

        public static double modf(double value, ref double n)
        {
            // The integer part goes to n, truncated toward zero, and the returned fraction keeps
            // the sign, so -2.75 gives n = -2 and returns -0.75.
            n = Math.Truncate(value);
            return value - n;
        }
        /// <summary>
        /// True only for boxed Int32, UInt32, Int16, UInt16, Int64, double and decimal; null,
        /// float, byte and strings give false.
        /// </summary>
        public static bool ObjectIsNumber(object value)
        {
            if (value != null)
            {
                if (value is System.Int32 ||
                    value is System.UInt32 ||
                    value is System.Int16 ||
                    value is System.UInt16||
                    value is System.Int64 ||
                    value is double ||
                    value is decimal)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Lays pNumber out right-aligned in szResult[0..iSize-1] and writes a 0 at
        /// szResult[iSize], so the buffer needs iSize + 1 bytes. It returns false and fills the
        /// field with '*' when the number does not fit, is NaN or infinite, or has an unsupported
        /// type. Example: 3.14159 with iSize 6 and iDec 2 gives "  3.14"; 1234 with iSize 3 and
        /// iDec 0 gives "***".
        /// </summary>
        public static bool ConvertNumericToPaddedString(
  byte[] szResult, int offset,        /* NUL-terminated out buffer
					   lSize + 2 bytes available */
  Object pNumber,           /* Double # to convert, or long date */
  int iSize,        /* Size of the string field to convert
				   this will also be the total number
				   of bytes returned, padded with spaces */
  int iDec)   /* Number of decimal places */
        {

            // Adjust the precision if it is negative.
            int lSize = iSize;
            int lPos = 0;
            // A negative iDec is treated as 0. With iDec above 0, the point goes at lPos = iSize -
            // iDec - 1 and the integer part gets the lPos bytes before it: iSize 6 and iDec 2 give
            // lPos 3.
            if (iDec < 0)
                iDec = 0;
            else if (iDec > 0)
            {
                lPos = iSize - iDec - 1;
                lSize = lPos;
            }

            bool bNumberIsNegative;

            /* When the number is a double, convert it into a string and
	and lay it out into the given field length with the decimal
	point inserted at the appropriate place. */

            if (pNumber is Double || pNumber is System.UInt32 || pNumber is System.Int64)
            {
                double d;
          
                    // Dates are laid out as long integers in the branch below.
                    d = Convert.ToDouble(pNumber);

                // NaN or infinity sets lSize to -1, which ends in the '*' fill.
                if (Double.IsNaN(d) || Double.IsInfinity(d))
                    lSize = -1;
                else
                {
                    double d1 = 0;
                    double d3 = 0;
                    double d4 = 10;
                    int iRepLoc = -1;
                    int iRep = 16;
                    double d5;
                    // The sign is kept aside and digits come from the absolute value: d1 gets the
                    // whole part and d5 the fraction.
                    if (d < 0)
                    {
                        bNumberIsNegative = true;
                        d = -d;
                        d5 = modf(d, ref d1);  //取整数
                    }
                    else
                    {
                        bNumberIsNegative = false;
                        d5 = modf(d, ref d1);  //取整数
                    }

                    /* Convert the digits in the whole part of the integer. */
                    while ((lSize--) > 0)//把整数部分数据写入
                    {
                        // Writes whole-part digits right to left: each step divides d1 by 10, and
                        // the remainder times 10 is the digit, with the 0.01 terms absorbing
                        // binary error. iRepLoc ends at the leftmost nonzero digit, and a value
                        // below 1 still gets one '0'. If the field runs out before d1 drops below
                        // 1, lSize ends at -1: 1234 in width 3 fills digits 4, 3 and 2 with 1 left
                        // over.
                        d3 = modf(d1 / d4 + .01, ref d1) * d4;
                        szResult[lSize] = (byte)(Convert.ToByte('0') + d3 + .01);
                        if (szResult[lSize] != Convert.ToByte('0'))
                            iRepLoc = lSize;

                        if (d1 < 1.0)//整数位数写入完毕
                            break;
                    }

                    // Pad the beginning with a clean byte.  
                    if (lSize > 0)
                        MemSet(szResult, (Convert.ToByte(' ')), lSize);

                    /* Convert the decimal digits. */
                    if (iDec > 0 && lSize >= 0)
                    {
                        // Fraction digits fill lPos + 1 up to iSize - 1 by repeatedly multiplying
                        // d5 by 10. When no nonzero digit came before, the first one sets iRepLoc
                        // to the position before it. Once iRep (16) positions past iRepLoc are
                        // written, the loop stops.
                        for (lSize = lPos + 1; lSize < iSize; lSize++)
                        {
                            d5 = modf(d5 * 10, ref d3);
                            szResult[lSize] = (byte)(Convert.ToByte('0') + d3 + .01);

                            if (iRepLoc < 0)
                            {
                                if (szResult[lSize] != Convert.ToByte('0'))
                                    iRepLoc = lSize - 1;
                            }
                            /* Arbitrary precision cut off. */
                            else if ((lSize - iRepLoc) >= iRep)
                                break;
                        }
                    }

                        // lCut counts the rightmost positions that lie beyond iRep significant
                        // digits from iRepLoc, one fewer when a point is in the field; it is
                        // positive only when the field holds more than 16 significant digits. lDec
                        // is the first digit past the field.
                        if (lSize >= 0)
                    {
                        int lCut = 0;
                        if (iRepLoc >= 0)
                        {
                            lCut = iSize - iRepLoc - iRep;
                            if (iDec > 0)
                                lCut--;
                        }
                        d5 = modf(d5 * 10, ref d3);
                        int lDec = (int)(d3 + 0.01);
                        // A 4 followed by 9s through the -lCut remaining precision digits (the
                        // last one only needing to be 2 or more) is read as 5. This way a binary
                        // value stored just under a rounding half still rounds up.
                        if (lDec == 4 && lCut < 0)
                        {
                                lSize = -lCut;
                                while (lSize > 0)
                                {
                                    d5 = modf(d5 * 10, ref d3);
                                    if (d3 + 0.01 < 9 && (lSize != 1 || d3 < 2))
                                        break;
                                    lSize--;
                                }

                                if (lSize == 0)
                                    lDec = 5;
                        }

                        // lDec becomes the carry: 1 when the dropped digit is 5 or more.
                        if (lDec >= 5)
                            lDec = 1;
                        else
                            lDec = 0;

                        // Walks the field right to left, skipping the point's slot. The first lCut
                        // positions are set to '0'; each cut digit at or left of lPos + 1 (any
                        // digit when iDec is 0) resets the carry by whether it is 5 or more. The
                        // carry then turns '9' into '0' and moves on, turns a leading space into
                        // '1', or increments a digit and stops. Example: 9.996 with (5, 2) becomes
                        // "10.00".
                        lSize = iSize;
                        while ((lSize--) > 0)
                        {
                            if (iDec == 0 || lSize != lPos)
                            {
                                if (lCut > 0)
                                {
                                    if (iDec == 0 || lSize <= lPos + 1)
                                    {
                                        if (szResult[lSize] < Convert.ToByte('5'))
                                            lDec = 0;
                                        else
                                            lDec = 1;
                                    }
                                    szResult[lSize] = Convert.ToByte('0');
                                    --lCut;
                                }
                                else if (lDec > 0)
                                {
                                    if (szResult[lSize] == Convert.ToByte('9'))
                                        szResult[lSize] = Convert.ToByte('0');
                                    else if (szResult[lSize] < Convert.ToByte('0'))
                                    {
                                        szResult[lSize] = Convert.ToByte('1');
                                        iRepLoc = lSize;
                                        break;
                                    }
                                    else
                                    {
                                        szResult[lSize]++;
                                        if (iRepLoc >= 0) break;
                                        iRepLoc = lSize;
                                        break;
                                    }
                                }
                                else
                                    break;
                            }
                        }

                        // When a nonzero digit exists, '-' goes just left of the leftmost digit,
                        // or two places before the point, ahead of the leading 0, for values below
                        // 1. A negative value that rounds to all zeros, such as -0.001 at 2
                        // decimals, gets no sign.
                        if (bNumberIsNegative && (iRepLoc >= 0) && (lSize >= 0))
                        {
                            lSize = (iDec > 0 && iRepLoc >= lPos) ? lPos - 2 : iRepLoc - 1;

                            if (lSize >= 0)
                                szResult[lSize] = Convert.ToByte('-');
                        }
                    }
                }
            }
            else
            {
                /* Convert all others (integers and dates) into long
         integers and layout the base-10 digits in reverse order. */
                int lN;
                // Int32 is used as is, DateTime as its Julian day number and String as its first
                // character's code truncated to a byte. Any other type, such as Int16, decimal or
                // float, sets lSize to -1 for the '*' fill.
                if (pNumber is Int32)
                    lN = (int)pNumber;
                else if (pNumber is DateTime)
                    lN = DateEncode(((DateTime)pNumber));
                else if (pNumber is String)
                    lN = (byte)((String)pNumber)[0];
               else
                {
                    lN = 0;
                    lSize = -1;
                }


                if(lN < 0)
                    bNumberIsNegative = true ;
                else
                    bNumberIsNegative = false;

                while ((lSize--) > 0)
                {
                    // Digits go right to left, ending just before lPos (or at iSize - 1). C# gives
                    // a negative remainder for a negative lN, so it is negated to get the digit.
                    // Example: -42 in width 3 writes '2', '4', then '-' at position 0.
                    szResult[lSize] = (byte)(Convert.ToByte('0') + (bNumberIsNegative ? -(lN % 10) : (lN % 10)));

                    lN = lN / 10;
                    if (lN == 0)
                        break;
                }

                // The sign needs a free slot. If none is left, the post-decrement drives lSize to
                // -1 and the field becomes '*', as for -42 in width 2.
                if (bNumberIsNegative)
                {
                    if (lSize-- > 0)
                        szResult[lSize] = Convert.ToByte('-');
                }

                if (lSize > 0)
                    MemSet(szResult, (Convert.ToByte(' ')), lSize);

                // Integers have no fraction, so with decimals the last iDec bytes are set to '0'.
                if (iDec > 0 && lSize >= 0)
                    MemSet(szResult, (iSize - iDec), Convert.ToByte('0'), iDec);
            }

            szResult[iSize] = 0;
            if (lSize < 0)
            {
                MemSet(szResult, Convert.ToByte('*'), iSize);
                return false;
            }

            // The point is written last, into the slot the digit loops skipped.
            if (lPos > 0)
                szResult[lPos] = Convert.ToByte('.');
            BytesToString(szResult);
            return true;

        }
        /// <summary>
        /// Int32 .net
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
           public static bool DoubleLimitInt32(double d)
        {
            // Inclusive range check against the Int32 limits.
            return (-2147483648.0 <= d && d <= 2147483647.0);
        }
        /// <summary>
        /// Int64
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool DoubleLimitInt64(double d)
        {
            // Inclusive range check against the Int64 limits expressed as doubles.
            return (-9223372036854775808.0 <= d && d <= 9223372036854775807.0);
        }
        /// <summary>
        /// Int8
        /// </summary>
        /// <param name="l"></param>
        /// <returns></returns>
        public static bool LimitInt8(long l)
        {
            return (-128 <= l && l <= 127);
        }

        public static bool LimitInt16(long l)
        {
            return  -32768 <= l  && l <= 32767;
        }
        /// <summary>
        /// Inclusive signed 24-bit range, the span GetLEInt24 can return.
        /// </summary>
        public static bool LimitInt24(long l)
        {
            return -8388608L <= l && l <= 8388607L;

        }
        public static bool LimitInt32(long l)
        {
            return int.MinValue <= l && l <= int.MaxValue;
        }
        public static bool LimitInt64(long l)
        {
            return long.MinValue <= l && l <= long.MaxValue; 

        }
        /// <summary>
        /// Measures the default string form of pItem. iWidth is its full length, including sign and
        /// point, and iDec is the count of characters after the first '.', so -12.345 gives 7 and
        /// 3. A '.' at index 0 leaves iDec at 0, and null converts to an empty string, giving width
        /// 0.
        /// </summary>
        public static void ObjectGetNLen(object pItem, out int iWidth, out int iDec)
        {
            iWidth = iDec = 0;
            String str = Convert.ToString(pItem);
            iWidth = str.Length;
            int i = str.IndexOf('.');
            if (i > 0)
            {
                iDec = iWidth - i - 1;
            }
        }
        /// <summary>
        /// Windows code page 1251 is used for the byte&lt;-&gt;text conversion of names and
        /// signatures and for StrICmp ordering; field text uses the table's own encoding.
        /// </summary>
        public static System.Text.Encoding cdp = System.Text.Encoding.GetEncoding(1251);
    }
}
