/*
 * Keeps paragraph entries sorted by ascending character position, each holding a style index and
 * its own modifier list. Lookups binary-search for the first entry at or after a position. The
 * format methods walk forward from that entry, applying a modifier list. Text insertions and
 * deletions shift or drop entries so their positions follow the text. SetTabChange compares a base
 * paragraph format's tab stops with target ones, encodes the differences as bytes, and stores them
 * on the entry found for a position.
 */
using System;
using System.Collections.Generic;

namespace DataDynamics.EvviRio
{

	sealed class WPParaList : ICloneable
	{
		internal sealed class WPPapEntry : ICloneable
		{
			public int CharPos;
			public WPModifierList m_papmod;
			public int m_styleIndex = 0;

			/// <summary>
			/// The modifier list is cloned, so the entry never shares the caller's list; a null
			/// list leaves m_papmod null.
			/// </summary>
			internal WPPapEntry(int cp, int styleIndex, WPModifierList popMod)
			{
				this.CharPos = cp;
				m_styleIndex = styleIndex;
				if (popMod != null)
					m_papmod = (WPModifierList)popMod.Clone();
			}

			public object Clone()
			{
				return new WPPapEntry(this.CharPos, this.m_styleIndex, this.m_papmod);
			}
		}

		/// <summary>
		/// Kept sorted by CharPos: InsertParagraph inserts in order, and InsertData and DeleteData
		/// shift every later entry by the same amount.
		/// </summary>
		readonly List<WPPapEntry> _list;

		public WPParaList()
		{
			_list = new List<WPPapEntry>();
		}

		private WPParaList(List<WPPapEntry> listItems)
		{
			this._list = listItems;
		}

		private int Count
		{
			get { return _list.Count; }
		}

		public void Cleanup()
		{
			_list.Clear();
		}

		/// <summary>
		/// Returns the first entry whose CharPos is at least cp, the last entry if every CharPos is
		/// below cp, or an exact match as soon as it is hit; for CharPos {0,10,20}, cp 15 gives 20
		/// and cp 25 gives 20.
		/// </summary>
		public WPPapEntry GetPap(int cp)
		{
			WPPapEntry hit;

			int count = this.Count;
			if (count == 0)
				return null;

			int min = 0;
			int lim = count - 1;
			int mid;

			while (true)
			{
				mid = (min + lim) >> 1;
				hit = _list[mid];

				if (min == lim)
					break;

				if (cp > hit.CharPos)
				{
					if (mid != count - 1)
						min = mid + 1;
					else
						min = mid;
				}
				else if (cp == hit.CharPos)
					break;
				else
					lim = mid;
			}
			return hit;
		}

		/// <summary>
		/// Same search as GetPap but returns the index, and 0 for an empty list; for {0,10,20}, cp
		/// 5 narrows to index 1.
		/// </summary>
		public int GetPapIndex(int cp)
		{
			WPPapEntry hit;

			int count = this.Count;
			if (count == 0)
				return 0;

			int min = 0;
			int lim = count - 1;
			int mid;

			while (true)
			{
				mid = (min + lim) >> 1;
				hit = _list[mid];
				if (min == lim)
					break;

				if (cp > hit.CharPos)
				{
					if (mid != count - 1)
						min = mid + 1;
					else
						min = mid;
				}
				else if (cp == hit.CharPos)
					break;
				else
					lim = mid;
			}

			return mid;
		}

		/// <summary>
		/// Merges into entries from the first one at or after cp; an entry is passed on only while
		/// cp+len still reaches its CharPos.
		/// </summary>
		void Format(int cp, int len, WPModifierList pList)
		{
			var count = Count;
			int ipap;
			for (ipap = 0; ipap < count; ipap++)
			{
				var pPap = _list[ipap];
				if (cp <= pPap.CharPos)
					break;
			}
			if (ipap == count)
				return;

			while (ipap < count)
			{
				var pPap = _list[ipap];
				pPap.m_papmod.Merge(pList);

				if (cp + len >= pPap.CharPos)
					ipap++;
				else
					break;
			}
		}

		/// <summary>
		/// Overwrites entries from the one GetPapIndex finds, including the first entry past
		/// cp+len; for {0,10,20}, cp 5 and len 10 set entries 10 and 20.
		/// </summary>
		public void SetFormat(int cp, int len, WPModifierList pList)
		{
			var count = Count;
			var ipap = GetPapIndex(cp);
			for (; ipap < count; ipap++)
			{
				var pPap = _list[ipap];
				if (pPap.m_papmod == null)
					pPap.m_papmod = new WPModifierList();
				pPap.m_papmod.CopyFrom(pList);

				if (cp + len >= pPap.CharPos)
					continue;
				break;
			}
		}

		/// <summary>
		/// Like SetFormat, but combines with existing modifiers and copies pList only where an
		/// entry has none.
		/// </summary>
		public void MergeFormat(int cp, int len, WPModifierList pList)
		{
			var count = Count;
			var ipap = GetPapIndex(cp);
			for (; ipap < count; ipap++)
			{
				var pPap = _list[ipap];
				if (pPap.m_papmod == null)
				{
					pPap.m_papmod = new WPModifierList();
					pPap.m_papmod.CopyFrom(pList);
				}
				else
					pPap.m_papmod.Merge(pList);

				if (cp + len >= pPap.CharPos)
					continue;
				break;
			}
		}

		public void InsertParagraph(int cp, int styleIndex, WPModifierList pInitList)
		{
			var pPap = new WPPapEntry(cp, styleIndex, pInitList);
			var ipap = GetPapIndex(cp);
			// GetPapIndex returns the last entry when all lie before cp, so the new entry then
			// goes after it; an equal CharPos inserts before the existing entry.
			if (Count > 0 && _list[ipap].CharPos < cp) ipap++;
			_list.Insert(ipap, pPap);
		}

		/// <summary>
		/// Removes only the first entry with exactly this CharPos; does nothing if none matches.
		/// </summary>
		public void DeleteParagraph(int cp)
		{
			var count = this.Count;
			for (var i = 0; i < count; i++)
			{
				var pPap = this.GetItem(i);
				if (cp == pPap.CharPos)
				{
					_list.RemoveAt(i);
					return;
				}
			}
		}

		public void InsertData(int cp, int nChars)
		{
			var count = this.Count;
			var ipap = count - 1;
			for (; ipap >= 0; ipap--)
			{
				var pPap = this.GetItem(ipap);
				if (cp > pPap.CharPos)
					break;
			}
			// ipap now points at the first entry with CharPos at or after cp, so an entry exactly
			// at cp moves too; for {0,10,20}, cp 10 and 5 chars give {0,15,25}.
			ipap++;

			for (; ipap < count; ipap++)
			{
				var pPap = this.GetItem(ipap);
				pPap.CharPos += nChars;
			}
		}

		public void DeleteData(int cp, int nChars)
		{
			var count = this.Count;
			int ipap;
			for (ipap = 0; ipap < count; ipap++)
			{
				var pPap = this.GetItem(ipap);
				if (cp <= pPap.CharPos)
					break;
			}
			// Removes entries inside [cp, cp+nChars), then shifts the rest down; for {0,10,20}, cp
			// 5 and 10 chars give {0,10}.
			for (; ipap < count; )
			{
				var pPap = this.GetItem(ipap);
				if (pPap.CharPos >= cp + nChars)
					break;

				_list.RemoveAt(ipap);
				// The decrement and increment cancel, so ipap stays on the element that slid into
				// the removed slot.
				ipap--;
				count--;
				ipap++;
			}
			for (; ipap < count; ipap++)
			{
				var pPap = this.GetItem(ipap);
				pPap.CharPos -= nChars;
			}
		}

		public void SetTabChange(ParaFormat pBase, int cp, IList<int> destTabPos, IList<byte> destTabDesc)
		{
			// GetPap returns null on an empty list; a missing modifier list is created below.
			var pPap = this.GetPap(cp);

			int i, j; byte nPos = 0;
			Int16[] rgdzaFrom = new Int16[64], rgdzaTo = new Int16[64];
			byte ntbdChanged = 0;
			Int16[] rgdzaDel = new Int16[64];
			byte[] rgtbd = new byte[64];
			bool fFound;

			int cDestTabPosItems = destTabPos == null ? 0 : destTabPos.Count;
			int cBaseTabPositions = pBase.dxTab == null ? 0 : pBase.dxTab.Count;

			// Base tab stops with no target tab of the same position and descriptor are gathered
			// in rgdzaFrom, each paired with 0 in rgdzaTo.
			for (i = 0; i < cBaseTabPositions; i++)
			{
				fFound = false;
				for (j = 0; j < cDestTabPosItems; j++)
				{
					if ((Int16)destTabPos[j] == (Int16)pBase.dxTab[i] &&
						destTabDesc[j] == pBase.tabDesc[i])
					{
						fFound = true;
						break;
					}
				}
				if (!fFound)
				{
					if (((IList<Int16>)rgdzaFrom).IndexOf((Int16)pBase.dxTab[i]) == -1)
					{
						rgdzaFrom[nPos] = (Int16)pBase.dxTab[i];
						rgdzaTo[nPos] = 0;
						nPos++;
					}
				}
			}

			// Target tab stops with no equal base tab are gathered in rgdzaDel, with their
			// descriptors in rgtbd.
			for (i = 0; i < cDestTabPosItems; i++)
			{
				fFound = false;
				for (j = 0; j < cBaseTabPositions; j++)
				{
					if ((Int16)destTabPos[i] == (Int16)pBase.dxTab[j] &&
						destTabDesc[i] == pBase.tabDesc[j])
					{
						fFound = true;
						break;
					}
				}
				if (!fFound)
				{
					if (((IList<Int16>)rgdzaDel).IndexOf((Int16)((Int16)destTabPos[i] & 0xFFFF)) == -1)
					{
						rgdzaDel[ntbdChanged] = (Int16)((Int16)destTabPos[i] & 0xFFFF);
						rgtbd[ntbdChanged] = (byte)(destTabDesc[i] & 0xFFFF);
						ntbdChanged++;
					}
				}
			}
			if (ntbdChanged == 0 && nPos == 0)
				return;

			// Layout: length byte, nPos, nPos from-positions, nPos to-positions (Int16 in platform
			// byte order), count byte, positions, descriptor bytes; nPos 1 and two changes give 13
			// bytes.
			int cbGrpprlTabChanges = 2 + nPos * 4 + 1 + ntbdChanged * 3;
			byte[] grpprlTabChanges = new byte[cbGrpprlTabChanges];
			// The first byte stores the length minus itself, so 13 bytes store 12.
			if (cbGrpprlTabChanges > 256)
				grpprlTabChanges[0] = 0xFF;
			else
				grpprlTabChanges[0] = (byte)(cbGrpprlTabChanges - 1);		// ignore one byte of byte count

			grpprlTabChanges[1] = nPos;
			if (nPos != 0)
			{
				for (i = 0; i < nPos; i++)
				{
					BitConverter.GetBytes(rgdzaFrom[i]).CopyTo(grpprlTabChanges, 2 + i * 2);
				}
				for (i = 0; i < nPos; i++)
				{
					BitConverter.GetBytes(rgdzaTo[i]).CopyTo(grpprlTabChanges, 2 + nPos * 2 + i * 2);
				}
			}

			var grpprlTabChangeOffset = 2 + nPos * 4;
			grpprlTabChanges[grpprlTabChangeOffset] = ntbdChanged;
			if (ntbdChanged != 0)
			{
				for (i = 0; i < ntbdChanged; i++)
				{
					BitConverter.GetBytes(rgdzaDel[i]).CopyTo(grpprlTabChanges, grpprlTabChangeOffset + 1 + i * 2);
				}

				Array.Copy(rgtbd, 0, grpprlTabChanges, grpprlTabChangeOffset + 1 + ntbdChanged * 2, ntbdChanged);
			}

			// The block is built even when no entry exists for cp; it is then dropped.
			if (pPap == null) return;
			if (pPap.m_papmod == null)
				pPap.m_papmod = new WPModifierList();
			pPap.m_papmod.SetTabChanges(grpprlTabChanges);
		}

		public int GetParaCount()
		{
			return this._list.Count;
		}

		public WPPapEntry GetParagraphEntry(int index)
		{
			return this._list[index];
		}

		WPPapEntry GetItem(int index)
		{
			return _list[index];
		}

		/// <summary>
		/// Every entry is cloned, and so is its modifier list, so the copy shares no entries with
		/// this list.
		/// </summary>
		public object Clone()
		{
			var listItems = new List<WPPapEntry>();

			foreach (var t in _list)
				listItems.Add((WPPapEntry)t.Clone());

			return new WPParaList(listItems);
		}
	}
}
