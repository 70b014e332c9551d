/*
 * Keeps paragraph entries in ascending character-position order, each carrying a style index and
 * an optional property modifier list. Lookups use a binary search that yields the first entry at
 * or after a position, clamped to the last entry. SetFormat, MergeFormat, InsertParagraph and
 * SetTabChange build on that search. InsertData and DeleteData shift positions as text is added or
 * removed, and Clone copies every entry together with its modifier list.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Win.Internal
{
	/// <summary>
	/// List of paragraph entries sorted by character position.
	/// </summary>
	internal sealed class ParagraphList : ICloneable
	{
		internal sealed class ParagraphEntry : ICloneable
		{
			public int CharPosition;
			public PropertyList m_papmod;
			public int m_styleIndex;
			/// <summary>
			/// Stores a clone of popMod, not the caller's object; a null popMod leaves m_papmod
			/// null, which SetFormat and MergeFormat fill in when needed.
			/// </summary>
			internal ParagraphEntry(int cp, int styleIndex, PropertyList popMod)
			{
				this.CharPosition = cp;
				m_styleIndex = styleIndex;
				if (popMod != null)
				{
					m_papmod = (PropertyList)popMod.Clone();
				}
			}
			/// <summary>
			/// Goes through the constructor, so the copy gets its own clone of m_papmod.
			/// </summary>
			public object Clone()
			{
				return new ParagraphEntry(CharPosition, m_styleIndex, m_papmod);
			}
		}
		/// <summary>
		/// Must stay ascending by CharPosition because GetPap and GetPapIndex binary-search it;
		/// equal positions can occur, since InsertParagraph places a new entry ahead of an existing
		/// one with the same cp.
		/// </summary>
		private readonly List<ParagraphEntry> _list; // sorted
		public ParagraphList()
		{
			_list = new List<ParagraphEntry>();
		}
		/// <summary>
		/// Adopts the given list as storage without copying it; Clone passes a list of freshly
		/// cloned entries.
		/// </summary>
		private ParagraphList(List<ParagraphEntry> listItems)
		{
			_list = listItems;
		}
		private int Count
		{
			get
			{
				return _list.Count;
			}
		}
		public void Cleanup()
		{
			_list.Clear();
		}
		/// <summary>
		/// Returns the entry at cp or the first one after it, or the last entry when cp lies beyond
		/// all of them; null only for an empty list. With entries at 0, 10 and 20, cp 5 gives 10,
		/// cp 15 gives 20 and cp 25 gives 20.
		/// </summary>
		public ParagraphEntry GetPap(int cp)
		{
			int count = Count;
			if (count == 0)
			{
				return null;
			}
			int nTop = 0;
			int nBottom = count - 1;
			while (true)
			{
				int nMid = (nTop + nBottom) >> 1;
				ParagraphEntry node = _list[nMid];
				if (nTop == nBottom)
				{
					return node;
				}
				else if (cp > node.CharPosition)
				{
					if (nMid == count - 1)
					{
						nTop = nMid;
					}
					else
					{
						nTop = nMid + 1;
					}
				}
				else if (cp == node.CharPosition)
				{
					return node;
				}
				else
				{
					nBottom = nMid;
				}
			}
		}
		/// <summary>
		/// Same search as GetPap but returns the index: with entries at 0, 10 and 20, cp 15 and cp
		/// 25 both give 2. An empty list gives 0, and callers' loops then skip it because count is
		/// 0.
		/// </summary>
		public int GetPapIndex(int cp)
		{
			int count = Count;
			if (count == 0)
			{
				return 0;
			}
			int nTop = 0;
			int nBottom = count - 1;
			while (true)
			{
				int nMid = (nTop + nBottom) >> 1;
				ParagraphEntry node = _list[nMid];
				if (nTop == nBottom)
				{
					return nMid;
				}
				else if (cp > node.CharPosition)
				{
					if (nMid == count - 1)
					{
						nTop = nMid;
					}
					else
					{
						nTop = nMid + 1;
					}
				}
				else if (cp == node.CharPosition)
				{
					return nMid;
				}
				else
				{
					nBottom = nMid;
				}
			}
		}
		/// <summary>
		/// Starts at the first entry at or after cp, so a cp beyond the last entry changes nothing.
		/// The first entry past cp + len is still merged before the loop stops: entries 0, 10, 20
		/// with cp 5 and len 5 touch both 10 and 20.
		/// </summary>
		private void Format(int cp, int len, PropertyList pList)
		{
			int count = Count;
			int position;
			for (position = 0; position < count; ++position)
			{
				ParagraphEntry thisNode = _list[position];
				if (cp <= thisNode.CharPosition)
				{
					break;
				}
			}
			if (position == count)
			{
				return; // invalid position
			}
			ParagraphEntry node;
			while (position < count)
			{
				node = _list[position];
				node.m_papmod.Merge(pList);

				// Quit when we are already reached at the next paragraph
				if (cp + len < node.CharPosition)
				{
					break;
				}
				++position;
			}
		}
		/// <summary>
		/// Overwrites modifier contents from GetPapIndex(cp) onward, so unlike Format a cp past the
		/// last entry still updates that last entry. The first entry beyond cp + len is included,
		/// then the loop ends.
		/// </summary>
		public void SetFormat(int cp, int len, PropertyList pList)
		{
			int count = Count;
			int position = GetPapIndex(cp);
			ParagraphEntry node;
			while (position < count)
			{
				node = _list[position];
				if (node.m_papmod == null)
				{
					node.m_papmod = new PropertyList();
				}
				node.m_papmod.CopyFrom(pList);
				
				// Quit when we are already reached at the next paragraph
				if (cp + len < node.CharPosition)
				{
					break;
				}
				++position;
			}
		}

		/// <summary>
		/// Follows the same range rules as SetFormat, but merges pList into an existing modifier
		/// list and creates one by copying only when it is missing.
		/// </summary>
		public void MergeFormat(int cp, int len, PropertyList pList)
		{
			int count = Count;
			int position = GetPapIndex(cp);
			ParagraphEntry node;
			while (position < count)
			{
				node = _list[position];
				if (node.m_papmod == null)
				{
					node.m_papmod = new PropertyList();
					node.m_papmod.CopyFrom(pList);
				}
				else
				{
					node.m_papmod.Merge(pList);
				}
				
				// Quit when we are already reached at the next paragraph
				if (cp + len < node.CharPosition)
				{
					break;
				}
				++position;
			}
		}

		public void InsertParagraph(int cp, int styleIndex, PropertyList pInitList)
		{
			// With entries at 0 and 10, cp 10 lands at index 1 ahead of the existing entry,
			// leaving two entries at 10.
			ParagraphEntry pap = new ParagraphEntry(cp, styleIndex, pInitList);
			// The insertion index comes from GetPapIndex; a cp past the last entry is moved after
			// that last entry.
			int posIndex = GetPapIndex(cp);
			if (posIndex < Count && cp > _list[posIndex].CharPosition)
			{
				posIndex++;
			}
			_list.Insert(posIndex, pap);
		}

		/// <summary>
		/// Removes only the first entry whose position equals cp exactly; without a match the list
		/// is unchanged.
		/// </summary>
		public void DeleteParagraph(int cp)
		{
			int count = Count;
			for (int i = 0; i < count; ++i)
			{
				if (cp == GetItem(i).CharPosition)
				{
					_list.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// Shifts every entry at or after cp by nChars; the scan runs back from the end to the last
		/// entry before cp. Entries 0, 10, 20 with cp 10 and nChars 5 become 0, 15, 25.
		/// </summary>
		public void InsertData(int cp, int nChars)
		{
			int nodeCount = Count;

			// Find paragraph node index immediately after affected position
			int nodeIndex = nodeCount - 1;
			while (nodeIndex >= 0)
			{
				if (cp > GetItem(nodeIndex).CharPosition)
				{
					break;
				}
				nodeIndex--;
			}
			nodeIndex++;

			// Affect the rest of the paragraphs
			for (; nodeIndex < nodeCount; nodeIndex++)
			{
				GetItem(nodeIndex).CharPosition += nChars;
			}
		}

		/// <summary>
		/// Drops entries in [cp, cp + nChars) and pulls later ones back by nChars. Entries 0, 10,
		/// 20, 30 with cp 5 and nChars 10 lose 10, and 20 and 30 become 10 and 20. An entry exactly
		/// at cp + nChars survives and lands on cp.
		/// </summary>
		public void DeleteData(int cp, int nChars)
		{
			int count = Count;
			int index;
			for (index = 0; index < count; ++index)
			{
				if (cp > GetItem(index).CharPosition)
				{
					continue;
				}
				break;
			}

			// Delete paragraph nodes whose positions are in the cutting location
			while (index < count)
			{
				if (GetItem(index).CharPosition < cp + nChars)
				{
					_list.RemoveAt(index);
					--index;
					--count;
					++index;
					continue;
				}
				break;
			}

			// Affect the rest of the paragraphs
			for (; index < count; ++index)
			{
				GetItem(index).CharPosition -= nChars;
			}
		}

		/// <summary>
		/// Diffs the base tab stops (pBase.dxTab with pBase.tabDesc) against the wanted ones and
		/// passes the encoded difference to SetTabChanges on the entry GetPap picks. A tab is
		/// unchanged only when its 16-bit position and its descriptor both match. Descriptors are
		/// read at the same indices as their positions.
		/// </summary>
		public void SetTabChange(ParagraphProperties pBase, int cp, IList<int> destTabPos, IList<byte> destTabDesc)
		{
			// Null only for an empty list; otherwise this is the entry at or after cp, or the last
			// one.
			ParagraphEntry dc = GetPap(cp);
			int i;
			short[] addPositions = new short[64];
			int addCount = 0;
			bool isFound;
			int destPosCount = (destTabPos == null) ? 0 : destTabPos.Count;
			int curTabCount = (pBase.dxTab == null) ? 0 : pBase.dxTab.Count;
			short[] delPointList = new short[64];
			short[] addPointList = new short[64];
			int curDelCount = 0;
			byte[] delDescList = new byte[64];
			
			// Records down it in changeList unless there is the same position of paragraph arrangement in new arrangement though there is in existing arrangement.
			for (i = 0; i < curTabCount; i++)
			{
				isFound = false;
				for (int j = 0; j < destPosCount; j++)
				{
					if (((short)destTabPos[j] == (short)pBase.dxTab[i]) && (destTabDesc[j] == pBase.tabDesc[i]))
					{
						isFound = true;
						break;
					}
				}
				// A base tab missing from the wanted set is queued for deletion once per position,
				// with a matching zero in addPointList.
				if ((!isFound) && (Array.IndexOf(delPointList, (short)pBase.dxTab[i]) == -1))
				{
					delPointList[curDelCount] = (short)pBase.dxTab[i];
					addPointList[curDelCount] = 0;
					curDelCount++;
				}
			}
			
			// Records up the paragraph in changeList unless the same position exists though the paragraph isn't in existing arrangement.
			for (i = 0; i < destPosCount; i++)
			{
				isFound = false;
				for (int j = 0; j < curTabCount; j++)
				{
					if (((short)destTabPos[i] == (short)pBase.dxTab[j]) && (destTabDesc[i] == pBase.tabDesc[j]))
					{
						isFound = true;
						break;
					}
				}
				// A wanted tab missing from the base is queued for adding once per position, and
				// its descriptor goes to the same index in delDescList.
				if ((!isFound) && (Array.IndexOf(addPositions, (short)(((short)destTabPos[i]) & 0xFFFF)) == -1))
				{
					addPositions[addCount] = (short)(((short)destTabPos[i]) & 0xFFFF);
					delDescList[addCount] = (byte)((destTabDesc[i]) & 0xFF);
					addCount++;
				}
			}
			
			if ((addCount == 0) && (curDelCount == 0)) return;
			
			//word doesn't like properties with size more than 256 bytes
			int propSize = 2 + curDelCount*4 + 1 + addCount*3;
			// Layout: length byte, delete count, delete positions as 2-byte BitConverter values,
			// an equal run of zeros from addPointList, add count, add positions, then one
			// descriptor byte per add. One delete and two adds give 2 + 4 + 1 + 6 = 13 bytes, so
			// byte 0 is 12.
			byte[] changeList = new byte[propSize];
			
			if (propSize>256) changeList[0] = 0xFF;
			else changeList[0] = (byte)(propSize-1);
			changeList[1] = (byte)curDelCount;
			
			if (curDelCount != 0)
			{
				for (int j = 0; j < curDelCount; j++)
				{
					System.BitConverter.GetBytes(delPointList[j]).CopyTo(changeList, 2 + j * 2);
				}
				
				for (int j = 0; j < curDelCount; j++)
				{
					System.BitConverter.GetBytes(addPointList[j]).CopyTo(changeList, 2 + curDelCount * 2 + j * 2);
				}
			}
			
			int changeListPos = 2 + curDelCount * 4;
			
			changeList[changeListPos] = (byte)addCount;
			if (addCount > 0)
			{
				for (int j = 0; j < addCount; j++)
				{
					System.BitConverter.GetBytes(addPositions[j]).CopyTo(changeList, (changeListPos + 1) + j * 2);
				}
				Array.Copy(delDescList, 0, changeList, (changeListPos + 1) + (addCount * 2), addCount);
			}
			// With no entry for cp there is nothing to change; an entry without a modifier list gets an empty one.
			if (dc == null)
			{
				return;
			}
			if (dc.m_papmod == null)
			{
				dc.m_papmod = new PropertyList();
			}
			dc.m_papmod.SetTabChanges(changeList);
		}

		public int GetParaCount()
		{
			return _list.Count;
		}

		/// <summary>
		/// Returns the live entry, not a copy; callers must keep CharPosition in ascending order.
		/// </summary>
		public ParagraphEntry GetParagraphEntry(int index)
		{
			return _list[index];
		}

		private ParagraphEntry GetItem(int index)
		{
			return _list[index];
		}

		/// <summary>
		/// Clones each entry, so the copy's modifier lists are independent of this list's.
		/// </summary>
		public object Clone()
		{
			var list = new List<ParagraphEntry>();
			foreach (ParagraphEntry node in _list)
			{
				list.Add((ParagraphEntry)node.Clone());
			}
			return new ParagraphList(list);
		}
	}
}
