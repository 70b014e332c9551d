/*
 * Keeps text in a growable char array: _buffer is the storage, its length is the capacity, and
 * _dataSize counts the characters in use. Inserts call Grow first, then shift the tail right with
 * Array.Copy before writing, and DelChar shifts it left. The search methods scan the array up to
 * its capacity, not just up to Length. Clear drops the array, and the next Grow allocates a new
 * one.
 */
using System;
using GrapeCity.QuaveRen.SectionReportModel.RichTextBox;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    /// <summary>
    /// WpTextBuffer represents a collection of char. It is designed to be a strong typed
    /// dynamic resizing array.
    /// </summary>
    internal sealed class WpTextBuffer : ICloneable
    {
        #region Fields

        /// <summary>
        /// Null until the first Grow; after each insert its length stays greater than _dataSize,
        /// leaving at least one spare slot.
        /// </summary>
        private char[] _buffer;

        private long _dataSize;
        /// <summary>
        /// Minimum spare capacity added by each allocation.
        /// </summary>
        private const int GrowthFactor = 4096;

        #endregion

        #region Methods

        /// <summary>
        /// Not checked against Length; only positions beyond capacity throw, and a null buffer
        /// throws NullReferenceException.
        /// </summary>
        public char GetChar(long pos)
        {
            return _buffer[pos];
        }

        public int FindNext(char ch, int searchStartPos)
        {
            // Throws ArgumentOutOfRangeException when searchStartPos is past the array length.
            return _buffer == null ? -1 : Array.IndexOf(_buffer, ch, searchStartPos);
        }

        /// <summary>
        /// Despite the flag's name, the scan moves to higher positions when Down is absent and to
        /// lower ones when it is set. Case-insensitive matching compares ToUpper of both
        /// characters. With buffer "cat catalog", search "cat", start 1, forward and no other
        /// options, the result is 4.
        /// </summary>
        public int FindNext(string str, int searchStartPos, FindOptions findOptions)
        {
            bool bMatchCase = (findOptions & FindOptions.MatchCase) != 0;
            bool bMatchWhole = (findOptions & FindOptions.MatchWholeWord) != 0;
            bool bDown = (findOptions & FindOptions.Down) != 0;

            int pos = searchStartPos;
            if (_buffer == null)
                return -1;
            int data_size = _buffer.Length;

            if (!bDown)
            {
                while (pos < data_size)
                {
                    // Finds the next candidate by its first character only; the loop below checks
                    // the rest.
                    int i = Array.FindIndex(_buffer, pos, data_size - pos,
                        c => bMatchCase ? c == str[0] : Char.ToUpper(c) == Char.ToUpper(str[0]));
                    if (i == -1)
                        return -1;

                    pos = i;

                    // i reaches str.Length only if every character matches; reaching the array end
                    // first leaves i short, so a match cut off at the end is rejected.
                    for (i = 1; (i < str.Length) && (i + pos < data_size); i++)
                    {
                        if (bMatchCase)
                        {
                            if (str[i] != _buffer[pos + i])
                                break;
                        }
                        else
                        {
                            if (Char.ToUpper(str[i]) != Char.ToUpper(_buffer[pos + i]))
                                break;
                        }
                    }

                    if (i == str.Length)
                    {
                        // Within bounds checks on both sides, a whole-word match is rejected, and
                        // the scan steps one position on, when the character after it is not
                        // control, punctuation, separator or symbol, or the one before it is not
                        // punctuation, separator or symbol; letters and digits therefore count as
                        // word characters.
                        if (bMatchWhole)
                        {
                            if ((i + pos + 1 < data_size) &&
                                !Char.IsControl(_buffer[i + pos]) &&
                                !Char.IsPunctuation(_buffer[i + pos]) &&
                                !Char.IsSeparator(_buffer[i + pos]) &&
                                !Char.IsSymbol(_buffer[i + pos]))
                            {
                                pos++;
                                continue;
                            }
                            else if ((pos > 1) &&
                                !Char.IsPunctuation(_buffer[pos - 1]) &&
                                !Char.IsSeparator(_buffer[pos - 1]) &&
                                !Char.IsSymbol(_buffer[pos - 1]))
                            {
                                pos++;
                                continue;
                            }
                        }

                        return pos;
                    }

                    pos++;
                }
            }
            else
            {
                while (pos >= 0)
                {
                    // FindLastIndex with start pos and count pos + 1 covers positions pos down to
                    // 0; pos must be below the array length.
                    int i = Array.FindLastIndex(_buffer, pos, pos + 1,
                        c => bMatchCase ? c == str[0] : Char.ToUpper(c) == Char.ToUpper(str[0]));
                    if (i == -1)
                        return -1;

                    pos = i;

                    for (i = 1; (i < str.Length) && (i + pos < data_size); i++)
                    {
                        if (bMatchCase)
                        {
                            if (str[i] != _buffer[pos + i])
                                break;
                        }
                        else
                        {
                            if (Char.ToUpper(str[i]) != Char.ToUpper(_buffer[pos + i]))
                                break;
                        }
                    }

                    if (i == str.Length)
                    {
                        if (bMatchWhole)
                        {
                            if ((i + pos + 1 < data_size) &&
                                !Char.IsControl(_buffer[i + pos]) &&
                                !Char.IsPunctuation(_buffer[i + pos]) &&
                                !Char.IsSeparator(_buffer[i + pos]) &&
                                !Char.IsSymbol(_buffer[i + pos]))
                            {
                                // Stepping down one position keeps the backward search from
                                // finding the same rejected match again.
                                pos--;
                                continue;
                            }
                            else if ((pos > 1) &&
                                !Char.IsPunctuation(_buffer[pos - 1]) &&
                                !Char.IsSeparator(_buffer[pos - 1]) &&
                                !Char.IsSymbol(_buffer[pos - 1]))
                            {
                                pos--;
                                continue;
                            }
                        }

                        return pos;
                    }

                    pos--;
                }
            }

            return -1;
        }

        /// <summary>
        /// Case-sensitive forward search with no options; an empty search string throws at str[0].
        /// </summary>
        public int FindNext(string str, int searchStartPos)
        {
            int pos = searchStartPos;
            if (_buffer == null)
                return -1;
            int data_size = _buffer.Length;
            int str_len = str.Length;

            while (pos < data_size)
            {
                int i = Array.IndexOf(_buffer, str[0], pos, data_size - pos);
                if (i == -1)
                    return -1;

                pos = i;

                for (i = 1; (i < str_len) && (i + pos < data_size); i++)
                {
                    if (str[i] != _buffer[pos + i])
                        break;
                }

                if (i == str_len)
                {
                    return pos;
                }

                pos = pos + 1;
            }

            return -1;
        }

        public string GetChars(long pos, int len)
        {
            // Reads any range within capacity, even past Length; a range beyond the array throws
            // ArgumentOutOfRangeException.
            return new string(_buffer, (int)pos, len);
        }

        public void InsChar(long pos, char ch)
        {
            // Grow comes first so the shift has room. Inserting 'x' at 1 into "abc" moves "bc" one
            // slot right, writes 'x', and Length becomes 4: "axbc".
            Grow(1);

            // Nothing to shift when inserting at the end, as AppendChar does.
            if ((_dataSize - pos) > 0)
                Array.Copy(_buffer, (int)pos, _buffer, (int)pos + 1, (int)_dataSize - (int)pos);

            _buffer[pos] = ch;
            _dataSize++;
        }

        public void AppendChar(char ch)
        {
            InsChar(_dataSize, ch);
        }

        public void InsString(long pos, string str)
        {
            InsString(pos, str, str.Length);
        }

        /// <summary>
        /// len must not exceed str.Length; only the first len characters are inserted.
        /// </summary>
        public void InsString(long pos, string str, int len)
        {
            Grow(len);

            if ((_dataSize - pos) > 0)
                Array.Copy(_buffer, (int)pos, _buffer, (int)pos + len, (int)(_dataSize - pos));

            Array.Copy(str.ToCharArray(), 0, _buffer, (int)pos, len);
            _dataSize += len;
        }

        public void SetChars(long pos, string replaceString)
        {
            // Overwrites in place without changing Length and without calling Grow, so the range
            // must already fit in the array.
            Array.Copy(replaceString.ToCharArray(), 0, _buffer, (int)pos, replaceString.Length);
        }

        public void DelChar(long pos)
        {
            // Positions at or past Length are ignored. The copy moves _dataSize - pos characters
            // from pos + 1, which includes the spare slot at _dataSize that inserts leave free.
            if ((_dataSize - pos) > 0)
            {
                Array.Copy(_buffer, (int)pos + 1, _buffer, (int)pos, (int)_dataSize - (int)pos);
                _dataSize--;
            }
        }

        /// <summary>
        /// The first call allocates GrowthFactor slots, or amount plus GrowthFactor when amount is
        /// at least that large. Reallocation happens when the data plus amount would reach capacity
        /// and adds the larger of a quarter of the data and GrowthFactor: with 20000 characters,
        /// capacity 20005 and amount 10, the new array holds 25010.
        /// </summary>
        public void Grow(int amount)
        {
            if (_buffer == null)
                _buffer = new char[(amount < GrowthFactor) ? GrowthFactor : (amount + GrowthFactor)];

            if (_dataSize + amount >= _buffer.Length)
            {
                long factor = _dataSize >> 2;
                if (factor < GrowthFactor)
                    factor = GrowthFactor;

                char[] new_buffer = new char[_dataSize + amount + factor];
                // Copies the whole old array, including slots beyond _dataSize.
                _buffer.CopyTo(new_buffer, 0);
                _buffer = new_buffer;
            }
        }

        /// <summary>
        /// Drops the array; the next insert allocates a new one through Grow.
        /// </summary>
        public void Clear()
        {
            _dataSize = 0;
            _buffer = null;
        }

        #endregion

        #region Properties

        public long Length
        {
            get { return _dataSize; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The array is cloned, so edits to either buffer do not reach the other.
        /// </summary>
        public object Clone()
        {
            var wb = new WpTextBuffer();
            wb._dataSize = this._dataSize;
            if (this._buffer != null)
                wb._buffer = (char[])this._buffer.Clone();
            return wb;
        }

        #endregion
    }
}
