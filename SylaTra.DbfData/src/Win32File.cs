/*
 * Wraps one FileStream with a BinaryReader and, when the file is writable, a BinaryWriter, and
 * offers reads and writes of little-endian integers and byte blocks. Some of these seek to an
 * absolute offset first, while the rest continue from the current position. It also locks and
 * unlocks byte ranges, and can create temporary files that are deleted when they are closed. The
 * file has to be opened, either by the three-argument constructor or by Open, before any read,
 * write or lock. Close and Dispose then release the reader, the writer and the stream together.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SylaTra.DbfData
{
	//---------------------------------------------------
    internal class Win32File : IDisposable
	{
		string					mFileName = "";	//	CString
		StateEnum				mState;
		bool					mShared,mReadonly;
		/// <summary>
		/// When true, Close deletes the file at mFileName once the stream is closed. CreateTempFile
		/// sets it.
		/// </summary>
		internal bool           Temporary;
        public Win32File()
        {
            ;
        }
         public void Commit()
		{
			mFs.Flush();
		}
		public void Delete()
		{
			File.Delete(mFileName);
		}
		public bool Exists
		{
			get	{ return File.Exists(mFileName); }
		}

		/// <summary>
		/// Opens straight away, and FileMode.Open throws if the file does not exist.
		/// </summary>
		public Win32File(string FileName, bool Shared, bool Readonly)
		{
			mFileName		= FileName;
			mShared			= Shared;
			mReadonly		= Readonly;
			Open();
		}

		private BinaryReader	mReader			= null;
		private BinaryWriter	mWriter			= null;
		private FileStream		mFs				= null;

		//---------------------------------------------------
		internal bool Open()
		{
			// A read-only file gets FileAccess.Read, otherwise ReadWrite. Shared allows other
			// handles to read and write, otherwise access is exclusive.
			mFs			= File.Open(mFileName, FileMode.Open, mReadonly ? FileAccess.Read : FileAccess.ReadWrite, mShared ? FileShare.ReadWrite : FileShare.None);
			mReader		= new BinaryReader(mFs);

			// The writer exists only for writable files, so the Write methods need a file that was
			// opened without Readonly.
			if (!mReadonly)
			{
				mWriter	= new BinaryWriter(mFs);
			}
			mState		= StateEnum.Open;
			return true;
		}

		internal void SetLength(uint value)
		{
			mFs.SetLength(value);
		}

		//---------------------------------------------------
		internal bool Open(string FileName, bool Shared, bool Readonly)
		{
			mFileName	= FileName;
			mShared		= Shared;
			mReadonly	= Readonly;
			return Open();
		}

		//---------------------------------------------------
		public void Close()
		{
			// Acts only while the state is Open, so a second Close does nothing.
			if (mState == StateEnum.Open)
			{
				mReader.Close();
				if (!mReadonly)
				{
					mWriter.Close();
				}
				mFs.Close();
				mState	= StateEnum.Closed;
				// The delete runs after the stream is closed, so this handle no longer holds the
				// file.
				if (Temporary)
				{
					if (File.Exists(mFileName))
					{
						File.Delete(mFileName);
					}
				}
			}
		}

		public StateEnum State
		{
			get { return mState; }
		}

		//---------------------------------------------------
		public long Length
		{
			get { return mFs.Length; }
		}

		//---------------------------------------------------
		public long Seek(int offset, SeekOrigin origin)
		{
			return mFs.Seek(offset, origin);
		}

		//---------------------------------------------------
		public string ReadAsString(int len)
		{
			// Near the end of the file ReadBytes can return fewer than len bytes, and they are
			// converted as received.
			byte[] a = mReader.ReadBytes(len);
			return rddFuncs.BytesToString(a);
		}

		//---------------------------------------------------
		public int ReadInt32()
		{
			return mReader.ReadInt32();
		}

		//---------------------------------------------------
		public void WriteInt32(int value)
		{
			mWriter.Write(value);
		}

		//---------------------------------------------------
		public int ReadInt(int offset, int count)
		{
			// Reads 2 or 4 bytes at the absolute offset, and any other count throws DbfException.
			// A 2-byte value is sign-extended, so bytes FF FF give -1.
			Seek(offset, SeekOrigin.Begin);
			switch(count)
			{
				case 2 : return mReader.ReadInt16();
				case 4 : return mReader.ReadInt32();
				default: throw new DbfException(String.Format("Bad parameter count={0}.",count));
			}
		}

		//---------------------------------------------------
		public uint ReadUInt(int offset, int count)
		{
			// Unsigned counterpart of ReadInt, where bytes FF FF with count 2 give 65535.
			Seek(offset, SeekOrigin.Begin);
			switch(count)
			{
				case 2 : return mReader.ReadUInt16();
				case 4 : return mReader.ReadUInt32();
				default: throw new DbfException(String.Format("Bad parameter count={0}.",count));
			}
		}

		//---------------------------------------------------
		public uint ReadUInt32()
		{
			return mReader.ReadUInt32();
		}

		//---------------------------------------------------
		public void WriteUInt32(uint value)
		{
			mWriter.Write(value);
		}

		//---------------------------------------------------
		public ushort ReadUInt16()
		{
			return mReader.ReadUInt16();
		}

		//---------------------------------------------------
		public short ReadInt16()
		{
			return mReader.ReadInt16();
		}

		//---------------------------------------------------
		public void WriteUInt16(ushort value)
		{
			mWriter.Write(value);
		}

		//---------------------------------------------------
		public void WriteInt16(short value)
		{
			mWriter.Write(value);
		}

		//---------------------------------------------------
		public byte[] ReadBytes(int count)
		{
			return mReader.ReadBytes(count);
		}

		//---------------------------------------------------
		public byte[] ReadBytes(int offset, int count)
		{
			mFs.Seek(offset, SeekOrigin.Begin);
			return mReader.ReadBytes(count);
		}

		//---------------------------------------------------
		public bool WriteUInt32(int offset, uint value)
		{
			mFs.Seek(offset, SeekOrigin.Begin);

			mWriter.Write(value);
			return true;
		}

		//---------------------------------------------------
		public bool ReadBytes(ref byte[] bytes, int fileOffsetBegin, int count)
		{
			mFs.Seek(fileOffsetBegin, SeekOrigin.Begin);
			// bytes is replaced by a new array, and a short read at end of file returns false.
			bytes = mReader.ReadBytes(count);
			return bytes.Length == count;
		}

		//---------------------------------------------------
		public bool ReadBytes(byte[] bytes, int fileOffsetBegin, int bytesOffset, int count)
		{
			mFs.Seek(fileOffsetBegin, SeekOrigin.Begin);
			// On a short read this returns false and leaves the caller's buffer untouched. The
			// buffer needs room for bytesOffset + count bytes.
			byte[] tmpBytes = mReader.ReadBytes(count);

			if(tmpBytes.Length != count)
				return false;

			for(int i = 0; i < count; i++)
			{
				bytes[bytesOffset + i] = tmpBytes[i];
			}
			return true;
		}

		//---------------------------------------------------
		public bool WriteBytes(byte[] b, int count)
		{
			// Writes the first count bytes of b at the current position. The result is always
			// true, and failures surface as exceptions.
			mWriter.Write(b, 0, count);

			return true;
		}

		//---------------------------------------------------
		public bool WriteBytes(int fileOffset, byte[] b, int bufOffset, int count)
		{
			mFs.Seek(fileOffset, SeekOrigin.Begin);
			mWriter.Write(b, bufOffset, count);

			return true;
		}

		//---------------------------------------------------
		public byte ReadByte()
		{
			return mReader.ReadByte();
		}

		//---------------------------------------------------
		public void WriteByte(byte b)
		{
			mWriter.Write(b);
		}

		//---------------------------------------------------
		public bool Lock(uint ulPos, uint ulSize, uint usMode)
		{
			bool fRtn = false;

			/* check the type of locking to be done */
			switch(usMode & DbfConst.FL_MASK)
			{
				case DbfConst.FL_LOCK:
					/* Perform a lock */
					try
					{
						mFs.Lock(ulPos,ulSize);
						fRtn = true;
					}
					catch(IOException)
					{
						// Mono refuses every lock on a stream opened read-only; such a handle
						// never writes, so it goes on without the lock rather than wait forever.
						fRtn = mReadonly;
					}
					break;
				// An IOException while unlocking is swallowed, and the method then returns false.
				case DbfConst.FL_UNLOCK:
					/* perform an unlock */
					try
					{
						mFs.Unlock(ulPos,ulSize);
						fRtn = true;
					}
					catch(IOException)
					{

					}
					break;
				default:
					throw new DbfNotImplementedException($"Not Implemented Mode {usMode & DbfConst.FL_MASK}.");
			}
  return fRtn;
}

		//---------------------------------------------------
		public bool FileWriteAt(byte[] bBufPtr, int ulLen, int fOffset)
		{
			// Positions at fOffset and writes ulLen bytes from the start of the buffer.
			Seek(fOffset, SeekOrigin.Begin);
			return WriteBytes(bBufPtr, ulLen);
		}

		//---------------------------------------------------
		public static Win32File CreateTempFile(out string fileName)
		{
			// GetTempFileName creates the empty file, so the FileMode.Open inside the constructor
			// succeeds. The file is opened exclusive and writable.
			fileName = Path.GetTempFileName();
			var f = new Win32File(fileName,false,false);
			f.Temporary = true;
			return f;
		}

		public static Win32File CreateTempFile(string fileName, string directory, string prefix)
		{
			throw new DbfNotImplementedException();
		}

		#region IDisposable Members

		/// <summary>
		/// Makes Dispose run Close only on its first call.
		/// </summary>
		private bool _Disposed = false;
		public void Dispose()
		{
			if (!_Disposed)
			{
				_Disposed = true;
				Close();
			}
		}

		#endregion
	}
}
