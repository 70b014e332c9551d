/*
 * Stores editable text as a growable char array, where _dataSize counts the characters in use and
 * the array length is the capacity. Insertions first call Grow, then shift the tail right;
 * deletions shift it left. The FindNext overloads scan the array for a char or a string, forward
 * or backward, with optional case-insensitive and whole-word matching. Clear drops the array,
 * after which the next insertion allocates a fresh one.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Diagnostics;

namespace DataDynamics.EvviRio
{
	/// <summary>
	/// The WordBuffer class
	/// </summary>
	internal sealed class WpTextBuffer : ICloneable
	{
		private const int GrowthFactor=4096;
		private long _dataSize=0;
		private char[] _buffer;

		public char GetChar(long pos)
		{
			return _buffer[pos];
		}

		public int FindNext(char ch,int searchStartPos)
		{
			// Searches the whole array, including unused capacity past Length, and returns -1 when
			// no array exists yet.
			return _buffer == null ? -1 : Array.IndexOf(_buffer,ch,searchStartPos);
		}

		public int FindNext(string str,int searchStartPos,RichText.FindOptions findOptions)
		{
			// When MatchCase is set characters compare exactly; otherwise both sides are compared
			// after char.ToUpper.
			bool miscase=(findOptions & RichText.FindOptions.MatchCase) != 0;
			bool reverse=(findOptions & RichText.FindOptions.Reverse) != 0;
			bool wholeWord=(findOptions & RichText.FindOptions.WholeWord) != 0;
			int pos=searchStartPos;
			if (_buffer == null)
			{
				return -1;
			}
			int len=_buffer.Length;
			if (!reverse)
			{
				while (pos<len)
				{
					// Locates the next candidate for the first character of str, which must be
					// non-empty because str[0] is read; the rest of str is then compared in place.
					// For "abd" in "abcabd" from 0: a candidate at 0 fails at 'c', so pos becomes
					// 1 and the next candidate at 3 matches, returning 3.
					int p=miscase
						? Array.IndexOf<char>(_buffer,str[0],pos,(len-pos))
						: Array.FindIndex(_buffer,pos,(len-pos),c => char.ToUpper(c) == char.ToUpper(str[0]));
					if (p == -1)
					{
						return -1;
					}
					pos=p;
					int i=1;
					for (;i<str.Length && i+pos<len;i++)
					{
						if (miscase)
						{
							if (str[i] ==_buffer[pos+i])
							{
								continue;
							}
							else
							{
								break;
							}
						}		
						if (char.ToUpper(str[i]) != char.ToUpper(_buffer[pos+i]))
						{
							break;
						}
					}
					// Only a full-length match counts; the inner loop also stops at the array end,
					// so a match cut off there leaves i short of str.Length.
					if (i == str.Length)
					{
						if (wholeWord)
						{
							// A whole-word hit needs the next character to be a control char,
							// punctuation, a separator or a symbol, and the character before the
							// match to be one of the last three; if either is not, the search goes
							// on from the next position.
							if (i+pos<_dataSize && !(char.IsControl(_buffer[i+pos]) || char.IsPunctuation(_buffer[i+pos]) || char.IsSeparator(_buffer[i+pos]) || char.IsSymbol(_buffer[i+pos])))
							{
								pos++;
								continue;
							}
							else
								if (pos > 1 && !(char.IsPunctuation(_buffer[pos-1]) || char.IsSeparator(_buffer[pos-1]) || char.IsSymbol(_buffer[pos-1])))
							{
								pos++;
								continue;
							}
							else
							{
								return pos;
							}
						}
						else
						{
							return pos;
						}
					}
					pos++;
				}
			}
			else
			{
				while (pos>=0)
				{
					// Searches backward from pos over pos+1 elements, that is, down to index 0.
					int p=miscase
						? Array.LastIndexOf(_buffer,str[0],pos,pos+1)
						: Array.FindLastIndex(_buffer,pos,pos+1,c => char.ToUpper(c) == char.ToUpper(str[0]));
					if (p == -1)
					{
						return -1;
					}
					pos=p;
					int i=1;

					for (;i<str.Length && i+pos<len;i++)
					{
						if (miscase)
						{
							if (str[i] ==_buffer[pos+i])
							{
								continue;
							}
							else
							{
								break;
							}
						}		
						if (char.ToUpper(str[i]) != char.ToUpper(_buffer[pos+i]))
						{
							break;
						}
					}
					if (i == str.Length)
					{
						if (wholeWord)
						{
							// Applies the same whole-word test as the forward search but moves pos
							// backward on a failed candidate.
							if (i+pos<_dataSize && !(char.IsControl(_buffer[i+pos]) || char.IsPunctuation(_buffer[i+pos]) || char.IsSeparator(_buffer[i+pos]) || char.IsSymbol(_buffer[i+pos])))
							{
								pos--;
								continue;
							}
							else
								if (pos > 1 && !(char.IsPunctuation(_buffer[pos-1]) || char.IsSeparator(_buffer[pos-1]) || char.IsSymbol(_buffer[pos-1])))
							{
								pos--;
								continue;
							}
							else
							{
								return pos;
							}
						}
						else
						{
							return pos;
						}
					}
					pos--;
				}
			}
			return -1;
		}

		public int FindNext(string str,int searchStartPos)
		{
			int pos=searchStartPos;
			if (_buffer == null)
			{
				return -1;
			}
			int len=_buffer.Length;
			int strLen=str.Length;
			while (pos<len)
			{
				// Ordinal search with the same forward algorithm as the option-based overload,
				// with no case folding and no whole-word test.
				int p=Array.IndexOf(_buffer,str[0],pos,(len-pos));
				if (p == -1)
				{
					return -1;
				}
				pos=p;
				int i=1;
				for (;i<strLen && i+pos<len;i++)
				{
					if (str[i] ==_buffer[pos+i])
					{
						continue;
					}
					else
					{
						break;
					}
				}
				if (i == strLen)
				{
					return pos;
				}
				pos++;
			}
			return -1;
		}

		public string GetChars(long pos,int len)
		{
			return new string(_buffer,(int)pos,len);
		}
		
		public void InsChar(long pos,char ch)
		{
			// Grow keeps at least one free slot past the data, then the characters from pos to the
			// end shift right by one to make room.
			Grow(1);
			if (_dataSize-pos>0)
				Array.Copy(_buffer,(int)pos,_buffer,(int)(pos+1),(int)(_dataSize-pos));
			_buffer[pos]=ch;
			++_dataSize;
		}

		public void AppendChar(char ch)
		{
			InsChar(_dataSize,ch);
		}

		public void InsString(long pos,string str)
		{
			InsString(pos,str,str.Length);
		}

		public void InsString(long pos,string str,int len)
		{
			Grow(len);
			if (_dataSize-pos>0)
				Array.Copy(_buffer,(int)pos,_buffer,(int)(pos+len),(int)(_dataSize-pos));
			// len characters are taken from the start of str and written at pos after the tail has
			// moved right by len.
			Array.Copy(str.ToCharArray(),0,_buffer,(int)pos,len);
			_dataSize+=len;
		}

		public void SetChars(long pos,string replaceString)
		{
			// Overwrites characters in place; Length does not change.
			Array.Copy(replaceString.ToCharArray(),0,_buffer,(int)pos,replaceString.Length);
		}

		public void DelChar(long pos)
		{
			// Does nothing when pos is at or past Length; otherwise the tail shifts left by one,
			// which also reads the slot at _dataSize that Grow keeps spare.
			if (_dataSize-pos>0)
			{
				Array.Copy(_buffer,(int)(pos+1),_buffer,(int)(pos),(int)(_dataSize-pos));
				--_dataSize;
			}
		}

		public void Grow(int amount)
		{
			if (_buffer==null)
			{
				// First allocation is 4096 characters, or amount plus 4096 when amount is at least
				// 4096.
				_buffer=new char[amount<GrowthFactor?GrowthFactor:amount+GrowthFactor];
			}
			// The strict comparison means the array is regrown unless at least one slot stays
			// unused after adding amount.
			if (_dataSize+amount<_buffer.Length)
				return;
			// Extra room is a quarter of the current data, but never less than 4096; with 20000
			// characters and amount 10 the new array holds 20000 + 10 + 5000 = 25010.
			long delta=_dataSize>>2;// don't use so big memory
			if (delta<GrowthFactor)
				delta=GrowthFactor;
			char[] temp=new char[_dataSize+amount+delta];
			_buffer.CopyTo(temp,0);
			_buffer=temp;
		}

		public void Clear()
		{
			_dataSize=0;
			_buffer=null;
		}

		public long Length
		{
			get
			{
				return _dataSize;
			}
		}

		//ICloneable members
		public object Clone()
		{
			WpTextBuffer newBuffer=new WpTextBuffer();
			newBuffer._dataSize=_dataSize;
			if (_buffer != null)
			{
				// The array is copied, so edits to either buffer do not affect the other; a
				// cleared buffer clones with no array.
				newBuffer._buffer = (char[])_buffer.Clone();
			}
			return newBuffer;
		}

	}
}
