using System;
using System.Collections.Generic;

namespace SylaTra.DbfData
{
	using Macro;

	/// <summary>
	/// One index key: the key bytes and the record they belong to.
	/// </summary>
	internal class DbfOrderKey
	{
		public byte[] Key;
		public uint RecNo;

		public DbfOrderKey(byte[] key, uint recNo)
		{
			Key = key;
			RecNo = recNo;
		}
	}

	/// <summary>
	/// One order (index tag). Keys are kept in memory sorted ascending by key bytes, then record
	/// number; a descending order walks the same list backwards.
	/// </summary>
	internal class DbfOrder
	{
		public string TagName;
		public string KeyExpr;
		public string ForExpr;
		public bool Ascend = true;
		public char KeyType;                /* 'C', 'N', 'D', 'L' */
		public int KeyLen;
		public int KeyDec;
		public DbfModule KeyModule;
		public DbfModule ForModule;
		public List<DbfOrderKey> Keys = new List<DbfOrderKey>();
		/// <summary>
		/// Top and bottom scope: only keys from ScopeTop to ScopeBottom (by prefix) are visited.
		/// </summary>
		public byte[] ScopeTop, ScopeBottom;
		public object ScopeTopValue, ScopeBottomValue;
		/// <summary>
		/// The driver's index file this order lives in.
		/// </summary>
		public object Bag;

		public TagInfo GetTagInfo()
		{
			return new TagInfo(TagName, KeyExpr, ForExpr, Ascend);
		}
	}

	/// <summary>
	/// Order logic shared by the index drivers: the order list and the active order, key building
	/// from the key and FOR expressions, moves and seeks in key order and keeping the keys up to
	/// date. The driver supplies the key bytes (KeyInfo, KeyBytes), keeps the files and is told of
	/// every key change through Changed.
	/// </summary>
	internal abstract class DbfOrders
	{
		protected DbfTable pArea;
		private Func<int, bool> skipFilter;
		/// <summary>
		/// Orders in order-list order; SetOrderTo(n) counts from 1.
		/// </summary>
		public List<DbfOrder> Orders = new List<DbfOrder>();
		public DbfOrder Current;
		/// <summary>
		/// Physical index of the current record in Current.Keys, or -1 when it must be looked up.
		/// </summary>
		private int iCurKey = -1;

		protected DbfOrders(DbfTable area, Func<int, bool> skipFilter)
		{
			pArea = area;
			this.skipFilter = skipFilter;
		}

		#region Driver hooks
		/// <summary>
		/// Sets KeyLen and KeyDec of a new order from its KeyType and a key value.
		/// </summary>
		protected abstract void KeyInfo(DbfOrder order, object value, int keyLen, int keyDec);
		/// <summary>
		/// Key bytes of a value; with fSeek a character value shorter than the key gives a shorter
		/// (prefix) key.
		/// </summary>
		protected abstract byte[] KeyBytes(DbfOrder order, object value, bool fSeek);
		/// <summary>
		/// The keys of an order changed.
		/// </summary>
		protected virtual void Changed(DbfOrder order)
		{
		}
		/// <summary>
		/// Before the keys are walked or sought: on a shared open the active order's file is read
		/// again when another handle has written it since.
		/// </summary>
		protected virtual bool Reread()
		{
			return true;
		}
		#endregion

		#region Orders
		/// <summary>
		/// Compiles the key and FOR expressions and works out the key type and length from the key
		/// of the current record; throws DbfCompileError when an expression does not compile.
		/// </summary>
		public DbfOrder NewOrder(string tagName, string keyExpr, string forExpr, bool ascend, int keyLen, int keyDec)
		{
			DbfOrder order = new DbfOrder();
			order.TagName = tagName;
			order.KeyExpr = keyExpr;
			order.ForExpr = string.IsNullOrEmpty(forExpr) ? null : forExpr;
			order.Ascend = ascend;
			order.KeyModule = DbfCompiler.Compile(keyExpr);
			if (order.ForExpr != null)
			{
				order.ForModule = DbfCompiler.Compile(order.ForExpr);
			}
			object value = pArea.Eval(order.KeyModule);
			order.KeyType = ValueType(value);
			KeyInfo(order, value, keyLen, keyDec);
			return order;
		}

		public static char ValueType(object value)
		{
			if (value is string) return 'C';
			if (value is DateTime) return 'D';
			if (value is bool) return 'L';
			if (value is double || value is int || value is decimal || value is float || value is long
				|| value is uint || value is short || value is ushort || value is byte || value is ulong)
				return 'N';
			throw new DbfException(string.Format("Invalid index key type {0}.", value == null ? "NIL" : value.GetType().Name));
		}

		/// <summary>
		/// Fills the keys of an order from every record of the table; the position is kept.
		/// </summary>
		public void Build(DbfOrder order)
		{
			pArea.GoCold();
			uint ulRecNo = pArea.ulRecNo;
			bool fBof = pArea.fBof, fEof = pArea.fEof;
			uint ulRecCount = pArea.RecCount;
			List<DbfOrderKey> keys = new List<DbfOrderKey>((int)ulRecCount);
			for (uint ulRec = 1; ulRec <= ulRecCount; ulRec++)
			{
				pArea.GoTo(ulRec);
				byte[] key = RecordKey(order);
				if (key != null)
				{
					keys.Add(new DbfOrderKey(key, ulRec));
				}
			}
			keys.Sort(CompareKeys);
			order.Keys = keys;
			pArea.GoTo(ulRecNo);
			pArea.fBof = fBof;
			pArea.fEof = fEof;
			iCurKey = -1;
			Changed(order);
		}

		/// <summary>
		/// Key of the current record, or null when the FOR condition leaves it out.
		/// </summary>
		private byte[] RecordKey(DbfOrder order)
		{
			if (order.ForModule != null)
			{
				object f = pArea.Eval(order.ForModule);
				if (f is bool && !(bool)f)
				{
					return null;
				}
			}
			return KeyBytes(order, pArea.Eval(order.KeyModule), false);
		}

		public DbfOrder Find(string tagName)
		{
			foreach (DbfOrder order in Orders)
			{
				if (string.Compare(order.TagName, tagName, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return order;
				}
			}
			return null;
		}

		/// <summary>
		/// Order by its 1-based number; 0 or a number out of range gives null.
		/// </summary>
		public DbfOrder Find(int number)
		{
			return (number >= 1 && number <= Orders.Count) ? Orders[number - 1] : null;
		}

		public void SetOrderTo(DbfOrder order)
		{
			pArea.GoCold();
			Current = order;
			iCurKey = -1;
		}

		/// <summary>
		/// Null or "" goes back to record order; an unknown name is an error.
		/// </summary>
		public void SetOrderTo(string tagName)
		{
			DbfOrder order = string.IsNullOrEmpty(tagName) ? null : Find(tagName);
			if (order == null && !string.IsNullOrEmpty(tagName))
			{
				throw new DbfException(string.Format("Index {0} not found.", tagName));
			}
			SetOrderTo(order);
		}

		/// <summary>
		/// 0 goes back to record order; an unknown number is an error.
		/// </summary>
		public void SetOrderTo(int tagNumber)
		{
			DbfOrder order = Find(tagNumber);
			if (order == null && tagNumber != 0)
			{
				throw new DbfException(string.Format("Index {0} not found.", tagNumber));
			}
			SetOrderTo(order);
		}

		/// <summary>
		/// Takes an order out of the list; the active order becomes none when it is the one.
		/// </summary>
		public void Remove(DbfOrder order)
		{
			Orders.Remove(order);
			if (Current == order)
			{
				Current = null;
			}
			iCurKey = -1;
		}

		/// <summary>
		/// Drops the keys of every order (zap).
		/// </summary>
		public void ClearKeys()
		{
			foreach (DbfOrder order in Orders)
			{
				order.Keys.Clear();
				Changed(order);
			}
			iCurKey = -1;
		}

		public List<TagInfo> TagList
		{
			get
			{
				List<TagInfo> list = new List<TagInfo>();
				foreach (DbfOrder order in Orders)
				{
					list.Add(order.GetTagInfo());
				}
				return list;
			}
		}
		#endregion

		#region Keys kept up to date
		/// <summary>
		/// The record in the buffer has been written: its key is taken out of every order and put
		/// back as the key and FOR expressions now give it. The driver calls it from GoCold.
		/// </summary>
		public void Update(uint ulRecNo)
		{
			foreach (DbfOrder order in Orders)
			{
				List<DbfOrderKey> keys = order.Keys;
				int iOld = keys.FindIndex(k => k.RecNo == ulRecNo);
				byte[] key = RecordKey(order);
				if (iOld >= 0 && key != null && CompareBytes(keys[iOld].Key, key) == 0)
				{
					continue;
				}
				if (iOld >= 0)
				{
					keys.RemoveAt(iOld);
				}
				if (key != null)
				{
					DbfOrderKey k = new DbfOrderKey(key, ulRecNo);
					int i = keys.BinarySearch(k, Comparer<DbfOrderKey>.Create(CompareKeys));
					keys.Insert(i < 0 ? ~i : i, k);
				}
				Changed(order);
			}
			iCurKey = -1;
		}
		#endregion

		#region Compare
		public static int CompareBytes(byte[] a, byte[] b)
		{
			int len = Math.Min(a.Length, b.Length);
			for (int i = 0; i < len; i++)
			{
				if (a[i] != b[i])
				{
					return a[i] < b[i] ? -1 : 1;
				}
			}
			return a.Length.CompareTo(b.Length);
		}

		public static int CompareKeys(DbfOrderKey a, DbfOrderKey b)
		{
			int i = CompareBytes(a.Key, b.Key);
			return i != 0 ? i : a.RecNo.CompareTo(b.RecNo);
		}

		/// <summary>
		/// Compares only the first seekKey.Length bytes of the key.
		/// </summary>
		private static int ComparePrefix(byte[] key, byte[] seekKey)
		{
			for (int i = 0; i < seekKey.Length; i++)
			{
				int b = i < key.Length ? key[i] : -1;
				if (b != seekKey[i])
				{
					return b < seekKey[i] ? -1 : 1;
				}
			}
			return 0;
		}
		#endregion

		#region Moves in key order
		/// <summary>
		/// Before a move: a pending relation is resolved (an explicit move fMove drops one that
		/// is not scoped, as GoTo does) so its scope is in place, pending edits are written and
		/// the keys are up to date.
		/// </summary>
		private bool Ready(bool fMove)
		{
			if (pArea.lpdbPendingRel != null)
			{
				if (!fMove || pArea.lpdbPendingRel.isScoped)
				{
					if (!pArea.ForceRel())
					{
						return false;
					}
				}
				else
				{
					pArea.lpdbPendingRel = null;
				}
			}
			return pArea.GoCold() && Reread();
		}

		/// <summary>
		/// Physical range [lo, hi) of Current.Keys inside the top and bottom scopes. For a
		/// descending order the top scope is the high end.
		/// </summary>
		private void Range(out int lo, out int hi)
		{
			List<DbfOrderKey> keys = Current.Keys;
			byte[] low = Current.Ascend ? Current.ScopeTop : Current.ScopeBottom;
			byte[] high = Current.Ascend ? Current.ScopeBottom : Current.ScopeTop;
			lo = low == null ? 0 : LowerBound(keys, low, false);
			hi = high == null ? keys.Count : LowerBound(keys, high, true);
			if (hi < lo)
			{
				hi = lo;
			}
		}

		/// <summary>
		/// Physical index of a logical position: a descending order reads backwards.
		/// </summary>
		private int Phys(int iPos, int lo, int hi)
		{
			return Current.Ascend ? lo + iPos : hi - 1 - iPos;
		}

		/// <summary>
		/// Logical position of the current record. When it is not in the order (FOR, scope, EOF)
		/// the result is the position it stands just before and fExact is false; EOF stands
		/// after the last key.
		/// </summary>
		private int CurrentPos(int lo, int hi, out bool fExact)
		{
			List<DbfOrderKey> keys = Current.Keys;
			fExact = false;
			if (!pArea.fPositioned || pArea.ulRecNo > pArea.ulRecCount)
			{
				return hi - lo;
			}
			int i;
			if (iCurKey >= 0 && iCurKey < keys.Count && keys[iCurKey].RecNo == pArea.ulRecNo)
			{
				i = iCurKey;
				fExact = true;
			}
			else
			{
				byte[] key = RecordKey(Current);
				if (key == null)
				{
					// Not in the order: stand where its key would be.
					key = KeyBytes(Current, pArea.Eval(Current.KeyModule), false);
				}
				i = keys.BinarySearch(new DbfOrderKey(key, pArea.ulRecNo), Comparer<DbfOrderKey>.Create(CompareKeys));
				fExact = i >= 0;
				if (fExact)
				{
					iCurKey = i;
				}
				else
				{
					i = ~i;
				}
			}
			if (fExact && i >= lo && i < hi)
			{
				return Current.Ascend ? i - lo : hi - 1 - i;
			}
			fExact = false;
			int iPos = Current.Ascend ? i - lo : hi - i;
			return Math.Max(0, Math.Min(hi - lo, iPos));
		}

		/// <summary>
		/// Goes to the key at a logical position; out of range goes to EOF.
		/// </summary>
		private bool GoPos(int iPos, int lo, int hi)
		{
			if (iPos < 0 || iPos >= hi - lo)
			{
				iCurKey = -1;
				return pArea.GoTo(0);
			}
			int i = Phys(iPos, lo, hi);
			bool rc = pArea.GoTo(Current.Keys[i].RecNo);
			iCurKey = i;
			return rc;
		}

		public bool GoTop()
		{
			if (!Ready(true))
			{
				return false;
			}
			int lo, hi;
			Range(out lo, out hi);
			pArea.fTop = true;
			pArea.fBottom = false;
			if (!GoPos(0, lo, hi))
			{
				return false;
			}
			return skipFilter(1);
		}

		public bool GoBottom()
		{
			if (!Ready(true))
			{
				return false;
			}
			int lo, hi;
			Range(out lo, out hi);
			pArea.fTop = false;
			pArea.fBottom = true;
			if (!GoPos(hi - lo - 1, lo, hi))
			{
				return false;
			}
			return skipFilter(-1);
		}

		/// <summary>
		/// Moves lToSkip keys; before the first key it stays on the first with BOF set, after the
		/// last it goes to EOF.
		/// </summary>
		public bool SkipRaw(int lToSkip)
		{
			if (!Ready(false))
			{
				return false;
			}
			int lo, hi;
			Range(out lo, out hi);
			bool fExact;
			int iPos = CurrentPos(lo, hi, out fExact);
			int iCount = hi - lo;
			int iNew;
			if (fExact || lToSkip < 0)
			{
				iNew = iPos + lToSkip;
			}
			else
			{
				// A record not in the order stands just before iPos.
				iNew = iPos + lToSkip - 1;
			}
			if (iPos >= iCount && lToSkip > 0)
			{
				iNew = iCount;
			}
			if (iNew < 0)
			{
				bool rc = GoPos(0, lo, hi);
				pArea.fBof = true;
				return rc;
			}
			return GoPos(iNew, lo, hi);
		}

		/// <summary>
		/// Seeks a key value in the active order. A shorter character value matches the start of
		/// the key. Not found goes to EOF, or with fSoftSeek to the next key.
		/// </summary>
		public bool Seek(object value, bool fSoftSeek, bool fFindLast)
		{
			if (!Ready(true))
			{
				return false;
			}
			if (Current == null)
			{
				throw new DbfException(DbfErrorMessage.TableHasNoIndexOrderSet);
			}
			List<DbfOrderKey> keys = Current.Keys;
			int lo, hi;
			Range(out lo, out hi);
			byte[] seekKey = KeyBytes(Current, value, true);
			// Keys equal to the seek key (by prefix), inside the scopes
			int first = Math.Max(lo, LowerBound(keys, seekKey, false));
			int last = Math.Min(hi, LowerBound(keys, seekKey, true));
			bool fFound = first < last;
			int i;
			if (fFound)
			{
				i = (Current.Ascend == fFindLast) ? last - 1 : first;
			}
			else
			{
				// The next key in the order's direction.
				i = Current.Ascend ? first : Math.Min(first, hi) - 1;
			}
			int iPos = (fFound || fSoftSeek) ? (Current.Ascend ? i - lo : hi - 1 - i) : -1;
			if (!GoPos(iPos, lo, hi))
			{
				return false;
			}
			if (!skipFilter(1))
			{
				return false;
			}
			if (fFound)
			{
				fFound = !pArea.fEof && iCurKey >= 0 && ComparePrefix(keys[iCurKey].Key, seekKey) == 0;
				if (!fFound && !fSoftSeek)
				{
					GoPos(-1, lo, hi);
				}
			}
			pArea.fFound = fFound;
			return fFound;
		}

		private static int LowerBound(List<DbfOrderKey> keys, byte[] seekKey, bool fAfter)
		{
			int lo = 0, hi = keys.Count;
			while (lo < hi)
			{
				int mid = (lo + hi) / 2;
				int c = ComparePrefix(keys[mid].Key, seekKey);
				if (c < 0 || (fAfter && c == 0))
				{
					lo = mid + 1;
				}
				else
				{
					hi = mid;
				}
			}
			return lo;
		}

		/// <summary>
		/// 1-based position of the current record in the active order, 0 when it is not in it;
		/// without an order the record number.
		/// </summary>
		public int KeyNo()
		{
			if (Current == null)
			{
				return pArea.fEof ? 0 : (int)pArea.ulRecNo;
			}
			Ready(false);
			int lo, hi;
			Range(out lo, out hi);
			bool fExact;
			int iPos = CurrentPos(lo, hi, out fExact);
			return fExact ? iPos + 1 : 0;
		}

		public int KeyCount()
		{
			if (Current == null)
			{
				return (int)pArea.RecCount;
			}
			Ready(false);
			int lo, hi;
			Range(out lo, out hi);
			return hi - lo;
		}

		/// <summary>
		/// Goes to the key with the 1-based position; without an order to the record number.
		/// </summary>
		public bool KeyGoto(uint ulKeyNo)
		{
			if (Current == null)
			{
				return pArea.GoTo(ulKeyNo);
			}
			Ready(true);
			int lo, hi;
			Range(out lo, out hi);
			return GoPos((int)ulKeyNo - 1, lo, hi);
		}
		#endregion

		#region OrderInfo
		/// <summary>
		/// Answers DBOI_* queries about the order itmOrder names (name or number), else the
		/// active order.
		/// </summary>
		public bool OrderInfo(uint index, ref DBORDERINFO pInfo)
		{
			DbfOrder order = Current;
			if (pInfo.itmOrder is string)
			{
				order = Find((string)pInfo.itmOrder);
			}
			else if (pInfo.itmOrder is int)
			{
				order = Find((int)pInfo.itmOrder);
			}
			switch (index)
			{
				case DbfConst.DBOI_CONDITION:
					pInfo.itmResult = order == null ? "" : (order.ForExpr ?? "");
					break;
				case DbfConst.DBOI_EXPRESSION:
					pInfo.itmResult = order == null ? "" : order.KeyExpr;
					break;
				case DbfConst.DBOI_POSITION:
					pInfo.itmResult = KeyNo();
					break;
				case DbfConst.DBOI_RECNO:
					pInfo.itmResult = pArea.ulRecNo;
					break;
				case DbfConst.DBOI_NAME:
					pInfo.itmResult = order == null ? "" : order.TagName;
					break;
				case DbfConst.DBOI_NUMBER:
					pInfo.itmResult = order == null ? 0 : Orders.IndexOf(order) + 1;
					break;
				case DbfConst.DBOI_ISDESC:
					pInfo.itmResult = order != null && !order.Ascend;
					break;
				case DbfConst.DBOI_KEYTYPE:
					pInfo.itmResult = order == null ? "" : order.KeyType.ToString();
					break;
				case DbfConst.DBOI_KEYSIZE:
					pInfo.itmResult = order == null ? 0 : order.KeyLen;
					break;
				case DbfConst.DBOI_KEYCOUNT:
					pInfo.itmResult = order == null ? 0 : order.Keys.Count;
					break;
				case DbfConst.DBOI_SCOPETOP:
				case DbfConst.DBOI_SCOPEBOTTOM:
				case DbfConst.DBOI_SCOPETOPCLEAR:
				case DbfConst.DBOI_SCOPEBOTTOMCLEAR:
					if (order == null)
					{
						pInfo.itmResult = null;
						return index >= DbfConst.DBOI_SCOPETOPCLEAR;
					}
					bool fTop = index == DbfConst.DBOI_SCOPETOP || index == DbfConst.DBOI_SCOPETOPCLEAR;
					pInfo.itmResult = fTop ? order.ScopeTopValue : order.ScopeBottomValue;
					if (index >= DbfConst.DBOI_SCOPETOPCLEAR || pInfo.itmNewVal != null)
					{
						object value = index >= DbfConst.DBOI_SCOPETOPCLEAR ? null : pInfo.itmNewVal;
						byte[] key = value == null ? null : KeyBytes(order, value, true);
						if (fTop)
						{
							order.ScopeTopValue = value;
							order.ScopeTop = key;
						}
						else
						{
							order.ScopeBottomValue = value;
							order.ScopeBottom = key;
						}
					}
					break;
				default:
					pInfo.itmResult = null;
					return false;
			}
			return true;
		}
		#endregion
	}
}
