/*
 * Stores and retrieves memo values for a DBF table in a separate block-structured memo file, in
 * three layouts chosen by bMemoType (1, 2, 3) and refined by uiMemoVersion. Reads go GetValue →
 * GetVarField → LockForRead and GetMemo, which decodes a block's header and payload by type;
 * writes go PutValue → PutVarField → PutMemo → WriteMemo. WriteMemo loads a free-block table
 * (MEMOGCTABLE) from the file header with ReadGCdata, releases the old range with GCfreeBlock,
 * takes a new one with GCgetFreeBlock and saves the table with WriteGCdata, so each write must run
 * under the exclusive memo lock. Pack rebuilds the memo file by copying each surviving record's
 * blocks into a temporary file.
 */
using System;
using System.Text;
using System.IO;

namespace SylaTra.DbfData
{
	/// <summary>
	/// Memo-capable table: block addresses are block numbers times uiMemoBlockSize, and fShared
	/// decides whether the lock helpers touch the file at all.
	/// </summary>
	internal class DbfFptTable : DbfTable
	{
		public DbfFptTable()
			:base()
		{
		}
		public DbfFptTable(DbfSession session)
			:base(session)
		{
		}
		#region Memo
		/// <summary>
		/// Converts a block number to a byte offset in the memo file; block 10 with a 64-byte block
		/// size starts at byte 640. The product is computed in uint and cast to int, so the offset
		/// must stay below int.MaxValue.
		/// </summary>
		private int GetBlockOffset(uint b)
		{
			return (int)(b * uiMemoBlockSize);
		}
		/// <summary>
		/// The BLOB driver id takes precedence over the type; types 1, 2 and 3 map to their own
		/// extensions and any other type returns null, which Info(37) treats as a cue to retry with
		/// the last area's type.
		/// </summary>
		private string memoDefaultFileExt(int iType, uint uiRdd)
		{
			if (uiRdd == s_uiRddIdBLOB)
				return (".dbv");
			switch (iType)
			{
				case 1:
					return (".dbt");
				case 2:
					return (".fpt");
				case 3:
					return (".smt");
				default:
					return null;
			}
		}
		/// <summary>
		/// Exclusive lock on the whole memo file, bytes 0 to int.MaxValue. When the table is not
		/// opened shared no lock is taken and true is returned. With fWait the mode gets 512 added
		/// and the call repeats until it succeeds; without it one attempt is made.
		/// </summary>
		private bool FileLockEx(bool fWait)
		{
			bool fResult;

			if (!fShared)
				fResult = true;
			else
				do
				{
					fResult = memoHandler.Lock(0, int.MaxValue,
						(uint)(fWait ? 512 : 0));
				}
				while (!fResult && fWait == true);
			return (fResult);
		}
		/// <summary>
		/// Same as FileLockEx but with 256 added to the lock mode; LockForRead and OpenMemFile take
		/// this lock before reading.
		/// </summary>
		private bool FileLockSh(bool fWait)
		{
			bool fResult;

			if (!fShared)
				fResult = true;
			else
				do
				{
					fResult = memoHandler.Lock(0, int.MaxValue,
						(uint)(256 | (fWait ? 512 : 0)));
				}
				while (!fResult && fWait == true);
			return (fResult);
		}
		/// <summary>
		/// Releases the whole-file range with mode 1; in non-shared mode nothing was locked, so it
		/// returns true.
		/// </summary>
		private bool FileUnLock()
		{
			return (!fShared || memoHandler.Lock(0, int.MaxValue, 1));
		}
		/// <summary>
		/// Only type 2 files of version 3 or 4 carry the extended header holding a root block, so
		/// root-block access and memo calls with field index 0 require this.
		/// </summary>
		private bool HasDirectAccess()
		{
			return (bMemoType == 2 &&
				(uiMemoVersion == 3 ||
				uiMemoVersion == 4));
		}
		/// <summary>
		/// Locks only the 4 bytes at offset 536, the slot ReadFptHeader fills as rootBlock (512 +
		/// 12 + 4 + 4 + 4 = 536), without waiting.
		/// </summary>
		private bool RootBlockLock()
		{
			bool fResult;

			if (!fShared)
				fResult = true;
			else
				fResult = memoHandler.Lock(536, 4, 0);
			return (fResult);
		}
		private bool RootBlockUnLock()
		{
			return (!fShared || memoHandler.Lock(536, 4, 1));
		}
		/// <summary>
		/// Reads the root block number stored little-endian at offset 536; returns false with
		/// pulBlock left 0 when the file lacks direct access or the read fails.
		/// </summary>
		private bool GetRootBlock(ref uint pulBlock)
		{
			byte[] lpBlock = null;

			pulBlock = 0;
			if (HasDirectAccess())
			{
				if (memoHandler.ReadBytes(ref lpBlock, 536, 4))
				{
					pulBlock = rddFuncs.GetLEUint32(lpBlock);
					return (true);
				}
				return (false);
			}
			return (false);
		}
		/// <summary>
		/// Counterpart of GetRootBlock: writes ulBlock little-endian into the 4-byte slot at offset
		/// 536; nothing is written without direct access.
		/// </summary>
		public bool PutRootBlock(uint ulBlock)
		{
			byte[] lpBlock;

			if (HasDirectAccess())
			{
				lpBlock = new byte[4];
				rddFuncs.PutLEUInt32(lpBlock, (int)ulBlock);
				if (memoHandler.WriteBytes(536, lpBlock, 0, 4))
					return (true);
				return (false);
			}
			return (false);
		}
		/// <summary>
		/// Sorts the first usItems entries ascending by block count with a bubble sort; after each
		/// pass the range shrinks to the position of the last swap, since everything beyond it is
		/// in order. The ascending order lets GCgetFreeBlock take the first fitting entry as the
		/// smallest fit, lets GCfreeBlock treat entry 0 as the smallest, and lets WriteGCdata keep
		/// the largest entries when it truncates. Any swap sets bit 2 of bChanged.
		/// </summary>
		internal void SortGCitems(MEMOGCTABLE pGCtable)
		{
			uint ulTempOffset, ulTempSize;
			bool bSwapped = true;
			int w, last;
			// With one or zero items iLoop is 0 or -1, so the inner loop never runs and the sort
			// ends after one pass.
			int iLoop = pGCtable.usItems - 1;

			while (bSwapped)
			{
				bSwapped = false;
				for (last = iLoop, w = 0; w < last; w++)
					if (pGCtable.pGCitems[w].ulSize > pGCtable.pGCitems[w + 1].ulSize)
					{
						ulTempOffset = pGCtable.pGCitems[w + 1].ulOffset;
						ulTempSize = pGCtable.pGCitems[w + 1].ulSize;
						pGCtable.pGCitems[w + 1].ulSize = pGCtable.pGCitems[w].ulSize;
						pGCtable.pGCitems[w + 1].ulOffset = pGCtable.pGCitems[w].ulOffset;
						pGCtable.pGCitems[w].ulSize = ulTempSize;
						pGCtable.pGCitems[w].ulOffset = ulTempOffset;
						bSwapped = true;
						pGCtable.bChanged |= 2;
						iLoop = w;
					}
			}
		}
		/// <summary>
		/// Coalesces the free list in place: an entry ending exactly at ulNextBlock is given back
		/// to the end of the file, and an entry ending where a later entry starts absorbs it. With
		/// ulNextBlock 20, entries (10,2) and (12,3) merge into (10,5); were ulNextBlock 15, that
		/// merged range would then be dropped and ulNextBlock would become 10.
		/// </summary>
		internal void PackGCitems(MEMOGCTABLE pGCtable)
		{
			uint ulOffset;
			int w;
			int i;

			/* check continuous block at the end of file */
			for (w = 0; w < pGCtable.usItems; w++)
				if (pGCtable.pGCitems[w].ulOffset != 0 && pGCtable.pGCitems[w].ulSize != 0)
				{
					ulOffset = pGCtable.pGCitems[w].ulOffset + pGCtable.pGCitems[w].ulSize;
					if (ulOffset == pGCtable.ulNextBlock)
					{
						pGCtable.ulNextBlock -= pGCtable.pGCitems[w].ulSize;
						pGCtable.pGCitems[w].ulOffset = pGCtable.pGCitems[w].ulSize = 0;
						pGCtable.bChanged |= 2;
						// Setting w to -1 restarts the scan at entry 0 after the loop increment,
						// because a merge or tail release can make an earlier entry adjacent to
						// something new.
						w = -1;
					}
					else
						for (i = w + 1; i < pGCtable.usItems; i++)
							if (ulOffset == pGCtable.pGCitems[i].ulOffset)
							{
								// Entry i is folded into entry w and zeroed; zeroed entries fail
								// the guard above and are removed by the compaction loop below.
								pGCtable.pGCitems[w].ulSize += pGCtable.pGCitems[i].ulSize;
								pGCtable.pGCitems[i].ulOffset = pGCtable.pGCitems[i].ulSize = 0;
								pGCtable.bChanged |= 2;
								w = -1;
								break;
							}
				}

			/* remove empty blocks from list */
			for (w = i = 0; w < pGCtable.usItems; w++)
				if (pGCtable.pGCitems[w].ulOffset != 0 && pGCtable.pGCitems[w].ulSize != 0)
				{
					// Entries with nonzero offset and size are moved down over the zeroed ones in
					// their existing order; i ends as the new item count.
					if (w > i)
					{
						pGCtable.pGCitems[i].ulOffset = pGCtable.pGCitems[w].ulOffset;
						pGCtable.pGCitems[i].ulSize = pGCtable.pGCitems[w].ulSize;
					}
					i++;
				}
			pGCtable.usItems = i;
		}

		/// <summary>
		/// For versions 3 and 4, stamps an 8-byte header at the start of each changed free range:
		/// type 1001 and the range's byte size minus the 8 header bytes, so 3 free blocks of 64
		/// bytes give size 184. Other versions only clear fChanged. A failed write makes the result
		/// false, but the loop still clears every flag.
		/// </summary>
		internal bool WriteGCitems(MEMOGCTABLE pGCtable, ushort usItem)
		{
			FPTBLOCK gcBlock;
			bool fResult = true;

			for (int w = 0; w < pGCtable.usItems; w++)
				if (pGCtable.pGCitems[w].fChanged)
				{
					if (uiMemoVersion == 3 ||
						uiMemoVersion == 4)
					{
						gcBlock = new FPTBLOCK();
						gcBlock.type = 1001;
						gcBlock.size = uiMemoBlockSize * pGCtable.pGCitems[w].ulSize - 8;
						if (!memoHandler.WriteUInt32(GetBlockOffset(pGCtable.pGCitems[w].ulOffset), gcBlock.type) ||
							!memoHandler.WriteUInt32(GetBlockOffset(pGCtable.pGCitems[w].ulOffset) +
							4, gcBlock.size))
							fResult = false;
						fMemoFlush = true;
					}
					pGCtable.pGCitems[w].fChanged = false;
				}
			return (fResult);
		}
		/// <summary>
		/// Returns the range starting at block ulOffset to the free table. ulByteSize is the old
		/// data length; for type 2 non-raw data the 8-byte block header is added, and a ulByteSize
		/// of 0 is replaced by the length in that block's header. Type 1 files keep no free table
		/// here and return true at once. A range ending at ulNextBlock shrinks the file; otherwise
		/// it merges with a neighbour, becomes a new entry, or replaces the smallest entry when the
		/// table is full.
		/// </summary>
		internal bool GCfreeBlock(MEMOGCTABLE pGCtable, uint ulOffset,
			uint ulByteSize, bool fRaw)
		{
			FPTBLOCK gcBlock;
			bool fResult = true;
			int offset;

			if (bMemoType == 1)
				return (true);
			if (bMemoType == 2 && !fRaw)
				if (ulByteSize == 0)
				{
					offset = GetBlockOffset(ulOffset);
					// The stored size is big-endian at bytes 4..7 of the block header; adding 8
					// covers the header itself.
					byte[] data = memoHandler.ReadBytes(offset, FPTBLOCK.FptBlockSize);
					gcBlock = new FPTBLOCK();

					gcBlock.type = rddFuncs.GetBEUInt32(data, 0);
					gcBlock.size = rddFuncs.GetBEUInt32(data, 4);
					ulByteSize = gcBlock.size + 8;
				}
				else
					ulByteSize += 8;

			// Ceiling division into blocks: 100 data bytes plus 8 header bytes with 64-byte blocks
			// give (108 + 63) / 64 = 2 blocks. A zero result means there is nothing to free and is
			// reported as failure.
			uint ulSize = (ulByteSize + uiMemoBlockSize - 1) / uiMemoBlockSize;

			if (ulSize == 0)
				return (false);
			// The freed range is the last one in the file: moving ulNextBlock back shrinks the
			// used area, and PackGCitems then lets free entries now touching the new end collapse
			// too.
			if (ulOffset + ulSize == pGCtable.ulNextBlock)
			{
				pGCtable.ulNextBlock -= ulSize;
				pGCtable.bChanged |= 1;
				PackGCitems(pGCtable);
			}
			else
			{
				bool fFound = false;

				int w;
				for (w = 0; w < pGCtable.usItems; w++)
				{
					// The first branch merges with a free entry that ends where the freed range
					// starts and keeps that entry's offset; the second with an entry starting
					// right after it. Only the first neighbour found is merged here; PackGCitems
					// below can join the other side.
					if (pGCtable.pGCitems[w].ulOffset + pGCtable.pGCitems[w].ulSize == ulOffset)
					{
						ulOffset = pGCtable.pGCitems[w].ulOffset;
						ulSize = pGCtable.pGCitems[w].ulSize += ulSize;
						fFound = pGCtable.pGCitems[w].fChanged = true;
						break;
					}
					else if (pGCtable.pGCitems[w].ulOffset == ulOffset + ulSize)
					{
						pGCtable.pGCitems[w].ulOffset = ulOffset;
						ulSize = pGCtable.pGCitems[w].ulSize += ulSize;
						fFound = pGCtable.pGCitems[w].fChanged = true;
						break;
					}
				}
				if (!fFound)
				{
					// The list holds usMaxItem + 1 slots, so a new entry can be appended while
					// usItems is at most usMaxItem. An empty list is filled with blank items
					// first, because indexing needs existing elements.
					if (pGCtable.usItems <= pGCtable.usMaxItem)
					{
						if (pGCtable.pGCitems.Count == 0)
							for (int i = 0; i < pGCtable.usMaxItem + 1; i++)
								pGCtable.pGCitems.Add(new MEMOGCITEM());

						pGCtable.pGCitems[pGCtable.usItems].ulOffset = ulOffset;
						pGCtable.pGCitems[pGCtable.usItems].ulSize = ulSize;
						pGCtable.pGCitems[pGCtable.usItems].fChanged = fFound = true;
						pGCtable.usItems++;
					}
					else
						if (pGCtable.pGCitems[0].ulSize < ulSize)
						{
							// The table is full: being sorted ascending, entry 0 is the smallest
							// free range and is evicted only when the new range is larger; a
							// smaller new range is not recorded. An evicted range touching
							// ulNextBlock is returned to the file end, otherwise pending headers
							// are written with WriteGCitems before entry 0 is overwritten.
							if (pGCtable.ulNextBlock ==
								pGCtable.pGCitems[0].ulOffset + pGCtable.pGCitems[0].ulSize)
								pGCtable.ulNextBlock -= pGCtable.pGCitems[0].ulSize;
							else if (pGCtable.pGCitems[0].fChanged)
								fResult = WriteGCitems(pGCtable, 0);
							pGCtable.pGCitems[0].ulOffset = ulOffset;
							pGCtable.pGCitems[0].ulSize = ulSize;
							pGCtable.pGCitems[0].fChanged = fFound = true;
						}
				}
				// Any table change re-merges neighbours and restores the ascending order.
				if (fFound)
				{
					pGCtable.bChanged |= 2;
					PackGCitems(pGCtable);
					SortGCitems(pGCtable);
				}
			}

			return (fResult);
		}

		/// <summary>
		/// Finds room for ulByteSize bytes and returns its first block through ulOffset. Type 2
		/// adds the 8-byte header; type 1 computes (bytes + block size) / block size, which leaves
		/// at least one spare byte, so 512 bytes in 512-byte blocks take 2 blocks; raw data and
		/// type 3 use a plain ceiling. The first entry big enough is the smallest fitting range
		/// because the table is sorted ascending. With no fit, blocks are taken at ulNextBlock,
		/// growing the file. Always returns true.
		/// </summary>
		internal bool GCgetFreeBlock(MEMOGCTABLE pGCtable, ref uint ulOffset,
			uint ulByteSize, bool fRaw)
		{
			bool fFound = false;
			uint ulSize;

			if (bMemoType == 3 || fRaw)
				ulSize = (ulByteSize + uiMemoBlockSize - 1) / uiMemoBlockSize;
			else if (bMemoType == 2)
				ulSize = (ulByteSize + 8 +
					uiMemoBlockSize - 1) / uiMemoBlockSize;
			else if (bMemoType == 1)
				ulSize = (ulByteSize + uiMemoBlockSize) / uiMemoBlockSize;
			else
				ulSize = (ulByteSize + uiMemoBlockSize - 1) / uiMemoBlockSize;

			for (int w = 0; w < pGCtable.usItems; w++)
			{
				if (pGCtable.pGCitems[w].ulSize >= ulSize)
				{
					ulOffset = pGCtable.pGCitems[w].ulOffset;
					pGCtable.pGCitems[w].ulOffset += ulSize;
					pGCtable.pGCitems[w].ulSize -= ulSize;
					// A fully consumed entry is removed by shifting later entries down one place,
					// which keeps the order; a partly used entry keeps its tail, moves up by
					// ulSize blocks and is re-sorted because it shrank.
					if (pGCtable.pGCitems[w].ulSize == 0)
					{
						while (++w < pGCtable.usItems)
						{
							pGCtable.pGCitems[w - 1].ulOffset = pGCtable.pGCitems[w].ulOffset;
							pGCtable.pGCitems[w - 1].ulSize = pGCtable.pGCitems[w].ulSize;
						}
						pGCtable.usItems--;
					}
					else
					{
						pGCtable.pGCitems[w].fChanged = true;
						SortGCitems(pGCtable);
					}
					pGCtable.bChanged |= 2;
					fFound = true;
					break;
				}
			}

			if (!fFound)
			{
				ulOffset = pGCtable.ulNextBlock;
				pGCtable.ulNextBlock += ulSize;
				pGCtable.bChanged |= 1;
			}
			return (true);
		}
		/// <summary>
		/// Clears the free list and change flags; ReadGCdata starts with this so a reused table
		/// never keeps stale entries.
		/// </summary>
		internal void DestroyGCdata(MEMOGCTABLE pGCtable)
		{
			if (pGCtable.pGCitems != null)
			{
				pGCtable.pGCitems.Clear();
				pGCtable.usItems = 0;
			}
			pGCtable.bChanged = 0;
		}

		/*
		 * read FPT header
		 */
		private FPTHEADER ReadFptHeader()
		{
			// Reads up to FptHeaderSize bytes from offset 0; a file shorter than the 512-byte base
			// header yields null, which OpenMemFile treats as no header information.
			byte[] bRawData = memoHandler.ReadBytes(0, FPTHEADER.FptHeaderSize);
			if (bRawData.Length < 512)
				return null;

			FPTHEADER fptHeader = new FPTHEADER();
			int offset = 0;

			/* set block size & type of FPT file: the byte order WriteFptHeader uses */
			bool fLE = (bMemoType == 3 || bMemoType == 1);
			// Only these two fields switch byte order with the type, little-endian for types 1 and
			// 3 and big-endian otherwise; the later numeric fields are read with ToInt, matching
			// the little-endian writes in WriteFptHeader.
			fptHeader.nextBlock = (uint)(fLE ? rddFuncs.ToInt(bRawData, offset, 4) : rddFuncs.ToIntBE(bRawData, offset, 4));
			offset += 4;
			fptHeader.blockSize = (uint)(fLE ? rddFuncs.ToInt(bRawData, offset, 4) : rddFuncs.ToIntBE(bRawData, offset, 4));
			offset += 4;
			fptHeader.signature1 = rddFuncs.ToString(bRawData, offset, 10);
			offset += 10;
			/* nitems in GC table - currently clipper does not use it anymore */
			fptHeader.nGCitems = (uint)rddFuncs.ToInt(bRawData, offset, 2);
			offset += 2;
			/* fill GC table - the structure in FPT file is [2bytes_size, 4bytes_offset] */
			rddFuncs.MemCopy(fptHeader.reserved2, bRawData, offset, 492);
			offset += 492;

			/* Stop here if no flex or CLIP extension, the signature
			 * for flex or CLIP memo files is located in second FPT block. */
			if (bRawData.Length >= offset + 12)
			{
				// The extended fields sit at 512 (second signature), 524 flexRev, 528 flexDir, 532
				// counter, 536 rootBlock and 540 flexSize; each nested length check stops at the
				// first field the read did not fully return, leaving the rest at their defaults.
				fptHeader.signature2 = rddFuncs.ToString(bRawData, offset, 12);
				offset += 12;
				if (bRawData.Length >= offset + 4)
				{
					fptHeader.flexRev = (uint)rddFuncs.ToInt(bRawData, offset, 4);
					offset += 4;
					if (bRawData.Length >= offset + 4)
					{
						fptHeader.flexDir = (uint)rddFuncs.ToInt(bRawData, offset, 4);
						offset += 4;
						if (bRawData.Length >= offset + 4)
						{
							fptHeader.counter = (uint)rddFuncs.ToInt(bRawData, offset, 4);
							offset += 4;
							if (bRawData.Length >= offset + 4)
							{
								fptHeader.rootBlock = (uint)rddFuncs.ToInt(bRawData, offset, 4);
								offset += 4;
								if (bRawData.Length >= offset + 2)
								{
									/* minimal flex memosize */
									fptHeader.flexSize = (uint)rddFuncs.ToInt(bRawData, offset, 2);
									offset += 2;
									/*reserved*/
									int rLen = bRawData.Length - offset;
									rddFuncs.MemCopy(fptHeader.reserved4, bRawData, offset, rLen);
								}
							}
						}
					}
				}
			}

			return fptHeader;
		}

		/*
		 * write FPT header
		 */
		private bool WriteFptHeader(FPTHEADER fptHeader, uint ulSize)
		{
			// Builds the full header image in a zeroed buffer but writes only the first ulSize
			// bytes: 512 for files without the extended fields, 1024 when WriteGCdata or
			// CreateMemFile need them.
			byte[] headerArray = new byte[FPTHEADER.FptHeaderSize];
			int offset = 0;

			if (bMemoType == 3 || bMemoType == 1)
			{
				rddFuncs.PutLEUInt32(headerArray, offset, (int)fptHeader.nextBlock);
				offset += 4;
				rddFuncs.PutLEUInt32(headerArray, offset, (int)fptHeader.blockSize);
				offset += 4;
			}
			else
			{
				rddFuncs.PutBEUInt32(headerArray, offset, fptHeader.nextBlock);
				offset += 4;
				rddFuncs.PutBEUInt32(headerArray, offset, fptHeader.blockSize);
				offset += 4;
			}
			// signature1 is cut to 10 bytes; a shorter signature leaves the remaining bytes zero.
			byte[] temp = rddFuncs.StringToBytes(fptHeader.signature1);

			rddFuncs.MemCopy(headerArray, offset, temp, 0, (temp.Length > 10 ? 10 : temp.Length));
			offset += 10;
			rddFuncs.PutLEUint16(headerArray, offset, (short)fptHeader.nGCitems);
			offset += 2;
			rddFuncs.MemCopy(headerArray, offset, fptHeader.reserved2, 0, 492);
			offset += 492;
			// A missing second signature becomes 12 zero bytes; signature2 is then re-read from
			// the buffer, so the object holds exactly the 12 bytes written.
			if (fptHeader.signature2 == null)
			{
				temp = new byte[12];
			}
			else
			{
				temp = rddFuncs.StringToBytes(fptHeader.signature2);
			}
			rddFuncs.MemCopy(headerArray, offset, temp, 0, (temp.Length > 12 ? 12 : temp.Length));
			fptHeader.signature2 = rddFuncs.ToString(headerArray, offset, 12);
			offset += 12;
			rddFuncs.PutLEUInt32(headerArray, offset, (int)fptHeader.flexRev);
			offset += 4;
			rddFuncs.PutLEUInt32(headerArray, offset, (int)fptHeader.flexDir);
			offset += 4;
			rddFuncs.PutLEUInt32(headerArray, offset, (int)fptHeader.counter);
			offset += 4;
			rddFuncs.PutLEUInt32(headerArray, offset, (int)fptHeader.rootBlock);
			offset += 4;
			rddFuncs.PutLEUint16(headerArray, offset, (short)fptHeader.flexSize);
			offset += 2;

			// Seeking to 0 first makes WriteBytes overwrite the header in place.
			memoHandler.Seek(0, SeekOrigin.Begin);
			return memoHandler.WriteBytes(headerArray, (int)ulSize);
		}

		/// <summary>
		/// Loads the free-block table for the file's layout. Version 2 or type 3 files keep up to
		/// 82 entries in the header's reserved area; type 2 files of version 3 or 4 keep them in a
		/// directory block whose byte offset is flexDir; any other layout gets an empty table with
		/// only ulNextBlock set. ulPrevBlock keeps the starting end-of-file block so WriteGCdata
		/// can tell whether the file shrank. Returns false on an impossible item count or a bad
		/// directory block.
		/// </summary>
		internal bool ReadGCdata(MEMOGCTABLE pGCtable)
		{
			DestroyGCdata(pGCtable);
			pGCtable.fptHeader = ReadFptHeader();

			if (bMemoType == 3 || bMemoType == 1)
				pGCtable.ulNextBlock = pGCtable.fptHeader.nextBlock;
			else
				pGCtable.ulNextBlock = pGCtable.fptHeader.nextBlock;
			pGCtable.ulPrevBlock = pGCtable.ulNextBlock;

			if (uiMemoVersion == 2 ||
				bMemoType == 3)	// (smt uses block size 32 bytes)
			{
				pGCtable.bType = 2;
				// 82 entries of 6 bytes fill the 492-byte reserved area exactly.
				pGCtable.usMaxItem = 82;
				pGCtable.usItems = (int)pGCtable.fptHeader.nGCitems;
				// More stored items than slots means a damaged header, and loading stops with
				// false.
				if (pGCtable.usItems > pGCtable.usMaxItem)
					return false;

				// The list always gets usMaxItem + 1 slots so GCfreeBlock can append until usItems
				// exceeds usMaxItem.
				pGCtable.pGCitems = new System.Collections.Generic.List<MEMOGCITEM>(pGCtable.usMaxItem + 1);
				for (int i = 0; i < pGCtable.usMaxItem + 1; i++)
					pGCtable.pGCitems.Add(new MEMOGCITEM());
				for (int w = 0; w < pGCtable.usItems; w++)
				{
					int offset = w * 6;
					pGCtable.pGCitems[w].ulSize = (uint)rddFuncs.ToInt(pGCtable.fptHeader.reserved2, offset, 2);
					pGCtable.pGCitems[w].ulOffset = (uint)rddFuncs.ToInt(pGCtable.fptHeader.reserved2, offset + 2, 4);
					pGCtable.pGCitems[w].fChanged = false;
				}
			}
			else if (bMemoType == 2)
			{
				if (uiMemoVersion == 3 ||
					uiMemoVersion == 4)
				{
					FPTBLOCK gcBlock = new FPTBLOCK();

					pGCtable.bType = 3;
					pGCtable.usMaxItem = 126;
					pGCtable.ulRevPage = pGCtable.fptHeader.flexRev;
					pGCtable.ulDirPage = pGCtable.fptHeader.flexDir;
					pGCtable.ulCounter = pGCtable.fptHeader.counter;

					// A zero flexDir means no directory block exists yet; WriteGCdata creates one
					// once there are free items.
					if (pGCtable.ulDirPage != 0)
					{
						gcBlock.type = memoHandler.ReadUInt((int)pGCtable.ulDirPage, 4);
						gcBlock.size = memoHandler.ReadUInt((int)pGCtable.ulDirPage + 4, 4);
						// The directory block must carry type 1000 in its header; its size gives
						// both the bytes to read and the capacity, so a 1010-byte block holds
						// (1010 - 2) >> 3 = 126 entries of 8 bytes after the 2-byte count word.
						if (gcBlock.type != 1000)
							return false;
						pGCtable.ulSize = gcBlock.size;
						byte[] dirBlock = memoHandler.ReadBytes((int)pGCtable.ulDirPage + 8, (int)pGCtable.ulSize);
						if (dirBlock.Length != (int)pGCtable.ulSize)
							return false;
						pGCtable.usMaxItem = (ushort)((pGCtable.ulSize - 2) >> 3);
						// WriteGCdata stores the count word as items × 4 + 3, so (word - 3) >> 2
						// recovers the item count; 3 items are stored as 15.
						pGCtable.usItems = rddFuncs.GetLEUInt16(dirBlock) - 3 >> 2;
						int j = pGCtable.usItems < pGCtable.usMaxItem ? pGCtable.usItems : pGCtable.usMaxItem;

						pGCtable.pGCitems = new System.Collections.Generic.List<MEMOGCITEM>(j + 1);
						for (int i = 0; i < j + 1; i++)
							pGCtable.pGCitems.Add(new MEMOGCITEM());
						for (int w = 0; w < pGCtable.usItems; w++)
						{
							// Directory entries hold byte offsets and byte sizes at +2 and +6 of
							// each 8-byte slot; dividing by the block size converts them to the
							// block units the rest of the table uses.
							pGCtable.pGCitems[w].ulOffset = (uint)rddFuncs.ToInt(dirBlock, w * 8 + 2, 4) / uiMemoBlockSize;
							pGCtable.pGCitems[w].ulSize = (uint)rddFuncs.ToInt(dirBlock, w * 8 + 6, 4) / uiMemoBlockSize;
							pGCtable.pGCitems[w].fChanged = false;
						}
						dirBlock = null;
					}
				}
			}

			// Sorting right after loading re-establishes the ascending-size order the allocation
			// code relies on, whatever order the file held.
			if (pGCtable.pGCitems != null)
				SortGCitems(pGCtable);
			return true;
		}

		/// <summary>
		/// Persists the free table when bChanged is nonzero. Bit 1 marks a changed ulNextBlock and
		/// bit 2 changed entries, so bChanged &gt; 1 means entries must be rewritten. The header is
		/// rewritten, 512 bytes by default and 1024 for directory-block tables, and the file is
		/// truncated when ulNextBlock ended below its value at load time. bChanged is cleared at
		/// the end whether or not writing succeeded.
		/// </summary>
		internal bool WriteGCdata(MEMOGCTABLE pGCtable)
		{
			bool fResult = true;
			uint ulNewSize = 512;

			if (pGCtable.bChanged > 0)
			{
				if (pGCtable.bType == 2)
				{
					// When the table holds more entries than fit, only the last nGCitems are kept;
					// sorted ascending, these are the largest free ranges.
					ushort nGCitems = (ushort)(pGCtable.usItems < pGCtable.usMaxItem ? pGCtable.usItems : pGCtable.usMaxItem);
					pGCtable.fptHeader.nGCitems = nGCitems;
					rddFuncs.MemSet(pGCtable.fptHeader.reserved2, (byte)0, pGCtable.fptHeader.reserved2.Length);
					int last = pGCtable.usItems - nGCitems;
					for (int i = last; i < pGCtable.usItems; i++)
					{
						rddFuncs.PutLEUint16(pGCtable.fptHeader.reserved2, (i - last) * 6, (short)pGCtable.pGCitems[i].ulSize);
						rddFuncs.PutLEUInt32(pGCtable.fptHeader.reserved2, (i - last) * 6 + 2, (int)pGCtable.pGCitems[i].ulOffset);
					}
				}
				else if (pGCtable.bType == 3)
				{
					// Every save of a directory-block table increments the header counter.
					ulNewSize = 1024;
					pGCtable.ulCounter++;
					// With no free items left, the directory pages are released only when they lie
					// at the end of the file. ulTempBlock is one page's block count, doubled when
					// a second page exists, and the lower of the two byte offsets is the start.
					// 1010-byte pages with 64-byte blocks take 16 blocks each, 32 together;
					// starting at block 100 with ulNextBlock 132, ulNextBlock drops to 100.
					if (pGCtable.usItems == 0 && pGCtable.ulDirPage != 0)
					{
						uint ulPage = pGCtable.ulDirPage;
						uint ulTempBlock = (pGCtable.ulSize + uiMemoBlockSize - 1) / uiMemoBlockSize;
						if (pGCtable.ulRevPage != 0)
						{
							ulTempBlock <<= 1;
							if (pGCtable.ulDirPage > pGCtable.ulRevPage)
								ulPage = pGCtable.ulRevPage;
						}
						ulPage /= uiMemoBlockSize;
						if (ulPage + ulTempBlock == pGCtable.ulNextBlock)
						{
							pGCtable.ulDirPage = pGCtable.ulRevPage = 0;
							pGCtable.ulNextBlock -= ulTempBlock;
						}
					}
					else if (pGCtable.usItems > 0 && pGCtable.ulDirPage == 0)
					{
						// Free items but no directory yet: two 1010-byte pages are allocated
						// through the table itself, and their block numbers are turned into byte
						// offsets, the unit flexDir and flexRev hold.
						pGCtable.ulSize = 1010;
						fResult = GCgetFreeBlock(pGCtable, ref pGCtable.ulDirPage, pGCtable.ulSize, false);
						if (fResult)
						{
							pGCtable.ulDirPage *= uiMemoBlockSize;
							fResult = GCgetFreeBlock(pGCtable, ref pGCtable.ulRevPage, pGCtable.ulSize, false);
							pGCtable.ulRevPage *= uiMemoBlockSize;
						}
						pGCtable.bChanged |= 2;
					}
					// The directory page holds the count word followed by 8-byte pairs of byte
					// offset and byte size; unused bytes keep the fill value 173. The second page
					// gets the same entries with size and offset swapped. A failed write throws
					// instead of returning false.
					if (pGCtable.ulDirPage != 0 && pGCtable.bChanged > 1)
					{
						ushort nGCitems = (ushort)(pGCtable.usItems < pGCtable.usMaxItem ? pGCtable.usItems : pGCtable.usMaxItem);
						FPTBLOCK gcBlock = new FPTBLOCK();
						gcBlock.type = 1000;
						gcBlock.size = pGCtable.ulSize;
						byte[] bData = new byte[pGCtable.ulSize];
						rddFuncs.MemSet(bData, (byte)173, (int)pGCtable.ulSize);
						rddFuncs.PutLEUint16(bData, (short)((nGCitems << 2) + 3));
						int last = pGCtable.usItems - nGCitems;
						for (int i = last; i < pGCtable.usItems; i++)
						{
							rddFuncs.PutLEUInt32(bData, (i - last) * 8 + 2, (int)(pGCtable.pGCitems[i].ulOffset * uiMemoBlockSize));
							rddFuncs.PutLEUInt32(bData, (i - last) * 8 + 6, (int)(pGCtable.pGCitems[i].ulSize * uiMemoBlockSize));
						}
						if (!memoHandler.FileWriteAt(gcBlock.GetByteBuffer(), FPTBLOCK.FptBlockSize, (int)pGCtable.ulDirPage) ||
							!memoHandler.FileWriteAt(bData, (int)pGCtable.ulSize, (int)pGCtable.ulDirPage + 8))
							throw new DbfException(DbfErrorMessage.ErrorWrite);
						if (pGCtable.ulRevPage != 0)
						{
							for (int i = last; i < pGCtable.usItems; i++)
							{
								rddFuncs.PutLEUInt32(bData, (i - last) * 8 + 2, (int)(pGCtable.pGCitems[i].ulSize * uiMemoBlockSize));
								rddFuncs.PutLEUInt32(bData, (i - last) * 8 + 6, (int)(pGCtable.pGCitems[i].ulOffset * uiMemoBlockSize));
							}
							if (!memoHandler.FileWriteAt(gcBlock.GetByteBuffer(), FPTBLOCK.FptBlockSize, (int)pGCtable.ulRevPage) ||
								!memoHandler.FileWriteAt(bData, (int)pGCtable.ulSize, (int)pGCtable.ulRevPage + 8))
								throw new DbfException(DbfErrorMessage.ErrorWrite);
						}
						bData = null;
					}
					pGCtable.fptHeader.flexRev = pGCtable.ulRevPage;
					pGCtable.fptHeader.flexDir = pGCtable.ulDirPage;
					pGCtable.fptHeader.counter = pGCtable.ulCounter;
				}
				// After the directory, each changed free range gets its own block header through
				// WriteGCitems.
				if (pGCtable.bChanged > 1)
					if (fResult)
						fResult = WriteGCitems(pGCtable, 0);
				if (fResult)
				{
					if (bMemoType == 3 || bMemoType == 1)
						pGCtable.fptHeader.nextBlock = pGCtable.ulNextBlock;
					else
						pGCtable.fptHeader.nextBlock = pGCtable.ulNextBlock;
					memoHandler.Seek(0, SeekOrigin.Begin);
					if (!WriteFptHeader(pGCtable.fptHeader, ulNewSize))
						throw new DbfException(DbfErrorMessage.ErrorWrite);
					// Truncating at ulNextBlock's byte offset drops blocks released at the file
					// end since ReadGCdata ran.
					if (pGCtable.ulNextBlock < pGCtable.ulPrevBlock)
						memoHandler.SetLength((uint)GetBlockOffset(pGCtable.ulNextBlock));
				}
				fMemoFlush = true;
				pGCtable.bChanged = 0;
			}
			return (fResult);
		}

		/*
		 * Get the size of memo block from this object
		 * this is rather internal method but I'm not sure
		 * if it can be useful for user so let's livw it
		 */
		public uint GetMemoLen(uint uiIndex)
		{
			// Returns the stored data length of field uiIndex (1-based). A nonzero length from
			// GetMemoData is returned as is. Otherwise type 2 reads the big-endian size at bytes
			// 4..7 of the block header, and type 1 scans from the block start in 512-byte reads
			// until a byte 26 or a short read: 700 bytes of data end in the second read at w =
			// 188, giving 512 + 188 = 700. Type 3 files and block 0 return 0.
			uint ulBlock = 0, ulLen = 0, ulType = 0;

			if (GetMemoData((int)uiIndex - 1, ref ulBlock, ref ulLen, ref ulType))
				if (ulBlock != 0)
				{
					if (ulLen == 0)
						if (bMemoType == 1 ||
							bMemoType == 2)
						{
							int offset = GetBlockOffset(ulBlock);
							if (bMemoType == 1)
							{
								byte[] bBuffer;
								uint c;
								int w;

								do
								{
									/* read from d:hb memo fields contain ctrl-Z at end */
									bBuffer = memoHandler.ReadBytes(offset, 512);

									c = (uint)bBuffer.Length;
									offset += (int)c;
									if (c <= 0)
										break;
									for (w = 0; w < c && bBuffer[w] != (byte)26; w++) ;
									ulLen += (uint)w;
								}
								while (w == 512);
							}
							else
							{
								byte[] row = memoHandler.ReadBytes(offset, 8);
								ulLen = rddFuncs.GetBEUInt32(row, 4);
							}
						}
				}
			return (ulLen);    /* actual length of data */
		}

		public string GetMemoType(ushort uiIndex)
		{
			throw new DbfNotImplementedException();
		}
		#endregion
		#region SMT
		private uint CountSMTItemLength(object pItem, ref uint pulArrayCount)
		{
			throw new DbfNotImplementedException();
		}

		private bool CountSMTDataLength(ref int pfOffset)
		{
			throw new DbfNotImplementedException();
		}

		private uint StoreSMTItem(object pItem, ref byte[] bBufPtr)
		{
			throw new DbfNotImplementedException();
		}

		private bool ReadRawSMTItem(object pItem, ref int pfOffset)
		{
			throw new DbfNotImplementedException();
		}

		private bool ReadSMTItem(ref byte[] pbMemoBuf, byte bBufEnd, ref object pItem)
		{
			throw new DbfNotImplementedException();
		}
		#endregion
		#region SIX

		/*
		* Detect object data type
		*/
		private char GetObjectType(object pItem)
		{
			// Maps a value to a one-letter code from its runtime type: strings and byte arrays C,
			// int, long and byte I, float, double and decimal N, DateTime D, bool L, any array A,
			// anything else U. pItem must not be null, since GetType is called on it.
			Type eType = pItem.GetType();
			if (eType == typeof(string) || eType == typeof(byte[]))
				return 'C';
			if (eType == typeof(int) || eType == typeof(long) || eType == typeof(byte))
				return 'I';
			if (eType == typeof(float) || eType == typeof(double) || eType == typeof(decimal))
				return 'N';
			if (eType == typeof(DateTime))
				return 'D';
			if (eType == typeof(bool))
				return 'L';
			if (eType == typeof(Array))
				return 'A';
			if (pItem is Array) // No object!
				return 'A';
			return 'U';
		}

		/*
		 * SIX6 - clipper compatible
		 * count size of memo block (14 bytes for each item header)
		 */
		private uint CountSixItemLength(object pItem, ref uint pulArrayCount)
		{
			// Computes the buffer size StoreSixItem needs: 14 header bytes per item, plus the
			// length of strings and byte arrays, with array elements counted recursively and
			// pulArrayCount incremented once per array. The array {"ab", 5} needs 14 + (14 + 2) +
			// 14 = 44 bytes. In version 2, element counts and string lengths are capped at 65535.
			uint ulArrayCount = 0, u;
			uint ulDataLen;

			switch (GetObjectType(pItem))
			{
				case 'A':
					pulArrayCount++;
					ulDataLen = 14;
					ulArrayCount = (uint)((Array)pItem).Length;
					if (uiMemoVersion == 2)
						ulArrayCount = (uint)(ulArrayCount < ushort.MaxValue ? ulArrayCount : ushort.MaxValue);
					for (u = 0; u < ulArrayCount; u++)
						ulDataLen += CountSixItemLength(((Array)pItem).GetValue(u), ref pulArrayCount);
					break;
				case 'C':
					ulDataLen = 14;
					if (pItem is string)
						ulArrayCount = (uint)((string)pItem).Length;
					else if (pItem is byte[])
						ulArrayCount = (uint)((byte[])pItem).Length;
					if (uiMemoVersion == 2 && ulArrayCount > ushort.MaxValue)
						ulArrayCount = ushort.MaxValue;
					ulDataLen += ulArrayCount;
					break;
				case 'D':
				case 'I':
				case 'L':
				case 'M':
				case 'N':
				default:
					ulDataLen = 14;
					break;
			}
			return (ulDataLen);
		}

		/*
		 * SIX6 - clipper compatible
		 * store pItem in Six memo block
		 */
		private uint StoreSixItem(object pItem, byte[] bBufPtr, ref int bufOffset)
		{
			// Serializes one item at bufOffset as a 14-byte little-endian header and advances
			// bufOffset past it and any data. Bytes 0..1 hold the type code ReadSixItem reads
			// back: 2 int32, 8 double, 32 date, 128 logical, 1024 string, 32768 array, 0
			// otherwise. Values go at byte 6; int and double headers also store a length and
			// decimals at bytes 2 and 4; strings and arrays store their length or element count at
			// byte 2. Array elements follow their header, each stored recursively.
			uint ulArrayCount = 0, ulSize = 0;
			uint u, ulDataLen = 14;
			double dNumber;
			int iValue, iLen, iDec;

			switch (GetObjectType(pItem))
			{
				case 'A':
					rddFuncs.PutLEUint16(bBufPtr, bufOffset, (ushort)32768);
					ulArrayCount = (uint)((Array)pItem).Length;
					if (uiMemoVersion == 2)
						ulArrayCount = (uint)(ulArrayCount < ushort.MaxValue ? ulArrayCount : ushort.MaxValue);
					rddFuncs.PutLEUInt32(bBufPtr, bufOffset + 2, (int)ulArrayCount);
					bufOffset += 14;
					for (u = 0; u < ulArrayCount; u++)
						ulDataLen += StoreSixItem(((Array)pItem).GetValue(u), bBufPtr, ref bufOffset);
					break;
				case 'I':
					iValue = System.Convert.ToInt32(pItem);
					iLen = 8;
					iDec = 0;
					// Values passing LimitInt32 become type 2 with length 8; otherwise the value
					// is stored as a type 8 double with length 18 and 4 decimals.
					if (rddFuncs.LimitInt32(iValue))
					{
						rddFuncs.PutLEUint16(bBufPtr, bufOffset, (short)2);
						rddFuncs.PutLEUint16(bBufPtr, bufOffset + 2, (short)iLen);
						rddFuncs.PutLEUint16(bBufPtr, bufOffset + 4, (short)iDec);
						rddFuncs.PutLEUInt32(bBufPtr, bufOffset + 6, iValue);
						bufOffset += 14;
					}
					else
					{
						iLen = 18;
						iDec = 4;
						rddFuncs.PutLEUint16(bBufPtr, bufOffset, (short)8);
						rddFuncs.PutLEUint16(bBufPtr, bufOffset + 2, (short)iLen);
						rddFuncs.PutLEUint16(bBufPtr, bufOffset + 4, (short)iDec);
						rddFuncs.PutLEDouble(bBufPtr, bufOffset + 6, iValue);
						bufOffset += 14;
					}
					break;
				case 'N':
					dNumber = System.Convert.ToDouble(pItem);
					iLen = 18;
					iDec = 4;
					rddFuncs.PutLEUint16(bBufPtr, bufOffset, (short)8);
					rddFuncs.PutLEUint16(bBufPtr, bufOffset + 2, (short)iLen);
					rddFuncs.PutLEUint16(bBufPtr, bufOffset + 4, (short)iDec);
					rddFuncs.PutLEDouble(bBufPtr, bufOffset + 6, dNumber);
					bufOffset += 14;
					break;
				case 'D':
					{
						DateTime dDate = System.Convert.ToDateTime(pItem);
						int lDate = rddFuncs.DateEncode(dDate);
						rddFuncs.PutLEUint16(bBufPtr, bufOffset, (short)32);
						rddFuncs.PutLEUInt32(bBufPtr, bufOffset + 6, lDate);
						bufOffset += 14;

						break;
					}
				case 'L':
					rddFuncs.PutLEUint16(bBufPtr, bufOffset, (short)128);
					bBufPtr[bufOffset + 6] = ((bool)pItem) ? (byte)1 : (byte)0;
					bufOffset += 14;
					break;
				case 'C':
					rddFuncs.PutLEUint16(bBufPtr, bufOffset, (short)1024);
					if (pItem is string)
						ulSize = (uint)((string)pItem).Length;
					else if (pItem is byte[])
						ulSize = (uint)((byte[])pItem).Length;
					if (uiMemoVersion == 2 && ulSize > ushort.MaxValue)
						ulSize = ushort.MaxValue;
					/* Very big blocks are written in binary way (by PUTFILE())
					 * without setting size member in type header to 0xffff.
					 * I do not know the exact limit when it's forced.
					 * Usually it's > 20k. In Clipper the CHAR memo limit
					 * is near 20 or 30k */
					rddFuncs.PutLEUInt32(bBufPtr, bufOffset + 2, (int)(short)ulSize);
					bufOffset += 14;
					if (ulSize > 0)
					{
						byte[] byteArray;
						if (pItem is string)
						{
							byteArray = this.Encoder.GetBytes((string)pItem);
						}
						else
							byteArray = (byte[])pItem;

						// The data follows the header directly and bufOffset moves past it, so the
						// next array element starts right after.
						rddFuncs.MemCopy(bBufPtr, bufOffset, byteArray, 0, (int)ulSize);
						bufOffset += (int)ulSize;
					}
					break;
				default:
					rddFuncs.PutLEUint16(bBufPtr, bufOffset, (short)0);
					bufOffset += 14;
					break;
			}
			return (ulDataLen);
		}

		/// <summary>
		/// Decodes one item written by StoreSixItem starting at offset, never reading past bBufEnd,
		/// and leaves offset just after it. Fixed types consume 14 bytes; strings consume 14 plus
		/// their length; arrays consume their header and then each element by recursion, which is
		/// why ulLen is set to 0 before the final advance. A truncated header, a string running
		/// past bBufEnd or an unknown type code throws; a failed element stops filling the array
		/// and returns false.
		/// </summary>
		private bool ReadSixItem(ref byte[] pbMemoBuf, ref int offset, int bBufEnd, ref object pItem)
		{
			uint itemType, u, ulLen;
			bool fOk = true;

			/* Clipper memo blocks has no length, we cannot control
			 * the memo integrity */
			ulLen = 14;
			if (bBufEnd - offset >= (int)ulLen)
			{
				itemType = rddFuncs.GetLEUInt16(pbMemoBuf, offset);
				switch (itemType)
				{
					case 0:
						pItem = null;
						break;
					case 2:
						pItem = (rddFuncs.GetLEUint32(pbMemoBuf, offset + 6));
						break;
					case 8:
						pItem = (BitConverter.ToDouble(pbMemoBuf, offset + 6));
						break;
					case 32:
						pItem = (rddFuncs.ToDateTime((int)rddFuncs.GetLEUint32(pbMemoBuf, offset + 6), 0));
						break;
					case 128:
						pItem = (rddFuncs.GetLEUInt16(pbMemoBuf, offset + 6) != 0);
						break;
					case 1024:
						ulLen = rddFuncs.GetLEUint32(pbMemoBuf, offset + 2);
						// Version 2 keeps only the low 16 bits of the stored length, matching the
						// 65535 cap applied when writing.
						if (uiMemoVersion == 2)
							ulLen &= ushort.MaxValue;
						offset += 14;
						if (bBufEnd - offset >= (int)ulLen)
							pItem = this.Encoder.GetString(pbMemoBuf, offset, (int)ulLen);
						else
						{
							throw new DbfException(DbfErrorMessage.FPTCorrupt + " '" + itemType + "'", MemoFileName);
						}
						break;
					case 32768:
						ulLen = rddFuncs.GetLEUint32(pbMemoBuf, offset + 2);
						if (uiMemoVersion == 2)
							ulLen &= ushort.MaxValue;
						offset += 14;
						object[] pArrItem = new object[ulLen];
						for (u = 0; u < ulLen; u++)
						{
							object pTempItem = null;
							fOk = ReadSixItem(ref pbMemoBuf, ref offset, bBufEnd, ref pTempItem);
							if (!fOk)
								break;
							pArrItem[u] = pTempItem;
						}
						pItem = pArrItem;
						ulLen = 0;
						break;
					default:
						throw new DbfException(DbfErrorMessage.FPTCorrupt + " '" + itemType + "'", MemoFileName);
				}
				offset += (int)ulLen;
			}
			else
				throw new DbfException(DbfErrorMessage.FPTCorrupt, MemoFileName);
			return fOk;
		}
		#endregion

		#region Flex specific
		private uint CountFlexItemLength(object pItem, ref uint pulArrayCount)
		{
			throw new DbfNotImplementedException();
		}

		private void StoreFlexItem(object pItem, ref byte[] bBufPtr)
		{
			throw new DbfNotImplementedException();
		}

		private bool ReadFlexItem(ref byte[] pbMemoBuf, byte bBufEnd, ref object pItem, bool bRoot)
		{
			throw new DbfNotImplementedException();
		}
		#endregion

		#region Low level file functions

		/// <summary>
		/// copy raw file
		/// </summary>
		/// <param name="pSrc"></param>
		/// <param name="from"></param>
		/// <param name="hDst"></param>
		/// <param name="size"></param>
		/// <returns>bool</returns>
		internal bool CopyToRawFile(Win32File pSrc, int from, Win32File hDst, int size)
		{
			// Copies size bytes starting at byte from of pSrc to hDst's current position in chunks
			// of at most 64 KiB, so 150000 bytes go as 65536, 65536 and 18928. A read returning no
			// bytes or a failed write stops the copy with false; a zero size copies nothing and
			// succeeds.
			bool fSuccess = true;

			if (size != 0)
			{
				int ulSize = 0;
				uint ulBuffer = (uint)(0x10000 < size ? 0x10000 : size);

				do
				{
					int n = ulBuffer < size - ulSize ? (int)ulBuffer : size - ulSize;
					byte[] bBuffer = pSrc.ReadBytes(from + ulSize, n);

					uint d = (uint)bBuffer.Length;
					if (d <= 0)
						fSuccess = false;
					else if (!hDst.WriteBytes(bBuffer, (int)d))
						fSuccess = false;
					else
						ulSize += (int)d;
				}
				while (fSuccess && ulSize < size);
			}
			return (fSuccess);
		}

		/// <summary>
		/// Copy a block of bytes from one file to another
		/// </summary>
		/// <param name="pSrc"></param>
		/// <param name="from"></param>
		/// <param name="pDst"></param>
		/// <param name="to"></param>
		/// <param name="size"></param>
		/// <returns>
		///		0 - OK
		///		1 - source file read error
		///		2 - destination file write error
		///	</returns>
		public int CopyToFile(Win32File pSrc, int from, Win32File pDst, int to, int size)
		{
			// Same chunked copy, but each chunk is written at the explicit position to + copied,
			// so the destination's current position does not matter; the result code tells which
			// side failed.
			int iResult = 0;

			if (size != 0)
			{
				int ulSize = 0;
				uint ulBuffer = (uint)(0x10000 < size ? 0x10000 : size);

				do
				{
					int n = (int)ulBuffer < size - ulSize ? (int)ulBuffer : size - ulSize;
					byte[] bBuffer = pSrc.ReadBytes(from + ulSize, n);

					uint d = (uint)bBuffer.Length;
					if (d <= 0)
						iResult = 1;
					else if (!pDst.FileWriteAt(bBuffer, (int)d, to + ulSize))
						iResult = 2;
					else
						ulSize += (int)d;
				}
				while (iResult == 0 && ulSize < size);
			}
			return (iResult);
		}

		private bool ReadRawBlock(ref byte[] bBuffer, int ibBufferOffset, Win32File hFile, uint ulBlock, uint ulSize)
		{
			throw new DbfNotImplementedException();
		}
		private bool ReadBlobBlock(object pItem, Win32File hFile, uint ulBlock, ushort uiMode)
		{
			throw new DbfNotImplementedException();
		}
		private bool ReadSMTBlock(object pItem, uint ulBlock, uint ulSize)
		{
			throw new DbfNotImplementedException();
		}

		#endregion
		/// <summary>
		/// Reads the memo of field uiIndex (1-based) into pItem, or copies its raw bytes to hFile
		/// when one is given. With uiIndex 0 the block number comes from ulBlock and the file must
		/// have direct access; otherwise GetMemoData supplies it. ulStart and ulCount select a byte
		/// range of the data. The decoded value depends on bMemoType and the type in the block
		/// header; block 0 yields null and true.
		/// </summary>
		internal bool GetMemo(uint uiIndex, ref object pItem, Win32File hFile, uint ulBlock, uint ulStart, uint ulCount)
		{
			bool fResult;
			uint ulLen = 0, ulType = 0;
			if (uiIndex != 0)
				fResult = GetMemoData((int)uiIndex - 1, ref ulBlock, ref ulLen, ref ulType);
			else
			{
				if (!this.HasDirectAccess())
					throw new DbfException(DbfErrorMessage.MethodUnsupported);
				fResult = true;
			}
			if (!fResult)
				return (fResult);
			if (ulBlock > 0)
			{
				byte[] byteBuffer;
				int offset = GetBlockOffset(ulBlock);

				/* Only FPT uses MEMO blocks headers */
				if (bMemoType == 2)
				{
					byte[] xType = null;
					// Type 2 blocks start with an 8-byte header, big-endian type then big-endian
					// length, and the data follows it.
					fResult = memoHandler.ReadBytes(ref xType, offset, 8);
					if (!fResult) return false;

					offset += 8;
					ulType = rddFuncs.ToUIntBE(xType, 0, 4);
					ulLen = rddFuncs.ToUIntBE(xType, 4, 4);
				}
				else if (bMemoType == 1)
				{
					ulLen = this.GetMemoLen(uiIndex);
					ulType = 0;
				}

				/* Check if the block header has different type than the
				 * one stored in table header. To protect our code against
				 * messed DBFs we can just ignore reading memo from blocks
				 * which has different types. They cannot be ever correctly
				 * read as DBT/FPT or FLEX/CLIP */
				if (ulStart != 0 || ulCount != 0)
				{
					// A byte range is honoured only for block types whose data is plain bytes; for
					// others ulStart and ulCount are reset so the whole item is read and decoded.
					if (bMemoType == 2)
					{
						if (ulType != 1 &&
						ulType != 0 &&
						ulType != 2)
							ulStart = ulCount = 0;
					}
					else if (bMemoType == 3)
					{
						if (ulType != 1)
							ulStart = ulCount = 0;
					}
				}

				// With ulLen 100, ulStart 10 and ulCount 20 the length becomes 90, then 20, and
				// reading starts 10 bytes into the data; a start at or past the end gives length
				// 0.
				if (ulStart >= ulLen)
					ulLen = 0;
				else
					ulLen -= ulStart;
				if (ulCount != 0 && ulCount < ulLen)
					ulLen = ulCount;
				if (ulStart != 0 && ulLen != 0)
					offset += (int)ulStart;
				if (hFile != null)
					return CopyToRawFile(memoHandler, offset, hFile, (int)ulLen);

				// Type 2 buffers are at least 8 bytes so the fixed-size decodes below, up to an
				// 8-byte double, stay in bounds even for short data; the extra byte keeps index
				// ulLen readable for ReadSMTItem and ReadFlexItem.
				if (bMemoType == 2)
					byteBuffer = new byte[System.Math.Max(ulLen + 1, 8)];
				else
					byteBuffer = new byte[ulLen + 1];
				if (byteBuffer == null)
					throw new DbfException(DbfErrorMessage.FPTCorrupt, MemoFileName);
				if (ulLen > 0 && !memoHandler.ReadBytes(ref byteBuffer, offset, (int)ulLen))
					throw new DbfException(DbfErrorMessage.ErrorRead);
				if (bMemoType == 1)
				{
					if ((Fields[(int)uiIndex - 1].Flags & DbfFieldFlags.Binary) != 0)
						pItem = byteBuffer;
					else
						pItem = this.Encoder.GetString(byteBuffer, 0, (int)ulLen);
				}
				else if (bMemoType == 3)
				{
					if (ulType == 1)
					{
						pItem = this.Encoder.GetString(byteBuffer, 0, (int)ulLen);
					}
					else
					{
						if (ulLen == 0 || byteBuffer[0] != (byte)ulType)
						{
							fResult = false;
							pItem = null;
						}
						else
						{
							byte[] lpbMemoBuf = byteBuffer;
							fResult = ReadSMTItem(ref lpbMemoBuf, lpbMemoBuf[ulLen], ref pItem);
						}
					}
				}
				else
				{
					// Type 1 is text, or bytes for binary fields, and 0 is raw bytes; the codes
					// StoreSixItem writes go to ReadSixItem; codes 1006 to 1017 hold one scalar:
					// 1006 null, 1007 and 1008 logical, 1009 a date, 1010 to 1015 integers of 1, 2
					// or 4 bytes, 1016 a double, 1017 zero. Unknown types yield null.
					switch (ulType)
					{
						case 2:
							{
								// For VisualFox tables type 2 is plain text or bytes; for other
								// tables it is an encoded item unless the field is binary.
								if (TableType == DBFTableType.VisualFox)
								{
									if ((Fields[(int)uiIndex - 1].Flags & DbfFieldFlags.Binary) != 0)
										pItem = byteBuffer;
									else
										pItem = this.Encoder.GetString(byteBuffer, 0, (int)ulLen);
								}
								else
								{
									if ((Fields[(int)uiIndex - 1].Flags & DbfFieldFlags.Binary) != 0)
										pItem = byteBuffer;
									else
									{
										byte[] lpbMemoBuf = byteBuffer;
										int memoOffset = 0;
										fResult = ReadSixItem(ref lpbMemoBuf, ref memoOffset, (int)ulLen, ref pItem);
									}
								}
								break;
							}
						case 8:
						case 32:
						case 128:
						case 1024:
						case 32768:
							{
								byte[] lpbMemoBuf = byteBuffer;
								int memoOffset = 0;
								fResult = ReadSixItem(ref lpbMemoBuf, ref memoOffset, (int)ulLen, ref pItem);
								break;
							}
						case 1002:
							{
								byte[] lpbMemoBuf = byteBuffer;
								fResult = ReadFlexItem(ref lpbMemoBuf, lpbMemoBuf[ulLen], ref pItem, true);
								break;
							}
						case 1006:
							pItem = null;
							break;
						case 1007:
							pItem = true;
							break;
						case 1008:
							pItem = false;
							break;
						case 1009:
							{
								int lDate = (int)rddFuncs.GetLEUint32(byteBuffer);
								pItem = rddFuncs.ToDateTime(lDate, 0);

								break;
							}
						case 1010:
							pItem = (int)byteBuffer[0];
							break;
						case 1011:
							pItem = (int)byteBuffer[0];
							break;
						case 1012:
							pItem = (int)rddFuncs.GetLEUInt16(byteBuffer);
							break;
						case 1013:
							pItem = (int)rddFuncs.GetLEUInt16(byteBuffer);
							break;
						case 1014:
							pItem = (int)rddFuncs.GetLEUint32(byteBuffer);
							break;
						case 1015:
							pItem = (int)rddFuncs.GetLEUint32(byteBuffer);
							break;
						case 1016:
							pItem = rddFuncs.GetLEDouble(byteBuffer, 0);
							break;
						case 1017:
							pItem = 0.0;
							break;
						case 1:
							if ((Fields[(int)uiIndex - 1].Flags & DbfFieldFlags.Binary) != 0)
								pItem = byteBuffer;
							else
								pItem = this.Encoder.GetString(byteBuffer, 0, (int)ulLen);
							break;
						case 0:
							pItem = byteBuffer;
							break;
						default:
							pItem = null;
							break;
					}
				}
				byteBuffer = null;
			}
			else
				pItem = null;
			return (fResult);
		}

		/// <summary>
		/// Write ulLen bytes of bBufPtr to a block of the memo file
		/// </summary>
		/// <param name="ulBlock">old block number in MEMO</param>
		/// <param name="ulSize">old memo block size</param>
		/// <param name="bBufPtr">data</param>
		/// <param name="hFile">MEMO file handler</param>
		/// <param name="ulType">new data type, or 0xDEADBEAF for raw data</param>
		/// <param name="ulLen">length of data in bytes</param>
		/// <param name="ulStoredBlock">new block number in MEMO file</param>
		/// <returns>bool - false if error</returns>
		internal bool WriteMemo(uint ulBlock, uint ulSize, ref byte[] bBufPtr, Win32File hFile,
			uint ulType, uint ulLen, ref uint ulStoredBlock)
		{
			// Replaces a memo block: frees the old range (ulBlock, ulSize) and stores ulLen bytes
			// of bBufPtr in a new range whose number is returned through ulStoredBlock, or 0 when
			// nothing is stored. The free table is read from the header on each call and written
			// back at the end, so the caller must hold the exclusive memo lock. Raw data
			// (0xDEADBEAF) gets no block header and is sized without one.
			MEMOGCTABLE gcTable;
			bool fResult;
			// A new block is needed for any data, and for type 2 also for empty items whose type
			// alone carries the value, such as the null and logical codes.
			bool fNewBlock = (ulLen != 0 || (bMemoType == 2 &&
				ulType != 1 && ulType != 0 &&
				ulType != 0xDEADBEAF));

			// Nothing stored before and nothing to store: the file is not touched.
			if (ulBlock == 0 && !fNewBlock)
			{
				ulStoredBlock = 0;
				return (true);
			}

			gcTable = new MEMOGCTABLE();
			fResult = ReadGCdata(gcTable);
			if (!fResult)
				return (fResult);

			if (ulBlock > 0)
			{
				fResult = GCfreeBlock(gcTable, ulBlock, ulSize, (ulType == 0xDEADBEAF));
				if (!fResult)
				{
					DestroyGCdata(gcTable);
					return (fResult);
				}
			}

			if (fNewBlock)
			{
				fResult = GCgetFreeBlock(gcTable, ref ulStoredBlock, ulLen, (ulType == 0xDEADBEAF));
				if (!fResult)
				{
					DestroyGCdata(gcTable);
					return (fResult);
				}
				int offset = GetBlockOffset(ulStoredBlock);

				// The type 2 header records the new type and data length; the data then follows at
				// offset + 8.
				if (bMemoType == 2 && ulType != 0xDEADBEAF)
				{
					FPTBLOCK fptBlock = new FPTBLOCK();
					fptBlock.type = ulType;
					fptBlock.size = ulLen;
					if (!memoHandler.FileWriteAt(fptBlock.GetByteBuffer(), FPTBLOCK.FptBlockSize, offset))
						throw new DbfException(DbfErrorMessage.ErrorWrite);
					offset += 8;
				}
				if (fResult && ulLen > 0)
				{
					if (hFile != null)
						throw new DbfException("Write in another file.");	// Not Implemented
					else
						if (!memoHandler.FileWriteAt(bBufPtr, (int)ulLen, offset))
							fResult = false;
						else
							offset += (int)ulLen;
				}
				// Type 1 data ends with two byte-26 markers because its length is found by
				// scanning. For version 3, when data plus header does not fill the last block, one
				// byte is written at that block's last byte so the file reaches the block
				// boundary; 100 bytes in 64-byte blocks take 2 blocks and the byte lands at the
				// end of the second.
				if (fResult)
					if (bMemoType == 1)	// Mark end of block - size not stored by SIX
						memoHandler.FileWriteAt(rddFuncs.StringToBytes("\x1A\x1A"), 2, offset);
					else if (uiMemoVersion == 3 &&
						(ulLen + 8) % uiMemoBlockSize != 0)
					{
						uint ulSize2 = (ulLen + 8 + uiMemoBlockSize - 1) / uiMemoBlockSize;
						memoHandler.FileWriteAt(rddFuncs.StringToBytes("¯"), 1, GetBlockOffset(ulStoredBlock + ulSize2) - 1);
					}
				fMemoFlush = true;
			}
			else
				ulStoredBlock = 0;

			// The table is saved only if the data write succeeded; DestroyGCdata runs either way.
			if (fResult)
				fResult = WriteGCdata(gcTable);
			DestroyGCdata(gcTable);

			return (fResult);
		}

		/// <summary>
		/// Encodes pItem and writes it through WriteMemo in place of the field's old block. Strings
		/// are stored as encoded text of type 1 in every layout. For other values type 1 files
		/// throw, version 2 files use StoreSixItem and take the type from its first 2 bytes, and
		/// version 3 files use the scalar codes GetMemo reads back. uiIndex 0 addresses the block
		/// passed in pulBlock and returns the new block there; otherwise SetMemoData updates the
		/// field.
		/// </summary>
		public bool PutMemo(ushort uiIndex, object pItem, ref uint pulBlock)
		{
			uint ulBlock = 0;
			uint ulLen, ulType, ulSize = 0, ulOldType = 0;
			uint ulArrayCount = 0;
			byte[] itemBuffer = new byte[8];
			byte[] pbMemoBuf = null;
			byte[] pbStoreBuf;

			if (pItem is string)
			{
				ulType = 1;
				pbMemoBuf = this.Encoder.GetBytes((string)pItem);
				ulLen = (uint)pbMemoBuf.Length;
				if (bMemoType == 3)
					ulType = 1;
			}
			else
			{
				if (bMemoType == 1)
					throw new DbfException(String.Format("Error datatype [{0}].", bMemoType));
				else if (bMemoType == 3)
				{
					/* count length of item */
					ulLen = CountSMTItemLength(pItem, ref ulArrayCount);
					if (ulLen == 0)
						throw new DbfException(String.Format("Error datatype [{0}] Size=0.", bMemoType));
					/* allocate space and store item data */
					pbMemoBuf = pbStoreBuf = new byte[ulLen];
					StoreSMTItem(pItem, ref pbMemoBuf);
					ulType = pbStoreBuf[0];
					pbMemoBuf = pbStoreBuf;
				}
				else if (uiMemoVersion == 2)
				{
					if (pItem == null)
					{
						ulType = 0;
						ulLen = 0;
					}
					else
					{
						ulLen = CountSixItemLength(pItem, ref ulArrayCount);
						if (ulLen > 0)
						{
							pbMemoBuf = new byte[ulLen];
							int tempOffset = 0;
							StoreSixItem(pItem, pbMemoBuf, ref tempOffset);
							ulType = (uint)rddFuncs.GetLEUInt16(pbMemoBuf);
						}
						else
							throw new DbfException("Error datatype MEMO_SMT & MEMOVER_SIX  Size=0.");
					}
				}
				else if (uiMemoVersion == 3)
				{
					if (pItem is System.Array)
					{
						// The stored array buffer drops the first byte StoreFlexItem produces,
						// which is why one is subtracted from the counted length and the data is
						// copied from offset 1.
						ulType = 1002;
						ulLen = CountFlexItemLength(pItem, ref ulArrayCount);
						if (--ulLen > 0)
						{
							pbMemoBuf = pbStoreBuf = new byte[ulLen + 1];
							StoreFlexItem(pItem, ref pbMemoBuf);
							pbMemoBuf = new byte[ulLen];
							rddFuncs.MemCopy(pbMemoBuf, pbStoreBuf, 1, (int)ulLen);
						}
					}
					else if (pItem == null)
					{
						ulType = 1006;
						ulLen = 0;
					}
					else if (pItem is bool)
					{
						ulType = ((bool)pItem) ? 1007u : 1008u;
						ulLen = 0;
					}
					else if (pItem is DateTime)
					{
						ulType = 1009;
						ulLen = 4;
						DateTime dDate = System.Convert.ToDateTime(pItem);
						int lDate = rddFuncs.DateEncode(dDate);
						rddFuncs.PutLEUInt32(itemBuffer, lDate);
						pbMemoBuf = itemBuffer;
					}
					else if (pItem is byte || pItem is char ||
						pItem is Int16 || pItem is UInt16 ||
						pItem is Int32 || pItem is UInt32)
					{
						int iValue = System.Convert.ToInt32(pItem);

						// The first passing limit check picks code 1010 with 1 byte, 1012 with 2
						// bytes or 1014 with 4 bytes; GetMemo reads them back with the same
						// widths.
						if (rddFuncs.LimitInt8(iValue))
						{
							ulType = 1010;
							ulLen = 1;
							itemBuffer[0] = (byte)iValue;
							pbMemoBuf = itemBuffer;
						}
						else if (rddFuncs.LimitInt16(iValue))
						{
							ulType = 1012;
							ulLen = 2;
							rddFuncs.PutLEUint16(itemBuffer, (short)iValue);
							pbMemoBuf = itemBuffer;
						}
						else
							if (rddFuncs.LimitInt32(iValue))
							{
								ulType = 1014;
								ulLen = 4;
								rddFuncs.PutLEUInt32(itemBuffer, iValue);
								pbMemoBuf = itemBuffer;
							}
							else
								throw new DbfException(DbfErrorMessage.ErrorDataType);
					}
					else if (pItem is double || pItem is decimal ||
						pItem is long || pItem is ulong)
					{
						double dNumber = System.Convert.ToDouble(pItem);
						ulType = 1016;
						ulLen = 8;
						rddFuncs.PutLEDouble(itemBuffer, 0, dNumber);
						pbMemoBuf = itemBuffer;
					}
					else
					{
						// Unsupported values get type 0 and no data, so WriteMemo frees the old
						// block and the field ends with block 0.
						ulType = ulLen = 0;
					}
				}
				else
					throw new DbfException(DbfErrorMessage.ErrorDataType);
			}

			bool res;
			// The old block number and length come from the record so WriteMemo can free them;
			// ulBlock also receives the new block.
			if (uiIndex != 0)
				res = GetMemoData(uiIndex - 1, ref ulBlock, ref ulSize, ref ulOldType);
			else
			{
				if (!this.HasDirectAccess())
					throw new DbfException(DbfErrorMessage.MethodUnsupported);
				else
				{
					ulBlock = pulBlock;
					res = true;
				}
			}
			if (res)
				res = WriteMemo(ulBlock, ulSize, ref pbMemoBuf,
					null, ulType, ulLen, ref ulBlock); // hFile support not implemented
			if (res)
			{
				if (uiIndex != 0)
					SetMemoData((uint)(uiIndex - 1), ulBlock, ulLen, ulType);
				else
					pulBlock = ulBlock;
			}
			return (res);
		}

		/// <summary>
		/// Tells from the record buffer alone whether field uiIndex (1-based) refers to a memo
		/// block; index 0 wraps around and returns false. For type 17 the last 2 bytes are a
		/// marker: 64005 to 64008 always use a block, 64004 only in fields of at most 12 bytes, and
		/// a length up to 64000 only when it exceeds the Len - 2 inline bytes, as length 20 in a
		/// 10-byte field does. Types 16, 18, 19 and 20 hold a 4-byte binary block number, or 10
		/// ASCII digits where any digit 1 to 9 means nonzero; type 3 keeps a binary number at bytes
		/// 6..9.
		/// </summary>
		public bool HasMemoData(uint uiIndex)
		{
			if ((--uiIndex) < FieldCount)
			{
				DbfFieldInfo dbFieldInfo = Fields[(int)uiIndex];
				if (dbFieldInfo.uiType == 17)
				{
					if (dbFieldInfo.Len < 6) return false;
					uint ui = (uint)rddFuncs.ToInt(pRecord, (int)(pFieldOffset[uiIndex] + dbFieldInfo.Len) - 2, 2);
					switch (ui)
					{
						case 64005:
						case 64006:
						case 64007:
						case 64008:
							return true;
						case 64004:
							return (dbFieldInfo.Len <= 12);
						default:
							return (ui <= 64000 && (dbFieldInfo.Len - 2) < ui);
					}
				}
				else if (dbFieldInfo.uiType == 16 ||
					dbFieldInfo.uiType == 18 ||
					dbFieldInfo.uiType == 19 ||
					dbFieldInfo.uiType == 20)
				{
					uint l;

					l = dbFieldInfo.Len;
					if (l == 4)
					{
						uint ul;
						ul = (uint)rddFuncs.ToInt(pRecord, (int)pFieldOffset[uiIndex], 4);
						return (ul != 0);
					}
					if (l == 10)
					{
						int i;
						if (bMemoType == 3)
						{
							uint ul;
							ul = (uint)rddFuncs.ToInt(pRecord, (int)pFieldOffset[uiIndex] + 6, 4);
							return (ul != 0);
						}
						i = (int)pFieldOffset[uiIndex];
						do
						{
							if (pRecord[i] >= '1' && pRecord[i] <= '9')
								return true;
							i++;
						}
						while (--l != 0);
					}
				}
			}
			return (false);
		}

		/// <summary>
		/// Decides whether reading needs a shared memo lock and sets fUnLock when one was taken, so
		/// the caller releases it. A pending relation is resolved first. No lock is taken for short
		/// type 17 fields, an unpositioned area, a non-shared table, a held file lock or a changed
		/// record; otherwise RecInfo query 2 reports whether the record is locked. An unlocked read
		/// of memo data takes the lock and invalidates the record buffer.
		/// </summary>
		private bool LockForRead(uint uiIndex, ref bool fUnLock)
		{
			bool fResult, fLocked;

			fUnLock = false;
			if (lpdbPendingRel != null)
			{
				if (!this.ForceRel())
					return false;
			}

			// Precedence groups this as (type 17 and shorter than 6 bytes) or any one of the other
			// conditions.
			if (uiIndex > 0 && Fields[(int)uiIndex - 1].uiType == 17 &&
				Fields[(int)uiIndex - 1].Len < 6 ||
				!this.fPositioned || !this.fShared || this.fFLocked || this.fRecordChanged)
				fLocked = true;
			else
			{
				uint ul = 0; object item = null;
				fResult = RecInfo(ul, 2, ref item);
				fLocked = (bool)item;
				if (!fResult)
					return (fResult);
			}
			if (!fLocked)
				if (!this.fValidBuffer || uiIndex == 0 || HasMemoData(uiIndex))
				{
					if (!this.FileLockSh(true))
						return (false);
					fUnLock = true;
					this.fValidBuffer = false;
				}

			fResult = this._Deleted(ref fLocked);
			return (fResult);
		}

		/// <summary>
		/// Reads field uiIndex (1-based) into pItem, or for text with hFile writes its bytes to
		/// that file. Type 17 fields of 1, 2, 3 or 4 bytes hold a byte, a 16-bit integer, a 24-bit
		/// date or a 32-bit integer inline; longer ones end with a 4-byte block number and a 2-byte
		/// marker. Memo types go through GetMemo; other fields use the base reader unless hFile is
		/// set. The finally block releases any lock LockForRead took.
		/// </summary>
		internal bool GetVarField(uint uiIndex, ref object pItem, Win32File hFile)
		{
			bool fResult,
				unlock = false;
			try
			{
				DbfFieldInfo fld = Fields[(int)uiIndex - 1];

				if (fld.uiType == 17)
				{
					fResult = LockForRead(uiIndex, ref unlock);
					if (!fResult)
						return (fResult);
					int offset = (int)this.pFieldOffset[uiIndex - 1];
					int len;
					if (fld.Len >= 6)
						len = rddFuncs.ToInt(this.pRecord, offset + (int)fld.Len - 2, 2);
					else
						len = 0;
					uint ulBlock;

					// Markers 64001 and 64002 let a longer field hold a date or an integer inline,
					// decoded like the 3- and 4-byte forms.
					if (fld.Len == 3 || len == 64001)
						pItem = (rddFuncs.SixInt24ToDate(this.pRecord, offset));
					else if (fld.Len == 4 || len == 64002)
						pItem = ((int)rddFuncs.GetLEUint32(this.pRecord, offset));
					else if (fld.Len == 2)
						pItem = ((int)rddFuncs.GetLEUInt16(this.pRecord, offset));
					else if (fld.Len == 1)
						pItem = ((int)this.pRecord[offset]);
					else if (fld.Len >= 6)
					{
						ulBlock = rddFuncs.GetLEUint32(this.pRecord, offset + (int)fld.Len - 6);
						// A marker up to 64000 is a text length. Text of at most Len - 2 bytes
						// sits wholly in the record; longer text keeps its first Len - 6 bytes
						// inline and the rest in the block, so a 10-byte field with length 20
						// takes 4 bytes from the record and 16 from the block.
						if (len <= 64000)
						{
							byte[] bBuffer = new byte[len + 1]; // +1 - Add terminating zero
							int bufOffset = 0;
							if (len <= fld.Len - 2)
								rddFuncs.MemCopy(bBuffer, this.pRecord, offset, len);
							else
							{
								uint iBytesToRead = (uint)len;
								if (fld.Len > 6)
								{
									ushort iSize = (ushort)(fld.Len - 6);

									rddFuncs.MemCopy(bBuffer, this.pRecord, offset, iSize);
									iBytesToRead -= iSize;
									bufOffset += iSize;
								}
								fResult = ReadRawBlock(ref bBuffer, bufOffset, (Win32File)null, ulBlock, iBytesToRead);
							}
							if (fResult)
							{
								if (hFile != null)
								{
									if (!hFile.WriteBytes(bBuffer, len))
										throw new DbfException(DbfErrorMessage.ErrorWrite);
								}
								else
									pItem = this.Encoder.GetString(bBuffer, 0, len);
							}
						}
						else if (len == 64003)
						{
							if (hFile != null)
								throw new DbfException(DbfErrorMessage.ErrorDataType);

							pItem = (this.pRecord[offset] != 0);
						}
						else if (len == 64004)
						{
							if (hFile != null)
								throw new DbfException(DbfErrorMessage.ErrorDataType);

							// A 64004 double is stored as a leading 3, a length byte, a decimals
							// byte and 8 double bytes. Fields of at most 12 bytes keep all 11 in
							// the block, checked for the leading 3; longer fields keep the last 10
							// inline at the field start, so decoding starts at index 0.
							byte[] DoubleRAW = new byte[11];
							int i = 0;

							if (fld.Len <= 12)
							{
								fResult = ReadRawBlock(ref DoubleRAW, 0, (Win32File)null, ulBlock, 11);
								if (fResult)
									if (DoubleRAW[0] == 3)
										i = 1;
									else
										throw new DbfException(DbfErrorMessage.DBFCorrupt);
							}
							else
								rddFuncs.MemCopy(DoubleRAW, this.pRecord, offset, 10);
							if (fResult)
							{
								int l1, l2;

								l1 = DoubleRAW[i]; i++;
								l2 = DoubleRAW[i]; i++;
								if (l2 != 0)
									l1 += l2 + 1;
								pItem = rddFuncs.GetLEDouble(DoubleRAW, i);
							}
						}
						else
							if (len == 64005)
							{
								if (hFile != null)
									throw new DbfException(DbfErrorMessage.ErrorDataType);

								fResult = ReadSMTBlock(pItem, ulBlock, 0);
							}
							else if (len == 64006)
							{
								fResult = ReadBlobBlock(pItem, hFile, ulBlock, 0);
							}
							else if (len == 64007)
							{
								fResult = ReadBlobBlock(pItem, hFile, ulBlock, 1);
							}
							else if (len == 64008)
							{
								fResult = ReadBlobBlock(pItem, hFile, ulBlock, 2);
							}
							else
							{
								throw new DbfException(DbfErrorMessage.ErrorDataType);
							}
					}
				}
				else if (fld.uiType == 16 ||
						fld.uiType == 18 ||
						fld.uiType == 19 ||
						fld.uiType == 20)
				{
					fResult = LockForRead(uiIndex, ref unlock);
					if (!fResult)
						return (fResult);
					fResult = this.GetMemo(uiIndex, ref pItem, hFile, 0, 0, 0);
				}
				else if (hFile == null)
					return base.GetValue(uiIndex, ref pItem);
				else
					fResult = false;
			}
			finally
			{
				if (unlock)
					this.FileUnLock();
			}
			return (fResult);
		}

		public bool GetVarFile(uint ulBlock, ref byte[] szFile, ushort uiMode)
		{
			throw new DbfNotImplementedException();
		}
		public uint PutVarFile(uint ulBlock, ref byte[] szFile)
		{
			throw new DbfNotImplementedException();
		}

		/// <summary>
		/// Writes pItem into field uiIndex (1-based). Non-variable fields go to the base writer,
		/// memo types through PutMemo under the exclusive memo lock. Type 17 fields are encoded
		/// into the record: 3 bytes hold a date, 4 bytes an int32, and longer fields get a marker
		/// in the last 2 bytes, with data that does not fit inline written raw to a memo block. An
		/// unpositioned area returns true without writing.
		/// </summary>
		public bool PutVarField(ushort uiIndex, object pItem)
		{
			DbfFieldInfo fld = Fields[uiIndex - 1];

			if (fld.uiType != 17 &&
				fld.uiType != 16 &&
				fld.uiType != 18 &&
				fld.uiType != 19 &&
				fld.uiType != 20)
				return (base.PutValue((uint)uiIndex, pItem));
			int offset = (int)pFieldOffset[uiIndex - 1];
			bool fWrite = true;
			uint u = 0;

			Deleted(); // Always !
			if (!fPositioned)
				return true;
			// A record not yet changed is made hot with GoHot before its buffer is touched; a
			// failure stops the write.
			if (!fRecordChanged)
			{
				fWrite = GoHot();
				if (!fWrite)
					return (fWrite);
			}

			if (fld.uiType != 17)
			{
				if (!FileLockEx(true))
					return (false);
				try
				{
					u = 0;
					fWrite = PutMemo(uiIndex, pItem, ref u);
					if (fWrite)
						GoCold();
				}
				finally
				{
					FileUnLock();
				}
			}
			else if (fld.Len == 3)
			{
				if (!(pItem is System.DateTime))
					throw new DbfException(DbfErrorMessage.ErrorDataType);
				DateTime date = System.Convert.ToDateTime(pItem);
				rddFuncs.SixDateToInt24(pRecord, offset, date);
			}
			else if (fld.Len == 4)
			{
				if (!rddFuncs.ObjectIsNumber(pItem))
					throw new DbfException(DbfErrorMessage.ErrorDataType);
				int i = System.Convert.ToInt32(pItem);
				double d = System.Convert.ToDouble(pItem);
				if (!(pItem is double ? rddFuncs.DoubleLimitInt32(d) : rddFuncs.LimitInt32(i)))
					throw new DbfException(DbfErrorMessage.ErrorDataType);
				rddFuncs.PutLEUInt32(pRecord, offset, i);
			}
			else
			{
				byte[] bItem;
				if (fld.Len < 6)
					throw new DbfException(DbfErrorMessage.ErrorDataType);

				byte[] HdrVrc = new byte[11];
				byte[] zItem = null;
				uint ulOldBlock = 0;
				uint ulSize = 0;
				uint ulLength = 0;
				ushort uiType = rddFuncs.GetLEUInt16(pRecord, offset + (int)fld.Len - 2);

				// Before the marker is overwritten, the old value's block and byte size are found
				// so WriteMemo can free them: a spilled string uses its length minus the Len - 6
				// inline bytes (length 20 in a 10-byte field gives 16), a block-held double 11
				// bytes, and 64005 data is measured by CountSMTDataLength.
				if (uiType <= 64000 &&
					uiType > fld.Len - 2 || (uiType == 64004 &&
					fld.Len <= 12 || (uiType == 64005 || uiType == 64006 ||
					uiType == 64007 || uiType == 64008)))
				{
					ulOldBlock = rddFuncs.GetLEUint32(pRecord, offset + (int)fld.Len - 6);
					if (ulOldBlock > 0)
					{
						if (uiType <= 64000)
							ulSize = (uint)(uiType - (fld.Len - 6));
						else if (uiType == 64004)
							ulSize = 11;
						else if (uiType == 64005)
						{
							int iTempOffset = GetBlockOffset(ulOldBlock);
							if (!CountSMTDataLength(ref iTempOffset))
								ulSize = 0;
							else
								ulSize = (uint)(iTempOffset - GetBlockOffset(ulOldBlock));
						}
					}
				}
				if (pItem is System.DateTime)
				{
					DateTime dDate = System.Convert.ToDateTime(pItem);
					rddFuncs.SixDateToInt24(pRecord, offset, dDate);
					uiType = 64001;
				}
				else if (pItem is bool)
				{
					pRecord[offset] = ((bool)pItem) ? (byte)1 : (byte)0;
					uiType = 64003;
				}
				else
					if (pItem == null)
						uiType = 0;
					else if (rddFuncs.ObjectIsNumber(pItem))
					{
						// Numbers that are not double and fit in 32 bits are stored inline as
						// 64002; others become a 64004 double, inline when the field exceeds 12
						// bytes and otherwise spilled as 11 raw bytes.
						if (!(pItem is double) && rddFuncs.DoubleLimitInt32(System.Convert.ToDouble(pItem)))
						{
							rddFuncs.PutLEUInt32(pRecord, offset, System.Convert.ToInt32(pItem));
							uiType = 64002;
						}
						else
						{
							double dNumber = System.Convert.ToDouble(pItem);
							int iLen, iDec;

							rddFuncs.ObjectGetNLen(pItem, out iLen, out iDec);
							// ObjectGetNLen supplies the length and decimals; with decimals the
							// length grows by iDec + 1.
							if (iDec > 0)
								iLen += iDec + 1;
							HdrVrc[0] = 3;
							HdrVrc[1] = (byte)iLen;
							HdrVrc[2] = (byte)iDec;
							rddFuncs.PutLEDouble(HdrVrc, 3, dNumber);
							uiType = 64004;
							if (fld.Len > 12)
								rddFuncs.MemCopy(pRecord, offset, HdrVrc, 1, 10);
							else
							{
								zItem = HdrVrc;
								ulLength = 11;
							}
						}
					}
					else if (pItem is string)
					{
						// Text is capped at 64000 characters so its length stays below the marker
						// codes. Short text is copied into the record; longer text keeps its first
						// Len - 6 bytes inline and the remaining ulLength bytes go to a block.
						string sItem = (string)pItem;
						int i2 = sItem.Length;
						if (i2 > 64000)
							i2 = 64000;
						uiType = (ushort)i2;
						bItem = this.Encoder.GetBytes(sItem);
						if (uiType <= fld.Len - 2)
							rddFuncs.MemCopy(pRecord, offset, bItem, 0, uiType);
						else
						{
							ulLength = uiType;
							if (fld.Len > 6)
							{
								rddFuncs.MemCopy(pRecord, offset, bItem, 0, (int)fld.Len - 6);
								ulLength -= fld.Len - 6;
								int iNewLen = bItem.Length - ((int)fld.Len - 6);
								zItem = new byte[iNewLen];
								rddFuncs.MemCopy(zItem, 0, bItem, (int)fld.Len - 6, iNewLen);
							}
							else
								zItem = bItem;
						}
					}
					else
					{
						if (pItem is System.Array)
							throw new DbfNotImplementedException(DbfErrorMessage.NotImplimentedPutArray);
						else
							throw new DbfException(DbfErrorMessage.ErrorDataType);
					}
				// A spilled value first gets block number 0 in the record; the new block number is
				// stored only after WriteMemo succeeds.
				rddFuncs.PutLEUint16(pRecord, offset + (int)fld.Len - 2, (short)uiType);
				if (ulLength > 0)
					rddFuncs.PutLEUInt32(pRecord, offset + (int)fld.Len - 6, 0);

				// WriteMemo runs when there is an old block to free or new data to store, in raw
				// mode (0xDEADBEAF) since these blocks carry no header, and returns the new block
				// in ulOldBlock.
				if (ulOldBlock > 0 || ulLength > 0)
				{
					if (!FileLockEx(true))
						throw new DbfException(DbfErrorMessage.ErrorLock);
					try
					{
						fWrite = WriteMemo(ulOldBlock, ulSize, ref zItem, (Win32File)null,
							0xDEADBEAF, ulLength, ref ulOldBlock);
						if (fWrite)
						{
							if (ulLength > 0)
								rddFuncs.PutLEUInt32(pRecord, offset + (int)fld.Len - 6, (int)ulOldBlock);
							GoCold();
						}
					}
					finally
					{
						this.FileUnLock();
					}
				}
			}
			return (fWrite);
		}

		protected override bool StructSize(ref uint uiSize)
		{
			throw new DbfNotImplementedException();
		}

		public bool GetVarLen(ushort uiIndex, ref uint pLength)
		{
			throw new DbfNotImplementedException();
		}

		#region Sets / Gets

		/// <summary>
		/// Field indexes are 1-based; 0 or anything past FieldCount returns false before any read.
		/// </summary>
		public override bool GetValue(uint uiIndex, ref object pItem)
		{
			if (uiIndex == 0 || uiIndex > FieldCount)
				return false;
			return this.GetVarField(uiIndex, ref pItem, null);
		}

		/// <summary>
		/// Same range check; a failed write becomes an exception naming the memo file, so a normal
		/// return is true.
		/// </summary>
		public override bool PutValue(uint uiIndex, object pItem)
		{

			if (uiIndex == 0 || uiIndex > FieldCount)
				return false;
			bool b = PutVarField((ushort)uiIndex, pItem);
			if (!b)
				throw new DbfException(String.Format("Error put value in {0}", MemoFileName));
			return true;
		}

		/// <summary>
		/// Create memo file
		/// </summary>
		/// <remarks>
		/// pCreateInfo can be null for Temporary Files
		/// </remarks>
		/// <param name="pCreateInfo"></param>
		/// <returns></returns>
		protected override bool CreateMemFile(DBOPENINFO pCreateInfo)
		{
			// Creates and initializes a memo file. With pCreateInfo, unset type and block size
			// come from Info, a name without extension takes Info(37), any existing file is
			// deleted and a new one opened. With null, the memoHandler already set is written, as
			// Pack does with its temporary file. The header records the first free block past
			// itself; with 64-byte blocks a 512-byte header gives next block 8.
			FPTHEADER fptHeader;
			uint ulBlocks, uiSize, ulWrite;

			if (pCreateInfo != null)
			{
				string fname = "";

				FNAME fName;
				object oTemp = null;

				if (bMemoType == 0)
				{
					oTemp = 0;
					if (!Info(133, ref oTemp))
						return (false);
					bMemoType = System.Convert.ToInt32(oTemp);
					if (bMemoType != 1 &&
						bMemoType != 2 &&
						bMemoType != 3)
						throw new DbfException(DbfErrorMessage.ErrorMemoType + " '" + bMemoType + "' in " + pCreateInfo.abName);
				}
				// Whatever type was found above, the file is then created as type 2 with version
				// 2, so the header below takes the version 2 signature and 512 bytes.
				bMemoType = 2;
				uiMemoVersion = 2;

				if (uiMemoBlockSize == 0)
				{
					oTemp = 0;
					if (!Info(39, ref oTemp))
						return (false);
					uiMemoBlockSize = System.Convert.ToUInt32(oTemp);
				}

				if (!fTemporary)
				{
					fName = new FNAME(pCreateInfo.abName);
					if (String.IsNullOrEmpty(fName.szExtension))
					{
						oTemp = "";
						Info(37, ref oTemp);
						fName.szExtension = (string)oTemp;
						fname = fName.FNameMerge();
					}
					else
						fname = pCreateInfo.abName;
					fName = null;
				}

				/* create it! */
				oTemp = null;
				if (File.Exists(fname))
					File.Delete(fname);
				FileStream fs = File.Create(fname);
				fs.Close();

				memoHandler = new Win32File(fname, pCreateInfo.fShared,
					pCreateInfo.fReadonly);
				if (this.fTemporary)
					memoHandler.Temporary = true;
				MemoFileName = fname;

			}

			fptHeader = new FPTHEADER();
			/* Initialize MEMO header */
			ulWrite = 512;
			// Versions 3 and 4 add a second signature at offset 512 and a 1024-byte header; for
			// the BLOB driver flexSize records the block size so OpenMemFile can restore it.
			if (uiMemoVersion == 2)
				fptHeader.signature1 = "SIxMemo";
			else
			{
				fptHeader.signature1 = "Harbour";
				if (uiMemoVersion == 3 ||
					uiMemoVersion == 4)
				{
					fptHeader.signature2 = "FlexFile3" + (char)3;
					ulWrite = 1024;
					if (this.rddID == s_uiRddIdBLOB)
						fptHeader.flexSize = uiMemoBlockSize;
				}
			}
			ulBlocks = (ulWrite + uiMemoBlockSize - 1) / uiMemoBlockSize;
			/* block size & next free block pointer */
			if (bMemoType == 3 || bMemoType == 1)
			{
				fptHeader.nextBlock = ulBlocks;
				fptHeader.blockSize = uiMemoBlockSize;
			}
			else
			{
				fptHeader.nextBlock = ulBlocks;
				fptHeader.blockSize = uiMemoBlockSize;
			}
			/* write the block */
			if (!WriteFptHeader(fptHeader, ulWrite))
				return (false);

			/* round to end of the block */
			uiSize = (ulBlocks * uiMemoBlockSize) - ulWrite;

			/* fill it with zeros */
			if (uiSize > ulWrite)
			{
				// At most 1024 zero bytes are written after the header, and only when the rounding
				// gap uiSize exceeds the header size; SetLength then sets the file to exactly
				// ulWrite bytes.
				uint ulFill = ((uiSize - ulWrite) < 1024 ? uiSize - ulWrite : 1024);
				byte[] zero = new byte[ulFill];
				memoHandler.WriteBytes(zero, (int)ulFill);
			}

			memoHandler.SetLength(ulWrite);
			memoHandler.Commit();
			fMemoFlush = true;
			return (true);
		}

		public bool GetValueFile(ushort uiIndex, string szFile, ushort uiMode)
		{
			throw new DbfNotImplementedException();
		}

		/// <summary>
		/// Open memo file
		/// </summary>
		/// <returns></returns>
		internal override bool OpenMemFile(DBOPENINFO pOpenInfo)
		{
			// Opens the memo file paired with the table in pOpenInfo and reads its block size and
			// version. The memo name is the table name with its extension replaced: no extension
			// takes Info(37), .dbf takes the type's extension, other known table extensions map to
			// their memo extension, and unknown ones throw. Type 1 files use 512-byte blocks
			// without reading a header. A block size of 0 afterwards throws, since all block
			// arithmetic divides by it.
			if (rddID == s_uiRddIdBLOB)
			{
				bMemoType = 2;
				uiMemoVersion = 3;
			}
			else if (this.bMemoType != 1 &&
				this.bMemoType != 2 &&
				this.bMemoType != 3)
				throw new DbfException(DbfErrorMessage.ErrorMemoType + " '" + bMemoType + "' in " + pOpenInfo.abName);

			string filename = Path.Combine(Path.GetDirectoryName(pOpenInfo.abName),
				Path.GetFileNameWithoutExtension(pOpenInfo.abName));
			string ext = Path.GetExtension(pOpenInfo.abName).ToLower();
			if (ext.Length == 0)
			{
				object objExt = null;
				Info(37, ref objExt);
				ext = (string)objExt;
				filename += ext;
			}
			else
			{
				if (ext == ".dbf")
					switch (bMemoType)
					{
						case 1:
							ext = ".dbt";
							break;
						case 2:
							ext = ".fpt";
							break;
						default:
							throw new DbfException(DbfErrorMessage.ErrorMemoType + " '" + bMemoType + "' in " + pOpenInfo.abName);
					}
				else if (ext == ".dbc")
					ext = ".dct";
				else if (ext == ".vcx")
					ext = ".vct";
				else if (ext == ".scx")
					ext = ".sct";
				else if (ext == ".frx")
					ext = ".frt";
				else if (ext == ".mnx")
					ext = ".mnt";
				else if (ext == ".pjx")
					ext = ".pjt";
				else
					throw new DbfNotImplementedException("Not Implemented Memo Extension '" + ext + "'");
				filename += ext;
			}

			if (memoHandler != null)
				memoHandler.Close();
			memoHandler = new Win32File();

			if (!memoHandler.Open(filename, pOpenInfo.fShared, pOpenInfo.fReadonly))
				return (false);
			else
				MemoFileName = filename;
			/* get memo block size */
			if (bMemoType == 1)
				uiMemoBlockSize = 512;
			else if (FileLockSh(true))
				try
				{
					FPTHEADER fptHeader = ReadFptHeader();
					if (fptHeader != null)
					{
						/* default value on writing for all MEMO types */
						uiMemoVersion = 1;
						if (bMemoType == 3)
							uiMemoBlockSize = fptHeader.blockSize;
						else
							uiMemoBlockSize = fptHeader.blockSize;
						// Version starts at 1 and is raised by the signatures found: the version 2
						// signature gives 2, the other recognised first signature gives 4, and the
						// second signature at offset 512 gives 3 unless the version is 2.
						if (fptHeader.signature1 == "SIxMemo")
							uiMemoVersion = 2;
						else if (fptHeader.signature1 == "Made by CLIP")
							uiMemoVersion = 4;
						if (uiMemoVersion != 2 && fptHeader.signature2 == "FlexFile3" + (char)3)
						{
							uint flexSize = fptHeader.flexSize;
							uiMemoVersion = 3;
							// A nonzero flexSize replaces the header block size only when that is
							// 0 or the driver is BLOB.
							if (flexSize != 0)
							{
								/* Use existing value if it's default block size,
								 * so the files created by other RDDs cannot
								 * overwrite it and next update/deleted blob will be shrinked. */
								if (uiMemoBlockSize == 0 || rddID == s_uiRddIdBLOB)
									uiMemoBlockSize = flexSize;
							}
						}
					}
				}
				finally
				{
					this.FileUnLock();
				}
			if (this.uiMemoBlockSize == 0)
				throw new DbfException(DbfErrorMessage.DBFCorrupt + " " + MemoFileName);
			return (true);
		}

		public bool PutValueFile(ushort uiIndex, string szFile, ushort uiMode)
		{
			throw new DbfNotImplementedException();
		}
		#endregion

		#region Pack

		//Should be called with file lock
		private bool DoPackRec()
		{
			// During Pack, copies the current record's memo data into pMemoTmpFile and rewrites
			// its block numbers to the new places. Each copy starts at the next multiple of
			// uiNewBlockSize: with the temporary file 1000 bytes long and 64-byte blocks, data
			// goes to block 16, byte 1024. Memo fields copy the stored length plus 8 header bytes
			// for type 2, or the scanned length plus one for type 1; type 17 fields copy only the
			// part kept in a block. A failed copy makes the result false.
			bool fResult = true;
			int iError = 0;
			for (ushort us = 0; fResult && us < FieldCount; us++)
			{
				DbfFieldInfo fld = Fields[(int)us];
				if (fld.uiType == 16 || fld.uiType == 18 ||
					fld.uiType == 19 || fld.uiType == 20)
				{
					uint ulBlock, ulLen, ulType;
					ulType = ulLen = ulBlock = 0;
					fResult = GetMemoData(us, ref ulBlock, ref ulLen, ref ulType);
					if (fResult && ulBlock != 0)
					{
						int iTempOffset;
						// The record is made hot before its block numbers change.
						if (!fRecordChanged)
							fResult = GoHot();
						if (ulLen == 0)
							if (fResult)
							{
								if (bMemoType == 1)
								{
									// The + 1 takes in the first end marker after the scanned
									// text.
									ulLen = this.GetMemoLen((uint)(us + 1));
									if (ulLen != 0)
										ulLen++;
								}
								else if (bMemoType == 2)
								{
									byte[] dtBlock;
									FPTBLOCK fptBlock = new FPTBLOCK();
									dtBlock = memoHandler.ReadBytes(GetBlockOffset(ulBlock), FPTBLOCK.FptBlockSize);
									fptBlock.size = rddFuncs.GetBEUInt32(dtBlock, 4);

									ulLen = fptBlock.size + 8;
								}
							}
						// Data with no length is not copied; the field gets block 0 and type 0.
						if (ulLen != 0 && fResult != false)
						{
							iTempOffset = GetBlockOffset(ulBlock);
							long lSize = pMemoTmpFile.Length;
							ulBlock = (uint)((lSize + uiNewBlockSize - 1) / uiNewBlockSize);
							lSize = ulBlock * uiNewBlockSize;
							iError = CopyToFile(memoHandler, iTempOffset, pMemoTmpFile, (int)lSize, (int)ulLen);
						}
						else
							ulBlock = ulType = 0;

						if (iError == 0)
							fResult = this.SetMemoData(us, ulBlock,
								ulLen, ulType);
						else
							fResult = false;
					}
				}
				else
					if (fld.uiType == 17 && fld.Len >= 6)
					{
						int iOffset = (int)pFieldOffset[us];
						byte[] lpBlock = new byte[4];
						uint ulBlock = rddFuncs.GetLEUint32(pRecord, (int)(iOffset + fld.Len - 6));
						uint ulLen = rddFuncs.GetLEUInt16(pRecord, (int)(iOffset + fld.Len - 2));
						uint ulNewItem = 0;
						int iTempOffset;
						switch (ulLen)
						{
							// 64006 to 64008 blocks start with a little-endian 4-byte length, so
							// the copy spans that length plus the 4-byte prefix.
							case 64006:
							case 64007:
							case 64008:
								if (memoHandler.ReadBytes(ref lpBlock, GetBlockOffset(ulBlock), 4))
								{
									ulNewItem = rddFuncs.GetLEUint32(lpBlock) + 4;
								}
								else
									fResult = false;
								break;
							case 64005:
								/* item size not stored in SIZE member FPT item header */
								iTempOffset = GetBlockOffset(ulBlock);
								fResult = CountSMTDataLength(ref iTempOffset);
								ulNewItem = (uint)(iTempOffset - GetBlockOffset(ulBlock));
								break;
							case 64004:
								if (fld.Len <= 12)
									ulNewItem = 11;
								break;
							default:
								if (ulLen <= 64000 && fld.Len - 2 < ulLen)
									ulNewItem = (uint)(ulLen - (fld.Len - 6));
								break;
						}

						if (fResult && ulNewItem != 0)
						{
							if (!fRecordChanged)
								fResult = GoHot();
							if (fResult)
							{
								iTempOffset = GetBlockOffset(ulBlock);
								long lSize = pMemoTmpFile.Length;
								ulBlock = (uint)((lSize + uiNewBlockSize - 1) / uiNewBlockSize);
								lSize = ulBlock * uiNewBlockSize;
								iError = CopyToFile(memoHandler, iTempOffset, pMemoTmpFile, (int)lSize, (int)ulNewItem);
								if (iError == 0)
									rddFuncs.PutLEUInt32(pRecord, (int)(iOffset + fld.Len - 6), (int)ulBlock);
								else
									fResult = false;
							}
						}
					}
			}
			return fResult;
		}

		//Should be called with file lock
		private bool DoPack(ushort uiBlockSize, object pEvalBlock, int lEvalStep)
		{
			throw new DbfNotImplementedException();
		}

		#endregion
		#region Database Engine Methods

		/// <summary>
		/// Pack one record; while the memo file is packed its memo blocks are copied too
		/// </summary>
		protected override bool PackRec(uint ulRecNo, out bool fWritten)
		{
			// During a memo pack, after the base writes a surviving record, DoPackRec copies its
			// memo blocks and a failed copy throws; otherwise the base PackRec alone runs.
			if (this.fPackMemo)
			{
				bool fResult = base.PackRec(ulRecNo, out fWritten);
				if (fResult)
					if (fWritten)
					{
						fResult = DoPackRec();
						if (!fResult)
							throw new DbfException(DbfErrorMessage.ErrorPack + " " + MemoFileName);
					}
				return (fResult);
			}
			else
				return base.PackRec(ulRecNo, out fWritten);
		}
		/// <summary>
		/// Remove all records marked as deleted in the current work area
		/// </summary>
		public override bool Pack()
		{
			// Memo packing runs only for a writable, exclusively opened table with an open memo
			// file; other cases use the base Pack. The temporary file gets a fresh header by
			// pointing memoHandler at it during CreateMemFile(null). base.Pack then calls PackRec
			// per record with fPackMemo set. Finally the temporary file's next-free-block field is
			// set, and it is copied over the memo file, which is truncated to the same length.
			if (!fReadonly && !fShared && fHasMemo && memoHandler != null && dbfHandler != null)
			{
				if (!GoCold())
					return false;

				string tempMemofile;
				pMemoTmpFile = Win32File.CreateTempFile(out tempMemofile);
				if (pMemoTmpFile != null)
				{
					bool fResult;
					int iError = 0;
					Win32File hSaveHandler = memoHandler;

					uiNewBlockSize = uiMemoBlockSize;
					memoHandler = pMemoTmpFile;
					fResult = CreateMemFile(null);
					memoHandler = hSaveHandler;
					try
					{
						if (fResult)
						{
							fPackMemo = true;
							fResult = base.Pack();
							fPackMemo = false;
							if (fResult)
							{
								int lSize = (int)pMemoTmpFile.Length;
								byte[] bBuffer;
								// The next free block is the temporary length rounded up to
								// blocks, 79 for 5000 bytes with 64-byte blocks, written at offset
								// 0 in the byte order WriteFptHeader uses for the type.
								uint ulTmp = (uint)((lSize + uiNewBlockSize - 1) / uiNewBlockSize);
								bBuffer = new byte[4];
								if (bMemoType == 3 || bMemoType == 1)
									rddFuncs.PutLEUInt32(bBuffer, (int)ulTmp);
								else
									rddFuncs.PutBEUInt32(bBuffer, 0, ulTmp);
								pMemoTmpFile.FileWriteAt(bBuffer, bBuffer.Length, 0);
								iError = CopyToFile(pMemoTmpFile, 0,
									memoHandler, 0, lSize);
								memoHandler.SetLength((uint)lSize);
								uiMemoBlockSize = uiNewBlockSize;
								if (iError != 0)
									throw new DbfException(DbfErrorMessage.ErrorRead + " " +
										(iError == 1 ? this.MemoFileName : tempMemofile));
							}
						}
					}
					finally
					{
						// fPackMemo is cleared and the temporary file closed even when packing
						// throws.
						fPackMemo = false;
						pMemoTmpFile.Close();
						pMemoTmpFile = null;
					}
					return (fResult);
				}
			}
			return base.Pack();
		}

		/// <summary>
		/// Answers memo queries and passes the rest to the base Info. 37 yields the memo extension,
		/// 39 the block size, 133 the memo type and 135 the version, each falling back to RddInfo
		/// defaults when the area has no value. 205 and 206 read and replace the memo the root
		/// block points to, 207 and 208 lock and unlock the root slot, and 209 to 213 do nothing
		/// and return true.
		/// </summary>
		public override bool Info(uint uiIndex, ref object pItem)
		{
			bool fResult;
			switch (uiIndex)
			{
				case 37:
					{
						DbfData pArea;
						string szTemp;

						// The extension comes from the open memo file first, then the last area's
						// setting, then for type 2 the session setting, then the default for this
						// type or, failing that, for the last area's type.
						if (fHasMemo && memoHandler != null)
							pItem = System.IO.Path.GetExtension(this.MemoFileName);
						else
						{
							pArea = RddNode.lpvCargo;		/* last area */
							if (pArea.szMemoExt != null && pArea.szMemoExt.Length > 0)
								pItem = pArea.szMemoExt;
							else
							{
								if (bMemoType == 2)
								{
									szTemp = Session.setGetMFileExt();
									if (szTemp != null && szTemp.Length > 0)
									{
										pItem = szTemp;
										break;
									}

								}
								szTemp = memoDefaultFileExt(bMemoType, (uint)rddID);
								if (szTemp == null || szTemp.Length == 0)
									szTemp = memoDefaultFileExt(pArea.bMemoType, (uint)rddID);
								pItem = szTemp;
							}
						}
					}
					break;
				case 39:
					if (fHasMemo && memoHandler != null)
						pItem = uiMemoBlockSize;
					else if (bMemoType != 0 && uiMemoBlockSize != 0)
						pItem = uiMemoBlockSize;
					else if (bMemoType == 1)
						pItem = 512u;
					else
					{
						pItem = null;
						return RddInfo(this.RddNode, 32, 0, ref pItem);
					}
					break;
				case 133:
					if (fHasMemo && memoHandler != null)
						pItem = bMemoType;
					else if (bMemoType != 0)
						pItem = bMemoType;
					else
					{
						pItem = null;
						return RddInfo(this.RddNode, 14, 0, ref pItem);
					}
					break;
				case 135:
					if (fHasMemo && memoHandler != null)
						pItem = uiMemoVersion;
					else if (bMemoType != 0 && uiMemoVersion != 0)
						pItem = uiMemoVersion;
					else
					{
						pItem = null;
						return RddInfo(this.RddNode, 33, 0, ref pItem);
					}
					break;
				case 142:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 201:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 202:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 203:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 204:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 205:
					{
						uint ulBlock = 0;
						fResult = GetRootBlock(ref ulBlock);
						if (fResult)
							fResult = GetMemo(0, ref pItem, null, ulBlock, 0, 0);
						if (!fResult)
							throw new DbfException("Error BLOB Root Get in " + MemoFileName);
						break;
					}
				case 206:
					{
						// The old root memo is freed and the new one stored under the exclusive
						// lock; the new block number goes to the root slot only after a successful
						// store, and any failure throws.
						uint ulBlock = 0;
						fResult = GetRootBlock(ref ulBlock);
						if (fResult)
						{
							if (FileLockEx(true))
							{
								try
								{
									fResult = PutMemo(0, pItem, ref ulBlock);
								}
								finally
								{
									this.FileUnLock();
								}
								if (fResult)
									fResult = PutRootBlock(ulBlock);
							}
							else
								fResult = false;
						}
						if (!fResult)
							throw new DbfException("Error BLOB Root Put in " + MemoFileName);
						pItem = (true);
						break;
					}
				case 207:
					{
						pItem = (RootBlockLock());
						break;
					}
				case 208:
					{
						pItem = (RootBlockUnLock());
						break;
					}
				case 209:
				case 210:
				case 211:
				case 212:
				case 213:
					break;
				default:
					return base.Info(uiIndex, ref pItem);
			}

			return (true);
		}
		/*
		* set/query Field Information
		*/
		public bool FieldInfo(ushort uiIndex, ushort uiType, object pItem)
		{
			throw new DbfNotImplementedException();
		}

		/*
		 * set/query RDD options
		 */
		public override bool RddInfo(RDDNODE pRDD, uint uiIndex, uint ulConnect, ref object pItem)
		{
			// Reads and optionally sets driver-level memo defaults on the area in pRDD.lpvCargo,
			// returning the current value in pItem: 32 is the block size, 14 the memo type, 33 the
			// extended type, and 37 answers false.
			DbfData pArea = (DbfData)pRDD.lpvCargo;

			switch (uiIndex)
			{
				case 6:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 32:
					{
						// The area's own block size wins, else the session size when in 1..65535,
						// else 512 for type 1, 32 for type 3 and 64 otherwise. A new size is
						// applied only when pItem held a value in 1..65535.
						int iBlockSize = (pItem != null) ? (int)pItem : 0;
						if (pArea.uiMemoBlockSize != 0)
							pItem = pArea.uiMemoBlockSize;
						else
						{
							int w = Session.setGetMBlockSize();
							if (w > 0 && w <= ushort.MaxValue)
								pItem = w;
							else if (pArea.bMemoType == 1)
								pItem = 512u;
							else if (pArea.bMemoType == 3)
								pItem = 32u;
							else
								pItem = 64u;
						}
						if (iBlockSize > 0 && iBlockSize <= ushort.MaxValue)
							pArea.uiMemoBlockSize = (ushort)iBlockSize;
						break;
					}
				case 14:
					{
						// Memo type defaults to 2; a new type 1, 2 or 3 is accepted only for a
						// driver other than BLOB.
						int iMemoType = (pItem is int) ? (int)pItem : 0;
						pItem = (pArea.bMemoType == 0) ? 2 : pArea.bMemoType;
						switch (pRDD.rddID != s_uiRddIdBLOB ? iMemoType : 0)
						{
							case 1:
							case 2:
							case 3:
								pArea.bMemoType = (byte)iMemoType;
								break;
						}
						break;
					}
				case 33:
					{
						int iMemoType = (pItem != null) ? (int)pItem : 0;
						// Extended type defaults to 3 and accepts a new value of 1 to 4.
						pItem = (pArea.bMemoExtType == 0) ? 3 : pArea.bMemoExtType;
						switch (iMemoType)
						{
							case 1:
							case 2:
							case 3:
							case 4:
								pArea.bMemoExtType = (byte)iMemoType;
								break;
						}
						break;
					}
				case 34:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 35:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 36:
					throw new DbfNotImplementedException(uiIndex.ToString());
				case 37:	// alias Orders
					{
						pItem = false;
						break;
					}
				default:
					return base.RddInfo(pRDD, uiIndex, ulConnect, ref pItem);
			}

			return (true);
		}
		/// <summary>
		/// Compared with rddID to switch on BLOB behaviour in the extension, open, create and
		/// RddInfo logic.
		/// </summary>
		private static ushort s_uiRddIdBLOB = ushort.MaxValue;
		private static ushort s_uiRddIdFPT = ushort.MaxValue;
		#endregion
	}
}
