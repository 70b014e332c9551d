/*
 * Keeps the character-format runs of a text in a list ordered by Start, each covering a span and
 * carrying optional formatting changes. Format applies changes to a range by splitting, stretching
 * or inserting runs. When the range reaches past the runs, it returns false with exIndex so that
 * FormatEx can add a run there. InsertData and DeleteData keep runs in step with text edits. The
 * binary searches in FindTextRun and InsertData need the list sorted and free of overlap.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Win.Internal
{
	internal sealed class TextRunList : ICloneable
	{
		private List<TextRun> _list;

		private readonly CharacterProperties m_cache = new CharacterProperties();

		public TextRunList()
		{
			_list = new List<TextRun>();
		}

		/// <summary>
		/// Leaves _list null, so the instance cannot be used afterwards.
		/// </summary>
		public void CleanupItems()
		{
			_list.Clear();
			_list = null;
		}

		/// <summary>
		/// Reuses the single m_cache object, so each call overwrites the previous result; callers
		/// that keep it must copy it.
		/// </summary>
		public CharacterProperties GetCachedChp(CharacterProperties paraChp, TextRun textRun)
		{
			paraChp.CopyTo(m_cache);
			if (textRun.m_mods != null)
			{
				textRun.m_mods.ApplyCharFormat(m_cache);
			}
			return m_cache;
		}

		public TextRun FindTextRun(int charPos)
		{
			int count = _list.Count;
			int low = 0;
			int high = count - 1;
			while (true)
			{
				// Parsed as (low + high) >> 1; for an empty list this is (0 + -1) >> 1, which is
				// -1, so null is returned at once.
				int mid = low + high >> 1;
				if (mid == -1 || low > high)
				{
					return null;
				}
				TextRun run = _list[mid];
				// Gaps give null, e.g. with runs [0,5), [5,10), [12,20) a charPos of 11 ends here
				// on the third run and returns null.
				if (low == high)
				{
					if (charPos < run.Start)
					{
						return null;
					}
					if (charPos < run.Start + run.Len)
					{
						return run;
					}
					return null;
				}
				if (charPos >= run.Start)
				{
					if (charPos < run.Start + run.Len)
					{
						return run;
					}
					if (mid != count - 1)
					{
						low = mid + 1;
					}
					else
					{
						low = mid;
					}
				}
				else if (mid != 0)
				{
					high = mid - 1;
				}
				else
				{
					high = 0;
				}
			}
		}

		public TextRun FindNextRun(int charPos)
		{
			int count = _list.Count;
			TextRun run = null;
			int index;
			// Takes the last run whose Start is at or before charPos, even if charPos lies past
			// its end; null when charPos is before every run or the list is empty.
			for (index = count - 1; index >= 0; index--)
			{
				run = _list[index];
				if (charPos >= run.Start)
				{
					break;
				}
			}
			index++;
			if (index != 0)
			{
				return run;
			}
			return null;
		}

		/// <summary>
		/// Returns true once the whole range is covered; returns false, with exIndex set to the
		/// index where the scan stopped, when the rest of the range lies past every run.
		/// </summary>
		public bool Format(int cp, int formatLen, PropertyList modList, out int exIndex)
		{
			exIndex = -1;
			int index;
			TextRun run = null;
			int count = _list.Count;
			for (index = 0; index < count; index++)
			{
				run = _list[index];
				if (cp < run.Start + run.Len)
				{
					break;
				}
			}
			if (index != count)
			{
				if (cp >= run.Start)
				{
					// The range starts at this run: if it fits inside, the run keeps its format,
					// takes the merged changes when the ends match, or splits, e.g. [10,30) with
					// cp 10 and length 5 becomes [10,15) merged plus [15,30).
					if (cp == run.Start)
					{
						if (cp + formatLen <= run.Start + run.Len)
						{
							if (run.IsSameFormat(modList))
							{
								return true;
							}
							if (cp + formatLen == run.Start + run.Len)
							{
								if (run.m_mods == null)
								{
									run.m_mods = new PropertyList();
								}
								run.m_mods.Merge(modList);
								return true;
							}
							run.Len -= formatLen;
							run.Start = cp + formatLen;
							TextRun newRun = new TextRun(cp, formatLen);
							if (run.m_mods != null)
							{
								newRun.m_mods = new PropertyList();
								newRun.m_mods.CopyFrom(run.m_mods);
							}
							if (newRun.m_mods == null)
							{
								newRun.m_mods = new PropertyList();
							}
							newRun.m_mods.Merge(modList);
							_list.Insert(index, newRun);
							return true;
						}
						if (!run.IsSameFormat(modList))
						{
							if (run.m_mods == null)
							{
								run.m_mods = new PropertyList();
							}
							run.m_mods.Merge(modList);
						}
						// The range covers this run and goes on, so the run is formatted in place
						// and the scan resumes at its end with what remains.
						formatLen -= run.Len;
						cp = run.Start + run.Len;
						index++;
					}
					else
					{
						// cp lies inside the run and the range ends before the run does, giving a
						// three-way split, e.g. [10,30) with cp 15 and length 5 gives [10,15),
						// [15,20) merged and [20,30) with the original changes.
						if (cp + formatLen < run.Start + run.Len)
						{
							if (run.IsSameFormat(modList))
							{
								return true;
							}
							TextRun newRun = new TextRun(cp, formatLen);
							if (run.m_mods != null)
							{
								newRun.m_mods = new PropertyList();
								newRun.m_mods.CopyFrom(run.m_mods);
							}
							if (newRun.m_mods == null)
							{
								newRun.m_mods = new PropertyList();
								newRun.m_mods.CopyFrom(modList);
							}
							else
							{
								newRun.m_mods.Merge(modList);
							}
							_list.Insert(index + 1, newRun);
							newRun = new TextRun(cp + formatLen, run.Start + run.Len - (cp + formatLen));
							if (run.m_mods != null)
							{
								newRun.m_mods = new PropertyList();
								newRun.m_mods.CopyFrom(run.m_mods);
							}
							_list.Insert(index + 2, newRun);
							run.Len = cp - run.Start;
							return true;
						}
						if (cp + formatLen == run.Start + run.Len)
						{
							if (run.IsSameFormat(modList))
							{
								return true;
							}
							TextRun newRun = new TextRun(cp, formatLen);
							if (run.m_mods != null)
							{
								newRun.m_mods = new PropertyList();
								newRun.m_mods.CopyFrom(run.m_mods);
							}
							if (newRun.m_mods == null)
							{
								newRun.m_mods = new PropertyList();
								newRun.m_mods.CopyFrom(modList);
							}
							else
							{
								newRun.m_mods.Merge(modList);
							}
							_list.Insert(index + 1, newRun);
							run.Len = cp - run.Start;
							return true;
						}
						if (run.IsSameFormat(modList))
						{
							formatLen = cp + formatLen - (run.Start + run.Len);
							cp = run.Start + run.Len;
							index++;
						}
						else
						{
							TextRun newRun = new TextRun(cp, run.Start + run.Len - cp);
							if (run.m_mods != null)
							{
								newRun.m_mods = new PropertyList();
								newRun.m_mods.CopyFrom(run.m_mods);
							}
							if (newRun.m_mods == null)
							{
								newRun.m_mods = new PropertyList();
								newRun.m_mods.CopyFrom(modList);
							}
							else
							{
								newRun.m_mods.Merge(modList);
							}
							_list.Insert(index + 1, newRun);
							index++;
							run.Len = cp - run.Start;
							formatLen -= newRun.Len;
							cp = newRun.Start + newRun.Len;
							index++;
						}
					}
				}
				count = _list.Count;
				for (; index < count; index++)
				{
					run = GetAt(index);
					// The rest of the range lies wholly before this run, so a new run is inserted
					// in front; the test is strict, so a run starting exactly at the range end is
					// handled below.
					if (run.Start > cp + formatLen)
					{
						TextRun insertedRun = new TextRun(cp, formatLen);
						if (modList != null)
						{
							insertedRun.m_mods = new PropertyList();
							insertedRun.m_mods.CopyFrom(modList);
						}
						_list.Insert(index, insertedRun);
						return true;
					}
					bool sameFormat = run.IsSameFormat(modList);
					// A gap before this run is absorbed by stretching the run back to cp when
					// formats match; otherwise a new run with the requested changes fills it.
					if (run.Start > cp)
					{
						if (sameFormat)
						{
							run.Len += run.Start - cp;
							run.Start = cp;
						}
						else
						{
							TextRun gapRun = new TextRun(cp, run.Start - cp);
							if (modList != null)
							{
								gapRun.m_mods = new PropertyList();
								gapRun.m_mods.CopyFrom(modList);
							}
							_list.Insert(index, gapRun);
							formatLen -= run.Start - gapRun.Start;
							cp = run.Start;
							count++;
							index++;
							if (formatLen == 0)
							{
								return true;
							}
						}
					}
					if (cp + formatLen >= run.Start + run.Len)
					{
						if (sameFormat)
						{
							formatLen -= run.Len;
							cp = run.Start + run.Len;
						}
						else
						{
							if (run.m_mods == null)
							{
								run.m_mods = new PropertyList();
							}
							run.m_mods.Merge(modList);
							formatLen -= run.Len;
							cp = run.Start + run.Len;
						}
						if (cp + formatLen == run.Start + run.Len)
						{
							return true;
						}
						continue;
					}
					// The range ends inside this run, so the head is split off with merged changes
					// and the run keeps the tail.
					if (sameFormat)
					{
						return true;
					}
					TextRun headRun = new TextRun(cp, formatLen);
					if (run.m_mods != null)
					{
						headRun.m_mods = new PropertyList();
						headRun.m_mods.CopyFrom(run.m_mods);
					}
					if (headRun.m_mods == null)
					{
						headRun.m_mods = new PropertyList();
						headRun.m_mods.CopyFrom(modList);
					}
					else
					{
						headRun.m_mods.Merge(modList);
					}
					_list.Insert(index, headRun);
					run.Len -= formatLen;
					run.Start = cp + formatLen;
					return true;
				}
			}
			exIndex = index;
			return false;
		}

		/// <summary>
		/// Inserts without checking neighbours, so exIndex and the span must keep the list ordered.
		/// </summary>
		public void FormatEx(int cp, int formatLen, PropertyList modList, int exIndex)
		{
			TextRun run = new TextRun(cp, formatLen);
			run.m_mods = new PropertyList();
			run.m_mods.CopyFrom(modList);
			_list.Insert(exIndex, run);
		}

		public void InsertData(long pos, int size)
		{
			// An empty list gets one run [0, size), whatever pos is.
			int count = _list.Count;
			if (count == 0)
			{
				TextRun run = new TextRun(0, size);
				_list.Add(run);
				return;
			}
			int low = 0;
			int high = count - 1;
			int index;
			TextRun current;
			do
			{
				index = low + high >> 1;
				current = _list[index];
				if (pos >= current.Start)
				{
					if (pos < current.Start + current.Len)
					{
						break;
					}
					if (index != count - 1)
					{
						low = index + 1;
					}
					else
					{
						low = index;
					}
				}
				else if (index != 0)
				{
					high = index - 1;
				}
				else
				{
					high = index;
				}
			}
			while (low < high);
			// The loop can stop with low at or past high before checking that run, so the run at low
			// is tested directly.
			if (low >= high)
			{
				index = -1;
				current = _list[low];
				if (pos >= current.Start && pos < current.Start + current.Len)
				{
					index = low;
				}
			}
			// pos lies in no run, e.g. exactly at the end of the last run, so nothing grows or
			// shifts.
			if (index == -1)
			{
				return;
			}
			// The run containing pos grows and every later run moves, e.g. runs [0,5), [5,10) with
			// InsertData(7, 3) become [0,5), [5,13); an insert at 5 also lands in the second run.
			if (current.Start > pos)
			{
				current.Start += size;
			}
			else
			{
				current.Len += size;
			}
			index++;
			for (; index < count; index++)
			{
				current = GetAt(index);
				current.Start += size;
			}
		}

		public void AppendData(int len)
		{
			// Grows the last run by one character; an empty list makes the indexer throw
			// ArgumentOutOfRangeException.
			_list[_list.Count - 1].Len++;
		}

		/// <summary>
		/// Removes [pos, pos+size) in four steps: trim the first affected run, drop the runs wholly
		/// inside the range, trim the head of the run that holds the range end, and shift the rest
		/// back. E.g. [0,5), [5,10), [10,20) with DeleteData(3, 9) become [0,3), [3,11).
		/// </summary>
		public void DeleteData(int pos, int size)
		{
			TextRun run = null;
			if (size == 0)
			{
				return;
			}
			int count = _list.Count;
			int i;
			for (i = 0; i < count; i++)
			{
				run = GetAt(i);
				if (pos <= run.Start + run.Len - 1)
				{
					break;
				}
			}
			if (i == count)
			{
				return;
			}
			if (pos + size - 1 >= run.Start)
			{
				if (pos >= run.Start)
				{
					if (pos + size > run.Start + run.Len)
					{
						run.Len = pos - run.Start;
					}
					else
					{
						run.Len -= size;
					}
					if (run.Len == 0)
					{
						_list.RemoveAt(i);
						count--;
					}
					else
					{
						i++;
					}
				}
				else if (pos + size > run.Start)
				{
					// The run starts inside the deleted range, so the overlap is cut from its
					// front and its start moves to pos.
					run.Len -= pos + size - run.Start;
					run.Start = pos;
					if (run.Len <= 0)
					{
						_list.RemoveAt(i);
						count--;
					}
					else
					{
						i++;
					}
				}
			}
			for (; i < count; i++)
			{
				run = GetAt(i);
				if (run.Start + run.Len >= pos + size)
				{
					break;
				}
				_list.RemoveAt(i);
				count--;
				// Step back so the next pass reads the run that slid into this slot.
				i--;
			}
			if (i != count && pos + size - 1 >= run.Start && pos + size - 1 <= run.Start + run.Len - 1)
			{
				run.Len = run.Start + run.Len - (pos + size);
				run.Start = pos;
				i++;
			}
			for (; i < count; i++)
			{
				run = GetAt(i);
				run.Start -= size;
			}
		}

		private TextRun GetAt(int index)
		{
			return _list[index];
		}

		public int Count => _list.Count;

		public TextRun this[int index] => _list[index];

		/// <summary>
		/// Copies each run; the clone gets its own empty cache.
		/// </summary>
		public object Clone()
		{
			List<TextRun> list = new List<TextRun>();
			foreach (TextRun item in _list)
			{
				list.Add((TextRun)item.Clone());
			}
			return new TextRunList
			{
				_list = list
			};
		}
	}
}
