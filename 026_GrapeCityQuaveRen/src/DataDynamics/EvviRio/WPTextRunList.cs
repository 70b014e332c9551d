/*
 * Tracks character formatting for a span of text as a list of runs, each with a start position, a
 * length and an optional modifier list. WPTextRunList keeps its runs ordered by Start, and
 * FindTextRun and InsertData rely on that order for their binary searches. Format splits, merges
 * and extends runs so that a range gets the given modifiers. When no run reaches the range, it
 * reports through exIndex where FormatEx can add one. InsertData, AppendData and DeleteData shift
 * and resize runs as text changes, and GetCachedChp resolves a run's character format into one
 * shared object.
 */
using System;
using System.Collections.Generic;

namespace DataDynamics.EvviRio
{
	internal sealed class WpTextRun : ICloneable
	{
		// Methods
		public object Clone()
		{
			// Deep copy: the modifier list is cloned, so changing the copy's formatting does not
			// reach this run.
			WpTextRun run1 = new WpTextRun(this._start, this._len);
			if (this.m_mods != null)
			{
				run1.m_mods = (WPModifierList) this.m_mods.Clone();
			}
			return run1;
		}

		public bool IsSameFormat(WPModifierList modList)
		{
			if (modList == null)
			{
				throw new ArgumentNullException("modList");
			}
			// A run with no modifiers, or with an empty list, matches only an empty modList.
			// Otherwise the result comes from object.Equals on the GetData() values of both lists.
			if ((this.m_mods == null) || (this.m_mods.Length == 0))
			{
				return modList.Length == 0;
			}
			return object.Equals(modList.GetData(), this.m_mods.GetData());
		}

		internal WpTextRun(int start, int len)
		{
			// Zero is accepted for both start and length; only negative values throw.
			if (start < 0)
			{
				throw new ArgumentException("Positive value expected", "start");
			}
			if (len < 0)
			{
				throw new ArgumentException("Positive value expected", "len");
			}
			this._start = start;
			this._len = len;
		}
		

		// Properties
		public int Start
		{
			get
			{
				return this._start;
			}
			set
			{
				this._start = value;
			}
		}

		public int Len
		{
			get
			{
				return this._len;
			}
			set
			{
				this._len = value;
			}
		}

		
		// Fields
		private int _start;
		private int _len;
		/// <summary>
		/// Null means the run adds nothing on top of the paragraph's character format in
		/// GetCachedChp.
		/// </summary>
		public WPModifierList m_mods;
	}
	
	internal sealed class WPTextRunList : ICloneable
	{
		// Methods
		public WPTextRunList()
		{			
			this._list = new List<WpTextRun>();
		}

		public void CleanupItems()
		{
			this._list.Clear();
			// After this call _list is null, so any later member that touches the list throws
			// NullReferenceException.
			this._list = null;
		}

		public CharFormat GetCachedChp(CharFormat paraChp, WpTextRun textRun)
		{
			// Every call returns the same m_cache instance. The paragraph format is copied into
			// it, then the run's modifiers are applied on top, so a caller must use or copy the
			// result before the next call.
			paraChp.CopyTo(this.m_cache);
			if (textRun.m_mods != null)
			{
				textRun.m_mods.ApplyCharFormat(this.m_cache);
			}
			return this.m_cache;
		}

		/// <summary>
		/// Binary search for the run whose range [Start, Start+Len) holds charPos, or null. On an
		/// empty list highBound is -1, and (0 + -1) &gt;&gt; 1 is -1, so the index check returns
		/// null. Example with runs [0,5), [5,8), [8,12) and charPos 9: index 1 misses and lowBound
		/// becomes 2. Index 2 makes lowBound equal to highBound, the loop stops, and the final
		/// range test returns the third run.
		/// </summary>
		public WpTextRun FindTextRun(int charPos)
		{
			int count = _list.Count;
			int lowBound = 0;
			int highBound = count - 1;
			WpTextRun textRun;

			while (true)
			{
				int index = (lowBound + highBound) >> 1;
				if (index == -1)
					return null;

				textRun = _list[index];
				// The run at index is fetched before this check so that the test after the loop
				// can examine the last candidate.
				if (lowBound >= highBound)
					break;

				if (charPos >= textRun.Start)
				{
					if (charPos < textRun.Start + textRun.Len)
						return textRun;
					// Clamping at the last or first index, instead of stepping past it, keeps the
					// next midpoint inside the list.
					if (index != count - 1)
						lowBound = index + 1;
					else
						lowBound = index;
				}
				else
				{
					if (index != 0)
						highBound = index - 1;
					else
						highBound = 0;
				}	
			}

			if (charPos >= textRun.Start && charPos < textRun.Start + textRun.Len)
				return textRun;

			return null;
		}

		/// <summary>
		/// Scans backwards for the last run starting at or before charPos and returns the run after
		/// it; returns null when that run is the final one.
		/// </summary>
		public WpTextRun FindNextRun(int charPos)
		{
			int i;
			WpTextRun textRun = null;
			int count = _list.Count;
			for (i = count - 1; i >= 0; i--)
			{
				textRun = _list[i];
				if (charPos >= textRun.Start)
					break;
			}
			// If charPos comes before every run, the loop ends at -1 and the first run is
			// returned. On an empty list i becomes 0, which equals count, so the result is null.
			// Example with runs starting at 0, 5 and 8: charPos 6 stops at index 1 and returns the
			// run at 8.
			i++;
			if (i == count)
				return null;
			return _list[i];
		}

		/// <summary>
		/// Applies modList to [cp, cp+formatLen) by changing, splitting or adding runs, and returns
		/// true when done. False means the range starts at or past the end of every run, or runs
		/// past the last run. In that case exIndex holds the current number of runs. cp and
		/// formatLen advance only locally as runs are consumed.
		/// </summary>
		public bool Format(int cp, int formatLen, WPModifierList modList, out int exIndex)
		{			
			exIndex = -1;
			int count = _list.Count;
			int i;
			WpTextRun tr = null;
			// Finds the first run that ends after cp; cp may fall inside that run or in a gap
			// before it.
			for ( i=0; i<count; i++ )
			{	
				tr = _list[i];
				if (cp < (tr.Start+tr.Len))
					break;
			}
			if (i!=count)
			{
				if (cp >= tr.Start)
				{
					if (cp == tr.Start)
					{
						if ((cp+formatLen) <= (tr.Start+tr.Len))
						{
							if (tr.IsSameFormat(modList))
							{
								return true;
							}
							if ((cp+formatLen)==(tr.Start+tr.Len))
							{
								// Append to modlist
								if (tr.m_mods==null)
									tr.m_mods = new WPModifierList();
								tr.m_mods.Merge(modList);
								return true;
							}
							else
							{
								// Split into two
								// ..A
								tr.Len -= formatLen;
								tr.Start = cp+formatLen;
								// ..B
								WpTextRun newTR = new WpTextRun(cp,formatLen);
								if (tr.m_mods!=null)
								{
									newTR.m_mods = new WPModifierList();
									newTR.m_mods.CopyFrom(tr.m_mods);
								}
								if (newTR.m_mods==null)
									newTR.m_mods = new WPModifierList();
								newTR.m_mods.Merge(modList);
								_list.Insert(i,newTR);
								return true;
							}
						}
						else
						{
							if (!tr.IsSameFormat(modList))	// apply modlist
							{
								// Apply modlist
								if (tr.m_mods==null)
									tr.m_mods = new WPModifierList();
								tr.m_mods.Merge(modList);
							}	

							// Update loop variables
							formatLen -= tr.Len;
							cp = tr.Start+tr.Len;
							i++;							
						}
					}
					else
					{
						if ((cp+formatLen) < (tr.Start+tr.Len))
						{
							if (tr.IsSameFormat(modList))
							{
								return true;
							}
							// Split into three
							// ..A
							WpTextRun newTR = new WpTextRun(cp,formatLen);
							if (tr.m_mods!=null)
							{
								newTR.m_mods = new WPModifierList();
								newTR.m_mods.CopyFrom(tr.m_mods);
							}
							if (newTR.m_mods==null)
							{
								newTR.m_mods = new WPModifierList();
								newTR.m_mods.CopyFrom(modList);
							}
							else
							{
								newTR.m_mods.Merge(modList);
							}
							_list.Insert(i+1,newTR);
							// ..B
							newTR = new WpTextRun(cp+formatLen,(tr.Start+tr.Len)-(cp+formatLen));
							if (tr.m_mods!=null)
							{
								newTR.m_mods = new WPModifierList();
								newTR.m_mods.CopyFrom(tr.m_mods);
							}
							_list.Insert(i+2,newTR);	

							// ..A
							tr.Len = cp- tr.Start;
							return true;
						}
						else if ((cp+formatLen) == (tr.Start+tr.Len))
						{
							if (tr.IsSameFormat(modList))
							{
								return true;
							}
							// Split into 2
							WpTextRun newTR = new WpTextRun(cp,formatLen);
							if (tr.m_mods!=null)
							{
								newTR.m_mods = new WPModifierList();
								newTR.m_mods.CopyFrom(tr.m_mods);
							}
							if (newTR.m_mods==null)
							{
								newTR.m_mods = new WPModifierList();
								newTR.m_mods.CopyFrom(modList);
							}
							else
							{
								newTR.m_mods.Merge(modList);
							}
							_list.Insert(i+1,newTR);

							// ..A
							tr.Len = cp- tr.Start;
							return true;
						}
						else
						{
							if (tr.IsSameFormat(modList))
							{
								// Update loopvars
								formatLen = (cp+formatLen) - (tr.Start+tr.Len);
								cp = tr.Start+tr.Len;
								i++;
							}
							else
							{
								// ..A
								WpTextRun newTR = new WpTextRun(cp,(tr.Start+tr.Len)-cp);
								if (tr.m_mods!=null)
								{
									newTR.m_mods = new WPModifierList();
									newTR.m_mods.CopyFrom(tr.m_mods);
								}
								if (newTR.m_mods==null)
								{
									newTR.m_mods = new WPModifierList();
									newTR.m_mods.CopyFrom(modList);
								}
								else
								{
									newTR.m_mods.Merge(modList);
								}
								_list.Insert(i+1,newTR);							

								// ..A
								i++;
								tr.Len = cp- tr.Start;
								
								// Update loop variables
								formatLen -= newTR.Len;
								cp = newTR.Start+newTR.Len;
								i++;			
							}
						}
					}
				}

				// Loop for each columns above this
				count = _list.Count;
				for (; i<count; i++)
				{
					tr = this.GetAt(i);
					// End of columns list, create new textrun	
					if (tr.Start > (cp+formatLen) )
					{
						WpTextRun newTR = new WpTextRun(cp,formatLen);
						if (modList!=null)
						{
							newTR.m_mods = new WPModifierList();
							newTR.m_mods.CopyFrom(modList);
						}
						_list.Insert(i,newTR);
						return true;
					}

					bool   bModListIsSame = tr.IsSameFormat(modList);

					if (tr.Start > cp)
					{
					    // Same format: the run grows backwards to cp instead of a new run being
					    // added.
					    if (bModListIsSame)
						{							
							tr.Len += (tr.Start-cp);
							tr.Start = cp;
						}
						else
						{   
							// new text
							WpTextRun newTR = new WpTextRun(cp,tr.Start-cp);
							if (modList!=null)
							{
								newTR.m_mods = new WPModifierList();
								newTR.m_mods.CopyFrom(modList);
							}
							_list.Insert(i,newTR);
							// count and i move with the insert, so the loop still points at tr.
							formatLen -= (tr.Start-newTR.Start);
							cp+= (tr.Start-cp);
							count++;
							i++;
							if (formatLen==0)
							{
								return true;
							}
						}
					}
					if ((cp+formatLen) >= (tr.Start+tr.Len))
					{
						if (bModListIsSame)
						{
							// Update loop var
							formatLen -= tr.Len;
							cp = tr.Start+tr.Len;
						}
						else
						{
							if (tr.m_mods==null)
								tr.m_mods = new WPModifierList();
							tr.m_mods.Merge(modList);
							// Update loop var
							formatLen -= tr.Len;
							cp = tr.Start+tr.Len;
						}
						// After the update this holds only when formatLen is 0, meaning nothing is
						// left to format.
						if ((cp+formatLen)==(tr.Start+tr.Len))
						{
							// return to display the result
							return true;
						}
					}
					else
					{
						if (bModListIsSame)
						{
							return true;
						}
						else
						{							
							WpTextRun newTR = new WpTextRun(cp,formatLen);
							if (tr.m_mods!=null)
							{
								newTR.m_mods = new WPModifierList();
								newTR.m_mods.CopyFrom(tr.m_mods);
							}
							if (newTR.m_mods==null)
							{
								newTR.m_mods = new WPModifierList();
								newTR.m_mods.CopyFrom(modList);
							}
							else
							{
								newTR.m_mods.Merge(modList);
							}
							_list.Insert(i,newTR);
							// end
							tr.Len -= formatLen;
							tr.Start = cp+formatLen;
							return true;
						}
					}
				}
			} 

			exIndex = i;
			return false;
		}

		/// <summary>
		/// Inserts a run [cp, cp+formatLen) with a copy of modList at exIndex, such as the index
		/// Format reports when it returns false.
		/// </summary>
		public void FormatEx( int cp, int formatLen, WPModifierList modList, int exIndex)
		{
			WpTextRun newTR = new WpTextRun(cp,formatLen);
			newTR.m_mods = new WPModifierList();
			newTR.m_mods.CopyFrom(modList);
			_list.Insert(exIndex,newTR);
		}

		/// <summary>
		/// Grows the run containing pos by size and moves every later run's Start up by size. An
		/// empty list gets a single run [0, size) whatever pos is. Example: runs [0,5), [5,8) with
		/// InsertData(2, 4) give [0,9) and [9,12). A pos that no run contains, such as 8 here at
		/// the end of the text, changes nothing.
		/// </summary>
		public void InsertData(long pos, int size)
		{
			int index;
			WpTextRun textRun;
			if (_list.Count == 0)
			{
				textRun = new WpTextRun(0, size);
				_list.Add(textRun);
				return;
			}
			int count = _list.Count;
			int lowBound = 0;
			int highBound = count - 1;
			do
			{
				index = (lowBound + highBound) >> 1;
				textRun = _list[index];
				if (pos >= textRun.Start)
				{
					if (pos < (textRun.Start + textRun.Len))
					{
						break;
					}
					if (index != (count - 1))
					{
						lowBound = index + 1;
						continue;
					}
					lowBound = index;
					continue;

				}
				if (index != 0)
				{
					highBound = index - 1;
					continue;
				}

				highBound = index;
			} while (lowBound < highBound);

			// Rechecks the last candidate when the search has narrowed to one index without a hit;
			// index stays -1 if that run does not hold pos.
			if (lowBound >= highBound)
			{
				index = -1;
				textRun = _list[lowBound];
				if ((pos >= textRun.Start) && (pos < (textRun.Start + textRun.Len)))
				{
					index = lowBound;
				}
			}
			if (index == -1)
			{
				return;
			}
			if (textRun.Start > pos)
			{
				textRun.Start += size;
			}
			else
			{
				textRun.Len += size;
			}
			index++;
			for (; index < count; index++)
			{
				textRun = this.GetAt(index);
				textRun.Start += size;
			}
		}
		
		public void AppendData(int len)
		{
			int last = _list.Count;
			// Lengthens the last run by len; throws on an empty list.
			_list[last-1].Len += len;
		}

		/// <summary>
		/// Removes [pos, pos+size) from the runs. The first affected run is trimmed or removed, and
		/// runs ending within the range are removed. A run straddling the range end keeps only its
		/// part after the range and starts at pos, and every later run moves down by size. Example:
		/// runs [0,5), [5,10), [10,15) with DeleteData(3, 9) leave [0,3) and [3,6).
		/// </summary>
		public void DeleteData(int pos, int size)
		{
			int i;
			WpTextRun textRun = null;
			if (size == 0)
				return;

			int length = _list.Count;
			// Finds the first run whose last character is at or after pos; if there is none,
			// nothing is deleted.
			for (i = 0; i < length; i++)
			{
				textRun = GetAt(i);
				if (pos <= (textRun.Start + textRun.Len - 1))
					break;
			}
			if (i == length)
				return;

			if ((pos + size - 1) >= textRun.Start)
			{
				// pos is in a gap before the run, so the run loses its part inside the range and
				// starts at pos.
				if (pos < textRun.Start)
				{
					if ((pos + size) > textRun.Start)
					{
						textRun.Len -= (pos + size) - textRun.Start;
						textRun.Start = pos;
						if (textRun.Len <= 0)
						{
							_list.RemoveAt(i);
							length--;
						}
						else
						{
							i++;
						}
					}
				}
				else
				{
					if ((pos + size) > (textRun.Start + textRun.Len))
					{
						textRun.Len = pos - textRun.Start;
					}
					else
					{
						textRun.Len -= size;
					}
					if (textRun.Len == 0)
					{
						_list.RemoveAt(i);
						length--;
					}
					else
					{
						i++;
					}
				}
			}

			while (i < length)
			{
				textRun = GetAt(i);
				// Stops at the first run reaching past the end of the deleted range; runs ending
				// within it are removed.
				if ((textRun.Start + textRun.Len) > (pos + size))
					break;

				_list.RemoveAt(i);
				length--;
				// i-- and i++ cancel out, so i stays on the slot that the removal refilled.
				i--;
				i++;
			}
			if ((((i < length) && ((pos + size - 1) >= textRun.Start)) && ((pos + size - 1) <= ((textRun.Start + textRun.Len) - 1))))
			{
				textRun.Len = (textRun.Start + textRun.Len) - (pos + size);
				textRun.Start = pos;
				i++;
			}
			while (i < length)
			{
				textRun = GetAt(i);
				textRun.Start -= size;
				i++;
			}
		}
		
		private WpTextRun GetAt(int index)
		{			
			return (WpTextRun)this._list[index];
		}

		/// <summary>
		/// Deep copy of every run; the clone gets its own m_cache from the field initializer.
		/// </summary>
		public object Clone()
		{
			List<WpTextRun> list = new List<WpTextRun>();
			foreach(WpTextRun tr in this._list)
			{
				list.Add((WpTextRun)tr.Clone());
			}			
			return new WPTextRunList(){_list = list};
		}

		
		public int Count
		{
			get
			{
				return this._list.Count;
			}
		}

		public WpTextRun this[int index]
		{
			get
			{
                return this._list[index];
			}
		}

		// Fields
        private List<WpTextRun> _list;
		/// <summary>
		/// Scratch format that GetCachedChp overwrites and returns on every call.
		/// </summary>
		private readonly CharFormat m_cache = new CharFormat();
	}
}
