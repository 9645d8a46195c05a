using System;
using System.Collections.Generic;
using System.IO;

namespace SylaTra.DbfData
{
	/// <summary>
	/// DBF table with FPT memo and compound CDX index files. The keys of every tag are held in
	/// memory by DbfOrders; a .cdx file is read whole when it opens and written whole again when
	/// its keys changed (on Flush and Close, and after create, destroy, reindex, pack and zap).
	/// On a shared open a file another handle has written is read again before its keys are
	/// used, and a key change is written at once under the file's lock.
	/// The production index, table.cdx, opens with the table.
	/// </summary>
	internal class DbfFptCdxTable : DbfFptTable
	{
		public DbfFptCdxTable()
			: base()
		{
			orders = new CdxOrders(this, SkipFilter);
		}
		public DbfFptCdxTable(DbfSession session)
			: base(session)
		{
			orders = new CdxOrders(this, SkipFilter);
		}

		/// <summary>
		/// Key length and decimals for the next index build; 0 takes them from the key value.
		/// </summary>
		public int DefaultKeyLen;
		public int DefaultKeyDec;

		private CdxOrders orders;
		/// <summary>
		/// Open index files, the production one first.
		/// </summary>
		private List<CDXBAG> lpIndexes = new List<CDXBAG>();

		#region Index files
		/// <summary>
		/// One open .cdx file and its tags in file order.
		/// </summary>
		private class CDXBAG
		{
			public string FileName;
			public bool fProduction;
			public bool fChanged;
			public bool fTemporary;
			public uint ulCounter;
			public List<DbfOrder> lpTags = new List<DbfOrder>();
		}

		private class CdxOrders : DbfOrders
		{
			public CdxOrders(DbfTable area, Func<int, bool> skipFilter)
				: base(area, skipFilter)
			{
			}

			protected override void KeyInfo(DbfOrder order, object value, int keyLen, int keyDec)
			{
				switch (order.KeyType)
				{
					case 'C':
						order.KeyLen = keyLen > 0 ? keyLen : pArea.Encoder.GetByteCount((string)value);
						order.KeyLen = Math.Max(1, Math.Min(order.KeyLen, DbfConst.CDX_MAXKEY));
						break;
					case 'L':
						order.KeyLen = 1;
						break;
					default:
						order.KeyLen = 8;
						break;
				}
				order.KeyDec = keyDec;
			}

			/// <summary>
			/// Character keys are the text padded with blanks, logical keys 'T' or 'F'; numbers and
			/// dates (as julian day numbers) are 8-byte doubles turned so that bytes compare in
			/// numeric order.
			/// </summary>
			protected override byte[] KeyBytes(DbfOrder order, object value, bool fSeek)
			{
				byte[] key;
				switch (order.KeyType)
				{
					case 'C':
						byte[] text = pArea.Encoder.GetBytes(value is string ? (string)value : Convert.ToString(value));
						int len = (fSeek && text.Length < order.KeyLen) ? text.Length : order.KeyLen;
						key = new byte[len];
						for (int i = 0; i < len; i++)
						{
							key[i] = i < text.Length ? text[i] : (byte)' ';
						}
						return key;
					case 'L':
						return new byte[] { (byte)((value is bool && (bool)value) ? 'T' : 'F') };
					case 'D':
						return DoubleKey(value is DateTime ? JulianDay((DateTime)value) : Convert.ToDouble(value));
					default:
						return DoubleKey(value is DateTime ? JulianDay((DateTime)value) : Convert.ToDouble(value));
				}
			}

			protected override void Changed(DbfOrder order)
			{
				((CDXBAG)order.Bag).fChanged = true;
			}

			protected override bool Reread()
			{
				DbfFptCdxTable pTable = (DbfFptCdxTable)pArea;
				if (Current != null && pTable.Stale((CDXBAG)Current.Bag))
				{
					pTable.UnlockIdx(pTable.LockBag((CDXBAG)Current.Bag));
				}
				return true;
			}

			public static byte[] DoubleKey(double d)
			{
				if (d == 0)
				{
					d = 0;          // no negative zero
				}
				ulong bits = (ulong)BitConverter.DoubleToInt64Bits(d);
				bits = (bits & 0x8000000000000000UL) == 0 ? bits ^ 0x8000000000000000UL : ~bits;
				byte[] key = new byte[8];
				for (int i = 0; i < 8; i++)
				{
					key[i] = (byte)(bits >> (56 - 8 * i));
				}
				return key;
			}

			private static double JulianDay(DateTime d)
			{
				if (d == DateTime.MinValue)
				{
					return 0;
				}
				return (d.Date - DateTime.MinValue).Days + 1721426 + d.TimeOfDay.TotalMilliseconds / 86400000.0;
			}
		}

		private string ProductionName()
		{
			string name = Path.ChangeExtension(DataFileName, DbfConst.CDX_INDEXEXT);
			string upper = Path.ChangeExtension(DataFileName, DbfConst.CDX_INDEXEXT.ToUpper());
			return (!File.Exists(name) && File.Exists(upper)) ? upper : name;
		}

		/// <summary>
		/// Full name of an index file: the table's folder and the .cdx extension when missing.
		/// </summary>
		private string BagFileName(string indexFile)
		{
			if (string.IsNullOrEmpty(indexFile))
			{
				return ProductionName();
			}
			if (string.IsNullOrEmpty(Path.GetExtension(indexFile)))
			{
				indexFile += DbfConst.CDX_INDEXEXT;
			}
			if (!Path.IsPathRooted(indexFile))
			{
				indexFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(DataFileName)), indexFile);
			}
			return indexFile;
		}

		private CDXBAG FindBag(string fileName)
		{
			string full = Path.GetFullPath(fileName);
			foreach (CDXBAG pIndex in lpIndexes)
			{
				if (string.Compare(Path.GetFullPath(pIndex.FileName), full, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return pIndex;
				}
			}
			return null;
		}

		/// <summary>
		/// The order list follows the open files, each in its own tag order.
		/// </summary>
		private void SyncOrders()
		{
			orders.Orders.Clear();
			foreach (CDXBAG pIndex in lpIndexes)
			{
				orders.Orders.AddRange(pIndex.lpTags);
			}
			if (orders.Current != null && !orders.Orders.Contains(orders.Current))
			{
				orders.SetOrderTo((DbfOrder)null);
			}
		}

		/// <summary>
		/// Bit 0x01 of the table header's flags tells other programs that the production index
		/// holds tags: set when it gets its first tag, cleared when it has none left.
		/// </summary>
		private void MarkTags(CDXBAG pIndex)
		{
			if (pIndex.fProduction && fHasTags != pIndex.lpTags.Count > 0)
			{
				fHasTags = pIndex.lpTags.Count > 0;
				WriteDBHeader();
			}
		}

		private CDXBAG OpenBag(string fileName)
		{
			CDXBAG pIndex = new CDXBAG();
			pIndex.FileName = fileName;
			pIndex.fProduction = string.Compare(Path.GetFullPath(fileName), Path.GetFullPath(ProductionName()), StringComparison.OrdinalIgnoreCase) == 0;
			if (File.Exists(fileName) && new FileInfo(fileName).Length > 0)
			{
				ReadBag(pIndex);
			}
			if (pIndex.fProduction)
			{
				lpIndexes.Insert(0, pIndex);
			}
			else
			{
				lpIndexes.Add(pIndex);
			}
			SyncOrders();
			return pIndex;
		}

		/// <summary>
		/// On a shared open, another handle has written the file since this one read or wrote it:
		/// the counter in its header changed.
		/// </summary>
		private bool Stale(CDXBAG pIndex)
		{
			return fShared && File.Exists(pIndex.FileName) && GetLE(ReadIdx(pIndex.FileName, 12), 8, 4) != pIndex.ulCounter;
		}

		/// <summary>
		/// On a shared open takes the file's lock and, when it is stale, reads the keys of its tags
		/// again; returns the lock for UnlockIdx.
		/// </summary>
		private Win32File LockBag(CDXBAG pIndex)
		{
			Win32File pLock = LockIdx(pIndex.FileName);
			if (Stale(pIndex))
			{
				CDXBAG pFile = new CDXBAG();
				pFile.FileName = pIndex.FileName;
				ReadBag(pFile);
				foreach (DbfOrder order in pIndex.lpTags)
				{
					order.Keys = (pFile.lpTags.Find(t => t.TagName == order.TagName) ?? order).Keys;
				}
				pIndex.ulCounter = pFile.ulCounter;
			}
			return pLock;
		}

		private void WriteBags(bool fAll)
		{
			foreach (CDXBAG pIndex in lpIndexes)
			{
				if (fAll || pIndex.fChanged)
				{
					WriteBag(pIndex);
				}
			}
		}
		#endregion

		#region CDX file
		/* Tag header (1024 bytes): root page, free list, counter, key length, options, signature,
		 * ... 502 descending flag, 504 FOR position, 506 FOR length, 508 key position, 510 key
		 * length, 512 expression pool. Pages of 512 bytes: attributes (1 root, 2 leaf), key count,
		 * left and right page. Branch pages hold the full last key of each child, its record
		 * number and the child page (both big-endian). Leaf pages hold after their 24-byte head a
		 * packed record number / duplicate count / trailing count per key, and the key bytes
		 * from the end of the page backwards. The structure tag at offset 0 lists the tags by
		 * name, with the offset of their header as record number.
		 */

		private static uint GetLE(byte[] b, int offset, int len)
		{
			uint v = 0;
			for (int i = len - 1; i >= 0; i--)
			{
				v = (v << 8) | b[offset + i];
			}
			return v;
		}

		private static void PutLE(byte[] b, int offset, ulong value, int len)
		{
			for (int i = 0; i < len; i++)
			{
				b[offset + i] = (byte)(value >> (8 * i));
			}
		}

		private static uint GetBE32(byte[] b, int offset)
		{
			return ((uint)b[offset] << 24) | ((uint)b[offset + 1] << 16) | ((uint)b[offset + 2] << 8) | b[offset + 3];
		}

		private static void PutBE32(byte[] b, int offset, uint value)
		{
			b[offset] = (byte)(value >> 24);
			b[offset + 1] = (byte)(value >> 16);
			b[offset + 2] = (byte)(value >> 8);
			b[offset + 3] = (byte)value;
		}

		/// <summary>
		/// Reads every key of the tree under a page, in order.
		/// </summary>
		private static void ReadKeys(byte[] file, uint ulPage, int keyLen, byte bPad, List<DbfOrderKey> keys, int iDepth)
		{
			if (iDepth > DbfConst.CDX_STACKSIZE || ulPage + DbfConst.CDX_PAGELEN > file.Length)
			{
				throw new DbfException("Index file is corrupted.");
			}
			int p = (int)ulPage;
			uint attr = GetLE(file, p, 2);
			int n = (int)GetLE(file, p + 2, 2);
			if ((attr & DbfConst.CDX_NODE_LEAF) == 0)
			{
				for (int i = 0; i < n; i++)
				{
					ReadKeys(file, GetBE32(file, p + 12 + i * (keyLen + 8) + keyLen + 4), keyLen, bPad, keys, iDepth + 1);
				}
				return;
			}
			uint recMask = GetLE(file, p + 14, 4);
			uint dupMask = file[p + 18];
			uint trailMask = file[p + 19];
			int recBits = file[p + 20];
			int dupBits = file[p + 21];
			int itemLen = file[p + 23];
			int keyPos = p + DbfConst.CDX_PAGELEN;
			byte[] prev = new byte[keyLen];
			for (int i = 0; i < n; i++)
			{
				ulong item = 0;
				for (int j = itemLen - 1; j >= 0; j--)
				{
					item = (item << 8) | file[p + 24 + i * itemLen + j];
				}
				uint recNo = (uint)(item & recMask);
				int dup = (int)((item >> recBits) & dupMask);
				int trail = (int)((item >> (recBits + dupBits)) & trailMask);
				int len = keyLen - dup - trail;
				keyPos -= len;
				byte[] key = new byte[keyLen];
				Array.Copy(prev, key, dup);
				Array.Copy(file, keyPos, key, dup, len);
				for (int j = dup + len; j < keyLen; j++)
				{
					key[j] = bPad;
				}
				keys.Add(new DbfOrderKey(key, recNo));
				prev = key;
			}
		}

		private static string PoolString(byte[] file, int hdr, int pos, int len)
		{
			int start = hdr + 512 + pos;
			int end = start;
			while (end < start + len && end < hdr + 1024 && file[end] != 0)
			{
				end++;
			}
			return System.Text.Encoding.Default.GetString(file, start, end - start).Trim();
		}

		private void ReadBag(CDXBAG pIndex)
		{
			byte[] file = ReadIdx(pIndex.FileName, 0);
			if (file.Length < DbfConst.CDX_HEADERLEN)
			{
				throw new DbfException("Index file is corrupted.", pIndex.FileName);
			}
			pIndex.ulCounter = GetLE(file, 8, 4);
			// The structure tag: tag names with the offset of their header.
			List<DbfOrderKey> tags = new List<DbfOrderKey>();
			ReadKeys(file, GetLE(file, 0, 4), (int)GetLE(file, 12, 2), (byte)' ', tags, 0);
			tags.Sort((a, b) => a.RecNo.CompareTo(b.RecNo));
			foreach (DbfOrderKey tag in tags)
			{
				int hdr = (int)tag.RecNo;
				string name = System.Text.Encoding.Default.GetString(tag.Key).Trim(' ', '\0');
				int keyExpPos = (int)GetLE(file, hdr + 508, 2);
				int keyExpLen = (int)GetLE(file, hdr + 510, 2);
				int forExpPos = (int)GetLE(file, hdr + 504, 2);
				int forExpLen = (int)GetLE(file, hdr + 506, 2);
				string keyExpr = PoolString(file, hdr, keyExpPos, keyExpLen);
				if (forExpPos == 0 && forExpLen > 1)
				{
					forExpPos = keyExpPos + keyExpLen;
				}
				string forExpr = forExpLen > 1 ? PoolString(file, hdr, forExpPos, forExpLen) : null;
				bool ascend = GetLE(file, hdr + 502, 2) == 0;
				int keyLen = (int)GetLE(file, hdr + 12, 2);
				DbfOrder order = orders.NewOrder(name, keyExpr, forExpr, ascend, keyLen, 0);
				order.KeyLen = keyLen;
				ReadKeys(file, GetLE(file, hdr, 4), keyLen, (byte)(order.KeyType == 'C' ? ' ' : 0), order.Keys, 0);
				order.Keys.Sort(DbfOrders.CompareKeys);
				order.Bag = pIndex;
				pIndex.lpTags.Add(order);
			}
		}

		private static int BitsFor(uint value)
		{
			int bits = 1;
			while (bits < 32 && (value >> bits) != 0)
			{
				bits++;
			}
			return bits;
		}

		/// <summary>
		/// Adds the pages of one tree to the list and returns the offset of its root; ulBase is the
		/// file offset of the first page it adds.
		/// </summary>
		private static uint WriteTree(List<byte[]> pages, uint ulBase, List<DbfOrderKey> keys, int keyLen, byte bPad)
		{
			int dupBits = BitsFor((uint)keyLen);
			uint maxRec = 0;
			foreach (DbfOrderKey k in keys)
			{
				maxRec = Math.Max(maxRec, k.RecNo);
			}
			int itemLen = Math.Max(3, (BitsFor(maxRec) + 2 * dupBits + 7) / 8);
			int recBits = Math.Min(32, itemLen * 8 - 2 * dupBits);
			// Leaves
			List<byte[]> level = new List<byte[]>();
			List<DbfOrderKey> lastKeys = new List<DbfOrderKey>();
			byte[] page = null;
			int n = 0, keyPos = 0;
			byte[] prev = null;
			for (int i = 0; i <= keys.Count; i++)
			{
				DbfOrderKey k = i < keys.Count ? keys[i] : null;
				int trail = 0, dup = 0;
				if (k != null)
				{
					while (trail < keyLen && k.Key[keyLen - 1 - trail] == bPad)
					{
						trail++;
					}
					if (page != null)
					{
						while (dup < keyLen - trail && prev[dup] == k.Key[dup])
						{
							dup++;
						}
					}
				}
				if (page == null || k == null || keyPos - 24 - n * itemLen < itemLen + keyLen - dup - trail)
				{
					if (page != null)
					{
						PutLE(page, 2, (ulong)n, 2);
						PutLE(page, 12, (ulong)(keyPos - 24 - n * itemLen), 2);
						level.Add(page);
						lastKeys.Add(keys[i - 1]);
					}
					if (k == null && level.Count > 0)
					{
						break;
					}
					page = new byte[DbfConst.CDX_PAGELEN];
					PutLE(page, 0, DbfConst.CDX_NODE_LEAF, 2);
					PutLE(page, 14, recBits == 32 ? 0xFFFFFFFFUL : (1UL << recBits) - 1, 4);
					page[18] = page[19] = (byte)((1 << dupBits) - 1);
					page[20] = (byte)recBits;
					page[21] = page[22] = (byte)dupBits;
					page[23] = (byte)itemLen;
					n = 0;
					keyPos = DbfConst.CDX_PAGELEN;
					dup = 0;
					if (k == null)
					{
						PutLE(page, 12, (ulong)(keyPos - 24), 2);
						level.Add(page);
						break;
					}
				}
				int len = keyLen - dup - trail;
				keyPos -= len;
				Array.Copy(k.Key, dup, page, keyPos, len);
				ulong item = k.RecNo | ((ulong)dup << recBits) | ((ulong)trail << (recBits + dupBits));
				PutLE(page, 24 + n * itemLen, item, itemLen);
				n++;
				prev = k.Key;
			}
			// Branch levels up to the root
			int maxItems = DbfConst.CDX_INT_FREESPACE / (keyLen + 8);
			int iFirst = pages.Count;
			while (true)
			{
				uint first = ulBase + (uint)(pages.Count - iFirst) * DbfConst.CDX_PAGELEN;
				for (int i = 0; i < level.Count; i++)
				{
					PutLE(level[i], 4, i == 0 ? DbfConst.CDX_DUMMYNODE : first + (uint)(i - 1) * DbfConst.CDX_PAGELEN, 4);
					PutLE(level[i], 8, i == level.Count - 1 ? DbfConst.CDX_DUMMYNODE : first + (uint)(i + 1) * DbfConst.CDX_PAGELEN, 4);
				}
				pages.AddRange(level);
				if (level.Count == 1)
				{
					level[0][0] |= DbfConst.CDX_NODE_ROOT;
					return first;
				}
				List<byte[]> upper = new List<byte[]>();
				List<DbfOrderKey> upperKeys = new List<DbfOrderKey>();
				for (int i = 0; i < level.Count; i += maxItems)
				{
					page = new byte[DbfConst.CDX_PAGELEN];
					n = Math.Min(maxItems, level.Count - i);
					PutLE(page, 0, DbfConst.CDX_NODE_BRANCH, 2);
					PutLE(page, 2, (ulong)n, 2);
					for (int j = 0; j < n; j++)
					{
						int off = 12 + j * (keyLen + 8);
						DbfOrderKey k = lastKeys[i + j];
						Array.Copy(k.Key, 0, page, off, keyLen);
						PutBE32(page, off + keyLen, k.RecNo);
						PutBE32(page, off + keyLen + 4, first + (uint)(i + j) * DbfConst.CDX_PAGELEN);
					}
					upper.Add(page);
					upperKeys.Add(lastKeys[i + n - 1]);
				}
				level = upper;
				lastKeys = upperKeys;
			}
		}

		private static byte[] TagHeader(uint ulRoot, int keyLen, int options, bool ascend, string keyExpr, string forExpr)
		{
			byte[] hdr = new byte[DbfConst.CDX_HEADERLEN];
			PutLE(hdr, 0, ulRoot, 4);
			PutLE(hdr, 12, (ulong)keyLen, 2);
			hdr[14] = (byte)options;
			hdr[15] = 1;
			PutLE(hdr, 502, ascend ? 0UL : 1UL, 2);
			byte[] key = System.Text.Encoding.Default.GetBytes(keyExpr ?? "");
			byte[] cond = System.Text.Encoding.Default.GetBytes(forExpr ?? "");
			Array.Copy(key, 0, hdr, 512, key.Length);
			Array.Copy(cond, 0, hdr, 512 + key.Length + 1, cond.Length);
			PutLE(hdr, 504, (ulong)(key.Length + 1), 2);
			PutLE(hdr, 506, (ulong)(cond.Length + 1), 2);
			PutLE(hdr, 508, 0, 2);
			PutLE(hdr, 510, (ulong)(key.Length + 1), 2);
			return hdr;
		}

		/// <summary>
		/// Writes the whole file: the structure tag header, its counter one up, then every tag's
		/// header and pages, then the pages of the structure tag.
		/// </summary>
		private void WriteBag(CDXBAG pIndex)
		{
			List<byte[]> pages = new List<byte[]>();
			uint ulPos = DbfConst.CDX_HEADERLEN;
			List<DbfOrderKey> tagKeys = new List<DbfOrderKey>();
			foreach (DbfOrder order in pIndex.lpTags)
			{
				uint ulHeader = ulPos;
				List<byte[]> tree = new List<byte[]>();
				uint ulRoot = WriteTree(tree, ulHeader + DbfConst.CDX_HEADERLEN, order.Keys, order.KeyLen, (byte)(order.KeyType == 'C' ? ' ' : 0));
				int options = DbfConst.CDX_TYPE_COMPACT | DbfConst.CDX_TYPE_COMPOUND | (order.ForExpr != null ? DbfConst.CDX_TYPE_FORFILTER : 0);
				pages.Add(TagHeader(ulRoot, order.KeyLen, options, order.Ascend, order.KeyExpr, order.ForExpr));
				pages.AddRange(tree);
				ulPos += DbfConst.CDX_HEADERLEN + (uint)tree.Count * DbfConst.CDX_PAGELEN;
				byte[] name = new byte[DbfConst.CDX_MAXTAGNAMELEN];
				byte[] text = System.Text.Encoding.Default.GetBytes(order.TagName);
				for (int i = 0; i < name.Length; i++)
				{
					name[i] = i < text.Length ? text[i] : (byte)' ';
				}
				tagKeys.Add(new DbfOrderKey(name, ulHeader));
			}
			tagKeys.Sort(DbfOrders.CompareKeys);
			uint ulStructRoot = WriteTree(pages, ulPos, tagKeys, DbfConst.CDX_MAXTAGNAMELEN, (byte)' ');
			pages.Insert(0, TagHeader(ulStructRoot, DbfConst.CDX_MAXTAGNAMELEN,
				DbfConst.CDX_TYPE_COMPACT | DbfConst.CDX_TYPE_COMPOUND | DbfConst.CDX_TYPE_STRUCTURE, true, null, null));
			PutLE(pages[0], 8, ++pIndex.ulCounter, 4);
			using (FileStream fs = new FileStream(pIndex.FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
			{
				foreach (byte[] page in pages)
				{
					fs.Write(page, 0, page.Length);
				}
			}
			pIndex.fChanged = false;
		}
		#endregion

		#region Orders
		public List<TagInfo> TagList
		{
			get { return orders.TagList; }
		}
		public bool OrderCreate(string tagName, string keyExpr, string forExpr)
		{
			return OrderCreate(tagName, keyExpr, forExpr, null, true);
		}
		public bool OrderCreate(string tagName, string keyExpr, string forExpr, string indexFile)
		{
			return OrderCreate(tagName, keyExpr, forExpr, indexFile, true);
		}
		/// <summary>
		/// Builds a tag in the index file (the production index when none is given), replacing a
		/// tag of the same name there, makes it the active order and goes to the top. A read-only
		/// open builds only a temporary index, in a file of its own.
		/// </summary>
		public bool OrderCreate(string tagName, string keyExpr, string forExpr, string indexFile, bool ascend, bool fTemporary = false)
		{
			if (fReadonly && !fTemporary)
			{
				throw new DbfException(DbfErrorMessage.FileOpenReadonly, DataFileName);
			}
			if (!GoCold())
			{
				return false;
			}
			string fileName = BagFileName(indexFile);
			if (string.IsNullOrEmpty(tagName))
			{
				tagName = Path.GetFileNameWithoutExtension(fileName);
			}
			tagName = tagName.Trim().ToUpper();
			if (tagName.Length > DbfConst.CDX_MAXTAGNAMELEN)
			{
				tagName = tagName.Substring(0, DbfConst.CDX_MAXTAGNAMELEN);
			}
			DbfOrder order = orders.NewOrder(tagName, keyExpr, forExpr, ascend, DefaultKeyLen, DefaultKeyDec);
			CDXBAG pIndex = FindBag(fileName) ?? OpenBag(fileName);
			Win32File pLock = LockBag(pIndex);
			pIndex.fTemporary = fTemporary;
			order.Bag = pIndex;
			orders.Build(order);
			int i = pIndex.lpTags.FindIndex(t => t.TagName == tagName);
			if (i >= 0)
			{
				pIndex.lpTags[i] = order;
			}
			else
			{
				pIndex.lpTags.Add(order);
			}
			SyncOrders();
			WriteBag(pIndex);
			UnlockIdx(pLock);
			MarkTags(pIndex);
			orders.SetOrderTo(order);
			return GoTop();
		}
		/// <summary>
		/// Removes a tag from its file; a file left without tags is deleted.
		/// </summary>
		public bool OrderDestroy(string tagName)
		{
			DbfOrder order = orders.Find(tagName);
			if (order == null)
			{
				return false;
			}
			GoCold();
			CDXBAG pIndex = (CDXBAG)order.Bag;
			if (fReadonly && !pIndex.fTemporary)
			{
				throw new DbfException(DbfErrorMessage.FileOpenReadonly, DataFileName);
			}
			Win32File pLock = LockBag(pIndex);
			pIndex.lpTags.Remove(order);
			if (pIndex.lpTags.Count == 0)
			{
				UnlockIdx(pLock);
				lpIndexes.Remove(pIndex);
				File.Delete(pIndex.FileName);
				MarkTags(pIndex);
			}
			else
			{
				WriteBag(pIndex);
				UnlockIdx(pLock);
			}
			SyncOrders();
			return true;
		}
		/// <summary>
		/// Opens an index file; "" opens the production index. With no active order the first tag
		/// of the file becomes active.
		/// </summary>
		public bool OrderListAdd(string indexFile)
		{
			string fileName = BagFileName(indexFile);
			if (FindBag(fileName) != null)
			{
				return true;
			}
			if (!File.Exists(fileName))
			{
				if (string.IsNullOrEmpty(indexFile))
				{
					return true;
				}
				throw new DbfException(string.Format("Index file {0} not found.", fileName));
			}
			CDXBAG pIndex = OpenBag(fileName);
			if (orders.Current == null && pIndex.lpTags.Count > 0 && !string.IsNullOrEmpty(indexFile))
			{
				orders.SetOrderTo(pIndex.lpTags[0]);
			}
			return true;
		}
		/// <summary>
		/// Closes every index file but the production one.
		/// </summary>
		public bool OrderListClear()
		{
			GoCold();
			WriteBags(false);
			lpIndexes.RemoveAll(pIndex => !pIndex.fProduction);
			SyncOrders();
			return true;
		}
		public bool Reindex()
		{
			if (fReadonly)
			{
				throw new DbfException(DbfErrorMessage.FileOpenReadonly, DataFileName);
			}
			foreach (DbfOrder order in orders.Orders)
			{
				orders.Build(order);
			}
			WriteBags(true);
			return GoTop();
		}
		public int OrdKeyNo()
		{
			return orders.KeyNo();
		}
		public bool OrdKeyGoto(uint ulKeyNo)
		{
			return orders.KeyGoto(ulKeyNo);
		}
		public int OrdKeyCount()
		{
			return orders.KeyCount();
		}
		public override bool OrderInfo(uint index, ref DBORDERINFO pInfo)
		{
			return orders.OrderInfo(index, ref pInfo);
		}
		#endregion

		#region DbfWorkArea overrides
		public override bool Open(DBOPENINFO pOpenInfo)
		{
			bool rc = base.Open(pOpenInfo);
			if (rc && Session.AutoOpenIndex && File.Exists(ProductionName()))
			{
				OpenBag(ProductionName());
			}
			return rc;
		}
		public override bool Close()
		{
			if (dbfHandler != null)
			{
				GoCold();
				WriteBags(false);
			}
			lpIndexes.Clear();
			SyncOrders();
			return base.Close();
		}
		public override bool Flush()
		{
			bool rc = base.Flush();
			WriteBags(false);
			return rc;
		}
		internal override bool GoCold()
		{
			bool fChanged = fRecordChanged;
			uint ulRec = ulRecNo;
			if (!base.GoCold())
			{
				return false;
			}
			if (fChanged)
			{
				List<Win32File> locks = lpIndexes.ConvertAll(LockBag);
				orders.Update(ulRec);
				if (fShared)
				{
					WriteBags(false);
				}
				locks.ForEach(UnlockIdx);
			}
			return true;
		}
		public override bool GoTop()
		{
			return orders.Current == null ? base.GoTop() : orders.GoTop();
		}
		public override bool GoBottom()
		{
			return orders.Current == null ? base.GoBottom() : orders.GoBottom();
		}
		internal override bool SkipRaw(int lToSkip)
		{
			return (orders.Current == null || lToSkip == 0) ? base.SkipRaw(lToSkip) : orders.SkipRaw(lToSkip);
		}
		public override bool Seek(object eExpression)
		{
			return orders.Seek(eExpression, false, false);
		}
		public override bool Seek(bool p1, object p2, bool p3)
		{
			return orders.Seek(p2, p1, p3);
		}
		public override void SetOrderTo(string tagName)
		{
			orders.SetOrderTo(tagName);
		}
		public override void SetOrderTo(string tagName, string cdxFileName)
		{
			OrderListAdd(cdxFileName);
			SetOrderTo(tagName);
		}
		public override void SetOrderTo(int tagNumber)
		{
			orders.SetOrderTo(tagNumber);
		}
		public override void SetOrderTo(int tagNumber, string cdxFileName)
		{
			OrderListAdd(cdxFileName);
			SetOrderTo(tagNumber);
		}
		public override bool Pack()
		{
			if (!base.Pack())
			{
				return false;
			}
			return Reindex();
		}
		public override bool Zap()
		{
			if (!base.Zap())
			{
				return false;
			}
			orders.ClearKeys();
			WriteBags(false);
			return true;
		}
		#endregion
	}
}
