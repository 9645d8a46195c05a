/*
 * Both methods throw DbfNotImplementedException on every call, whatever buffers, offsets, key or
 * length they are given.
 */
namespace SylaTra.DbfData {
  internal static class sxcrypt {
    public static void sxEnCrypt(byte[] pSrc, int srcOffset, byte[] pDst, int dstOffset, byte[] pKeyVal, uint ulLen) {
        throw new DbfNotImplementedException();
    }

    public static void sxDeCrypt(byte[] pSrc, int srcOffset, byte[] pDst, int dstOffset, byte[] pKeyVal, uint ulLen) {
        throw new DbfNotImplementedException();
    }
  }
}
