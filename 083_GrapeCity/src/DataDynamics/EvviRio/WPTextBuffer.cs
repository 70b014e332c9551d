/*
 * Stores text in a char array larger than the text, with _dataSize counting the characters in use.
 * Inserts first call Grow and then shift the tail right; deletes shift it left. The search methods
 * scan the array with Array index calls. Clear drops the array, and the next Grow allocates a
 * fresh one.
 */
using System;

namespace DataDynamics.EvviRio
{
	//
	// WPTextBuffer - text buffer
	//

	internal sealed class WpTextBuffer: ICloneable
	{
		const int GrowthFactor = 4096;

		public char GetChar( long pos )
		{
            return _buffer[pos];
		}

		public int FindNext( char ch, int searchStartPos)
		{
			return Array.IndexOf(_buffer, ch, searchStartPos);
		}

		/// <summary>
		/// str must have at least one character, because str[0] seeds every step. The search jumps
		/// to the next occurrence of that first character and compares the rest. On a mismatch it
		/// resumes one past that position, or one before it in reverse mode. Example: in "a cat."
		/// with WholeWord, "cat" matches at 2, because "." follows it and a space precedes it.
		/// </summary>
		public int FindNext(string str, int searchStartPos, RichText.FindOptions findOptions)
		{
			bool matchCase = (findOptions & RichText.FindOptions.MatchCase) != 0;
			bool searchInReverse = (findOptions & RichText.FindOptions.Reverse) != 0;
			bool matchWholeWord = (findOptions & RichText.FindOptions.WholeWord) != 0;

			int indexOfMatch = searchStartPos;
			int count = _buffer.Length;
			if(!searchInReverse)
			{
				while(indexOfMatch < count)
				{
					//Find the first character of the search string first
					indexOfMatch = matchCase
						? Array.IndexOf(_buffer, str[0], indexOfMatch, count - indexOfMatch)
						: Array.FindIndex(_buffer, indexOfMatch, count - indexOfMatch, c => Char.ToUpper(c) == Char.ToUpper(str[0]));
					if(indexOfMatch == -1)
						return -1;

					int i = 1;
					for(; i < str.Length; ++i)
					{
						// A match that would run past the array end breaks early, leaving i short
						// of str.Length, so it counts as a mismatch.
						if (i+indexOfMatch >= count)
							break;

						if(matchCase)
						{
							if(str[i] != _buffer[indexOfMatch + i])
								break;
						}
						else
						{
							if(Char.ToUpper(str[i]) != Char.ToUpper(_buffer[indexOfMatch + i]))
								break;
						}
					}

					if(i == str.Length)
					{

						if(matchWholeWord)
						{
							// When the character after the match lies inside the text, it must be
							// punctuation, a separator or a symbol. Letters, digits and control
							// characters such as a newline all reject the match. When indexOfMatch
							// is above 1, the preceding character faces the same test.
							if((i+indexOfMatch < _dataSize) &&
								!(char.IsPunctuation( _buffer[i+indexOfMatch]) 
								|| char.IsSeparator(_buffer[i+indexOfMatch]) 
								|| char.IsSymbol(_buffer[i+indexOfMatch])))
							{
								++indexOfMatch;
								continue;
							}
							else
								if((indexOfMatch>1) &&
								!(char.IsPunctuation(_buffer[indexOfMatch-1]) 
								|| char.IsSeparator(_buffer[indexOfMatch-1]) 
								|| char.IsSymbol(_buffer[indexOfMatch-1])))
							{
								++indexOfMatch;
								continue;
							}
						}
						return indexOfMatch;
					}
					++indexOfMatch;
				}
				return -1;
			}

			while(indexOfMatch >= 0)
			{
				// Reverse mode starts at searchStartPos, clamped to the last array slot.
				// LastIndexOf with a count of startIndex + 1 scans back down to index 0.
				int startIndex = Math.Min(indexOfMatch, count - 1);
				indexOfMatch = matchCase
					? Array.LastIndexOf(_buffer, str[0], startIndex, startIndex + 1)
					: Array.FindLastIndex(_buffer, startIndex, startIndex + 1, c => Char.ToUpper(c) == Char.ToUpper(str[0]));
				if(indexOfMatch == -1)
					return -1;

				int i = 1;
				for(; i < str.Length; ++i)
				{
					if (i + indexOfMatch >= count)
						break;

					if(matchCase)
					{
						if(str[i] != _buffer[indexOfMatch + i])
							break;
						
					}
					else
					{
						if(Char.ToUpper(str[i]) != Char.ToUpper(_buffer[indexOfMatch + i]))
							break;
					}
				}

				if(i == str.Length)
				{
					if(matchWholeWord)
					{
						if((i+indexOfMatch < _dataSize) &&
							!(char.IsPunctuation( _buffer[i+indexOfMatch]) 
							|| char.IsSeparator(_buffer[i+indexOfMatch]) 
							|| char.IsSymbol(_buffer[i+indexOfMatch])))
						{
							--indexOfMatch;
							continue;
						}
						else
							if((indexOfMatch>1) &&
							!(char.IsPunctuation(_buffer[indexOfMatch-1]) 
							|| char.IsSeparator(_buffer[indexOfMatch-1]) 
							|| char.IsSymbol(_buffer[indexOfMatch-1])))
						{
							--indexOfMatch;
							continue;
						}
					}
					return indexOfMatch;
				}
				--indexOfMatch;
			}
			return -1;
		}

		/// <summary>
		/// A case-sensitive, forward-only form of the search above, without the whole-word test. It
		/// also needs a non-empty str.
		/// </summary>
		public int FindNext(string str, int searchStartPos)
		{
			int indexOfMatch = searchStartPos;
			int count = _buffer.Length;
			int lenghtSearched = str.Length;
			while(indexOfMatch < count)
			{
				indexOfMatch = Array.IndexOf(_buffer, str[0], indexOfMatch, count-indexOfMatch);
				if(indexOfMatch == -1)
					return -1;

				int i = 1;
				for(; i < lenghtSearched; ++i)
				{
					if (i+indexOfMatch >= count)
						break;

					if(str[i] != _buffer[indexOfMatch + i])
						break;
				}

				if(i == lenghtSearched)
					return indexOfMatch;
				++indexOfMatch;
			}
			
			return -1;
		}

		public string GetChars(long pos, int len)
		{
			return new string(_buffer, (int) pos, len);
		}
		
		public void InsChar(long pos, char ch)
		{
			// Grow runs first so the shift has room. When pos equals Length nothing moves and the
			// char is appended. Example: InsChar(1, 'x') on "abc" moves "bc" one place right and
			// gives "axbc".
			this.Grow(1);
			if(_dataSize - (pos) > 0)
                System.Array.Copy(_buffer, (int)pos, _buffer, (int)(pos + 1), (int)_dataSize - (int)(pos));
            _buffer[pos] = ch;
			_dataSize++;
		}

		public void AppendChar(char ch)
		{
			this.InsChar(_dataSize, ch);
		}
		
		public void InsString(long pos, string str)
		{
			this.InsString(pos, str, str.Length);
		}
		
		public void InsString(long pos, string str, int len)
		{
			// The tail from pos moves len places right, and then only the first len characters of
			// str are copied in.
			this.Grow(len);
			if(_dataSize - pos > 0)
                Array.Copy(_buffer, (int)pos, _buffer, (int)(pos + len), (int)_dataSize - (int)(pos));
            Array.Copy(str.ToCharArray(), 0, _buffer, (int)pos, len);
            _dataSize += len;
		}

		public void SetChars(long pos, string replaceString)
		{
            // Overwrites in place without calling Grow or changing Length, so pos plus the string
            // length must stay within the array.
            Array.Copy(replaceString.ToCharArray(), 0, _buffer, (int)pos, replaceString.Length);
		}


		public void DelChar(long pos)
		{
			// A position at or past Length does nothing. The copy reads one slot beyond the text;
			// that slot exists because Grow keeps the array strictly longer than the text.
			if(_dataSize - pos > 0)
			{
                Array.Copy(_buffer, (int)pos + 1, _buffer, (int)pos, (int)_dataSize - (int)pos);
				_dataSize--;
			}
		}

		public void Grow(int amount)
		{
			// A first array holds 4096 slots, or amount + 4096 when amount is 4096 or more.
			if(_buffer == null)
				_buffer = new char[amount < GrowthFactor ? GrowthFactor : amount + GrowthFactor];

			// The >= test leaves at least one free slot after the insert. The new capacity is the
			// needed size plus a quarter of the current size, with a minimum of 4096 extra. For
			// example, with 20000 chars, amount 10 and 20005 slots, the array grows to 25010.
			if(_dataSize + amount >= _buffer.Length)
			{
				long growthFactor = _dataSize >> 2;
				if(growthFactor < GrowthFactor)
					growthFactor = GrowthFactor;

				char[] buf = new char[_dataSize + amount + growthFactor];
				_buffer.CopyTo(buf, 0);
				_buffer = buf;   
			}
		}
		
		public void Clear()
		{
			_dataSize = 0;
			_buffer = null;
		}

		// The size of the data in the buffer.
		public long Length
		{
			get { return _dataSize; }
		}

		/// This class implements the ICloneable interface.
				
		public Object Clone()
		{
			// The array is cloned, so the copy and the original can be edited independently.
			WpTextBuffer wpTextBuffer = new WpTextBuffer();
			wpTextBuffer._dataSize = this._dataSize;
			if(_buffer != null)
				wpTextBuffer._buffer = (char[]) this._buffer.Clone();

			return wpTextBuffer;
		}

        /// <summary>
        /// Null until the first Grow and again after Clear; _dataSize counts the slots in use.
        /// </summary>
        char[] _buffer;
        long _dataSize;
	}
}
