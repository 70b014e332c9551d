/*
 * Keeps editable text in one char array: the first _dataSize entries are the content, and spare
 * capacity follows. Insertions call Grow and then shift the tail right, DelChar shifts the tail
 * left, and SetChars overwrites in place without changing the length. Grow leaves at least one
 * free slot past the data, which DelChar relies on when it copies the entry at index _dataSize.
 */
namespace DataDynamics.EvviRio {
	using System;

	/// <summary>
	/// The WpTextBuffer class
	/// </summary>
	internal sealed class WpTextBuffer : ICloneable {
		private const int GrowthFactor = 4096;

		public char GetChar(long pos) {
			return _buffer[pos];
		}

		public int FindNext(char ch, int searchStartPos) {
			return _buffer == null ? -1 : Array.IndexOf(_buffer, ch, searchStartPos);
		}

		/// <summary>
		/// str must be non-empty, because str[0] is read first. Each pass finds the next candidate
		/// for the first character and compares the rest forward from it. On a failed match or word
		/// test it moves one place on (or back, with Reverse) and searches again. Example with
		/// WholeWord, buffer "cat catalog", str "cat", start 4: the candidate at 4 matches, but 'a'
		/// follows it, so the search resumes at 5, finds no further 'c' and returns -1.
		/// </summary>
		public int FindNext(string str, int searchStartPos, RichText.FindOptions findOptions) {
			bool matchCase = ((findOptions & RichText.FindOptions.MatchCase) != 0);
			bool reverse = ((findOptions & RichText.FindOptions.Reverse) != 0);
			bool wholeWord = ((findOptions & RichText.FindOptions.WholeWord) != 0);

			int start = searchStartPos;
			if (_buffer == null)
				return -1;
			int len = _buffer.Length;
			if (!reverse) {
				while (start < len) {
					int idx1 = matchCase
						? Array.IndexOf(_buffer, str[0], start, (len - start))
						: Array.FindIndex(_buffer, start, (len - start), c => Char.ToUpper(c) == Char.ToUpper(str[0]));
					if (idx1 == -1)
						return -1;
					start = idx1;

					int i = 1;
					for (; i < str.Length && (((i + start) < len)); i++) {
						if (matchCase) {
							if (str[i] != _buffer[start + i])
								break;
						} else {
							if (Char.ToUpper(str[i]) != Char.ToUpper(_buffer[start + i]))
								break;
						}
					}
					if (i == str.Length) {
						if (wholeWord) {
							//either start of buffer or preceeding character is punctuator or space
							if (i + start < _dataSize && !(Char.IsControl(_buffer[i + start]) || Char.IsPunctuation(_buffer[i + start]) || Char.IsSeparator(_buffer[i + start]) || Char.IsSymbol(_buffer[i + start]))) {
								start++;
								continue;
							} else if (start > 1 && !(Char.IsPunctuation(_buffer[start - 1]) || Char.IsSeparator(_buffer[start - 1]) || Char.IsSymbol(_buffer[start - 1]))) {
								start++;
								continue;
							} else
								return start;
						} else
							return start;
					}
					start++;
				}
			} else {
				while (start >= 0) {
					int idx1 = matchCase
						? Array.LastIndexOf(_buffer, str[0], start)
						: Array.FindLastIndex(_buffer, start, c => Char.ToUpper(c) == Char.ToUpper(str[0]));
					if (idx1 == -1)
						return -1;
					start = idx1;

					int i = 1;
					for (; i < str.Length && (((i + start) < len)); i++) {
						if (matchCase) {
							if (str[i] != _buffer[start + i])
								break;
						} else {
							if (Char.ToUpper(str[i]) != Char.ToUpper(_buffer[start + i]))
								break;
						}
					}
					if (i == str.Length) {
						if (wholeWord) {
							//either start of buffer or preceeding character is punctuator or space
							if (i + start < _dataSize && !(Char.IsControl(_buffer[i + start]) || Char.IsPunctuation(_buffer[i + start]) || Char.IsSeparator(_buffer[i + start]) || Char.IsSymbol(_buffer[i + start]))) {
								start--;
								continue;
							} else if (start > 1 && !(Char.IsPunctuation(_buffer[start - 1]) || Char.IsSeparator(_buffer[start - 1]) || Char.IsSymbol(_buffer[start - 1]))) {
								start--;
								continue;
							} else
								return start;
						} else
							return start;
					}
					start--;
				}
			}
			return -1;
		}

		/// <summary>
		/// Case-sensitive, forward-only form of the search above, without the whole-word test.
		/// </summary>
		public int FindNext(string str, int searchStartPos) {
			int start = searchStartPos;
			if (_buffer == null)
				return -1;
			int len = _buffer.Length;
			int strLength = str.Length;
			while (start < len) {
				int idx1 = Array.IndexOf(_buffer, str[0], start, (len - start));
				if (idx1 == -1)
					return -1;
				start = idx1;

				int i = 1;
				for (; i < strLength && (((i + start) < len)); i++) {
					if (str[i] != _buffer[start + i])
						break;
				}
				if (i == strLength) {
					return start;
				}
				start++;
			}
			return -1;
		}

		public string GetChars(long pos, int len) {
			return new string(_buffer, (int)pos, len);
		}

		/// <summary>
		/// Shifts the entries from pos onward one place right before writing. For "abc", pos 1 and
		/// 'x', the result is "axbc"; a pos equal to Length appends without shifting.
		/// </summary>
		public void InsChar(long pos, char ch) {
			Grow(1);
			if (_dataSize - pos > 0) {
				Array.Copy(_buffer, (int)pos, _buffer, (int)pos + 1, (int)_dataSize - (int)pos);
			}
			_buffer[pos] = ch;
			_dataSize++;
		}

		public void AppendChar(char ch) {
			InsChar(_dataSize, ch);
		}

		public void InsString(long pos, String str) {
			InsString(pos, str, str.Length);
		}

		/// <summary>
		/// len must not exceed str.Length, since only the first len characters are copied.
		/// </summary>
		public void InsString(long pos, String str, int len) {
			Grow(len);
			if (_dataSize - pos > 0) {
				Array.Copy(_buffer, (int)pos, _buffer, (int)pos + len, (int)_dataSize - (int)pos);
			}
			Array.Copy(str.ToCharArray(), 0, _buffer, (int)pos, len);
			_dataSize += len;
		}

		public void SetChars(long pos, string replaceString) {
			Array.Copy(replaceString.ToCharArray(), 0, _buffer, (int)pos, replaceString.Length);
		}


		/// <summary>
		/// Copies _dataSize - pos entries starting at pos + 1, which includes the spare slot at
		/// index _dataSize. A pos at or past Length changes nothing.
		/// </summary>
		public void DelChar(long pos) {
			if (_dataSize - pos > 0) {
				Array.Copy(_buffer, (int)pos + 1, _buffer, (int)pos, (int)_dataSize - (int)pos);
				_dataSize--;
			}
		}


		/// <summary>
		/// A first call allocates 4096 chars, or amount + 4096 when amount is at least 4096. When
		/// content plus amount would reach capacity, the array is replaced by one of _dataSize +
		/// amount + max(_dataSize / 4, 4096); for 20000 chars and amount 10 that is 25010.
		/// </summary>
		public void Grow(int amount) {
			if (this._buffer == null) {
				this._buffer = new char[amount < WpTextBuffer.GrowthFactor ? WpTextBuffer.GrowthFactor : amount + WpTextBuffer.GrowthFactor];
			}
			if (this._dataSize + amount >= this._buffer.Length) {
				long num = this._dataSize >> 2;
				if (num < WpTextBuffer.GrowthFactor) {
					num = WpTextBuffer.GrowthFactor;
				}
				char[] destinationArray = new char[this._dataSize + amount + num];
				this._buffer.CopyTo(destinationArray, 0);
				this._buffer = destinationArray;
			}
		}

		/// <summary>
		/// Drops the array as well as the length, so the next insertion reallocates through Grow.
		/// </summary>
		public void Clear() {
			_dataSize = 0;
			_buffer = null;
		}
		public long Length {
			get {
				return _dataSize;
			}
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		public object Clone() {
			WpTextBuffer newBuffer = new WpTextBuffer();
			newBuffer._dataSize = this._dataSize;
			if (_buffer != null)
				newBuffer._buffer = (char[])this._buffer.Clone();
			return newBuffer;
		}

		private long _dataSize;
		private char[] _buffer;
	}
}
