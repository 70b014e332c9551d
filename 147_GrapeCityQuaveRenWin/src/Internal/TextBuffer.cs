/*
 * A growable char array with a separate count of used characters, supporting insert, append,
 * overwrite, delete, read, and forward or backward search. Each insert first calls Grow so the
 * array can hold the new characters, then shifts the tail right with Array.Copy before writing,
 * and delete shifts it left. _buffer stays null until the first Grow and again after Clear, so
 * reads and searches need an insert first.
 */
using GrapeCity.QuaveRen.SectionReportModel.RichTextBox;

namespace GrapeCity.QuaveRen.Win.Internal
{
    // <summary>
    // 这个类不是线程安全的
    // </summary>
    internal sealed class TextBuffer : System.ICloneable
    {
        #region Fields (2)

        /// <summary>
        /// Minimum amount of spare capacity, in chars, added on each allocation.
        /// </summary>
        private const int GrowthFactor = 4096;

        /// <summary>
        /// Count of characters in use; the array is larger, and only indexes below this count hold
        /// current text.
        /// </summary>
        private long _dataSize;
        private char[] _buffer;

        #endregion Fields

        #region Methods (18)

        // Public Instance Methods (18) 

        /// <summary>
        /// 获取指定位置字符
        /// </summary>
        /// <returns>位置字符</returns>
        public char GetChar(long pos)
        {
            // pos should stay below Length; the runtime only checks it against the array's
            // capacity.
            return _buffer[pos];
        }

        public int FindNext(char ch, int searchStartPos)
        {
            return System.Array.IndexOf(_buffer, ch, searchStartPos);
        }

        public int FindNext(string str, int searchStartPos, FindOptions findOptions)
        {
            // Without the Pattern flag the search runs forward from searchStartPos; with it the
            // search runs backward.
            bool matchCase = (findOptions & FindOptions.MatchCase) != 0;
            bool usePattern = (findOptions & FindOptions.Pattern) != 0;
            bool wholeWord = (findOptions & (FindOptions.MatchCase | FindOptions.Pattern)) != 0;
            int curIndex = searchStartPos;
            int dataSize = _buffer.Length;
            if (!usePattern)
            {
                while (curIndex < dataSize)
                {
                    // Jumps to the next occurrence of the first search character, then compares
                    // the rest one by one, ignoring case through char.ToUpper unless MatchCase is
                    // set.
                    int head = System.Array.IndexOf(_buffer, str[0], curIndex, dataSize - curIndex);
                    if (head == -1)
                        return -1;
                    curIndex = head;
                    int mi = 1;
                    for (; mi < str.Length && mi + curIndex < dataSize; mi++)
                    {
                        if (matchCase ? (str[mi] == _buffer[curIndex + mi]) : (char.ToUpper(str[mi]) == char.ToUpper(_buffer[curIndex + mi])))
                            continue;
                        else
                            break;
                    }

                    // mi reaches str.Length only when every character matched, and a candidate cut
                    // off by the end of the array stops with a smaller mi. Searching 'ab' in
                    // 'abcab' from 1 finds head 3, 'b' matches, and 3 is returned.
                    if (mi == str.Length)
                    {
                        if (wholeWord)
                        {
                            // A match is rejected and the scan moves one place on when more
                            // characters follow and the next one is not punctuation, a separator
                            // or a symbol, or when the match starts past index 1 and the preceding
                            // character is not one of those.
                            if (mi + curIndex + 1 < dataSize &&
                                !(char.IsPunctuation(_buffer[mi + curIndex]) || char.IsSeparator(_buffer[mi + curIndex]) || char.IsSymbol(_buffer[mi + curIndex])))
                            {
                                curIndex++;
                                continue;
                            }
                            else if (curIndex > 1 && !(char.IsPunctuation(_buffer[curIndex - 1]) || char.IsSeparator(_buffer[curIndex - 1]) || char.IsSymbol(_buffer[curIndex - 1])))
                            {
                                curIndex++;
                                continue;
                            }
                        }
                        return curIndex;
                    }

                    // A failed compare restarts one past the candidate, so a match that begins
                    // inside it is still found, as with 'ab' in 'aab' giving 1.
                    curIndex++;
                }

                return -1;
            }
            else
            {
                curIndex--;
                while (curIndex >= 0)
                {
                    // Searches positions curIndex down to 0. curIndex starts one below the start
                    // position, so the start itself is excluded. For example, a start of 10 checks 9 through 0.
                    int head = curIndex >= 0 ? System.Array.LastIndexOf(_buffer, str[0], curIndex, curIndex + 1) : -1;
                    if (head == -1) return -1;
                    curIndex = head;
                    int mi = 1;
                    // Comparison runs forward from the candidate, as in the forward branch, so a
                    // match may extend past searchStartPos.
                    for (; mi < str.Length && mi + curIndex < dataSize; mi++)
                    {
                        if (matchCase ? (str[mi] == _buffer[curIndex + mi]) : (char.ToUpper(str[mi]) == char.ToUpper(_buffer[curIndex + mi])))
                            continue;
                        else
                            break;
                    }

                    if (mi == str.Length)
                    {
                        if (wholeWord)
                        {
                            if (mi + curIndex + 1 < dataSize && !(char.IsPunctuation(_buffer[mi + curIndex]) || char.IsSeparator(_buffer[mi + curIndex]) || char.IsSymbol(_buffer[mi + curIndex])))
                            {
                                curIndex--;
                                continue;
                            }
                            else if (curIndex > 1 && !(char.IsPunctuation(_buffer[curIndex - 1]) || char.IsSeparator(_buffer[curIndex - 1]) || char.IsSymbol(_buffer[curIndex - 1])))
                            {
                                curIndex--;
                                continue;
                            }
                        }
                        return curIndex;
                    }

                    // Rejected or failed candidates step one place left, so the next LastIndexOf
                    // looks only further back.
                    curIndex--;
                }
                return -1;
            }
        }

        public int FindNext(string str, int searchStartPos)
        {
            int curIndex = searchStartPos;
            int dataSize = _buffer.Length;
            while (curIndex < dataSize)
            {
                int head = System.Array.IndexOf(_buffer, str[0], curIndex, dataSize - curIndex);
                while (head != -1)
                {
                    curIndex = head;
                    int mi = 1;
                    for (; mi < str.Length && mi + curIndex < dataSize; mi++)
                    {
                        // Always case-sensitive and without word checks; otherwise it is the same
                        // forward scan as the overload that takes options.
                        if (str[mi] == _buffer[curIndex + mi])
                            continue;
                        else
                            break;
                    }

                    if (mi == str.Length)
                        return curIndex;

                    curIndex++;
                    // Stops before IndexOf would be called with a start at the end of the array.
                    if (curIndex >= dataSize)
                        break;
                    head = System.Array.IndexOf(_buffer, str[0], curIndex, dataSize - curIndex);
                }
                // Reached when no candidate remains; the outer loop body always returns on its
                // first pass.
                return -1;
            }

            return -1;
        }

        /// <summary>
        /// 获取指定位置字符串
        /// </summary>
        /// <param name="pos">起始位置</param>
        /// <param name="len">长度</param>
        /// <returns>指定长度的字符串</returns>
        public string GetChars(long pos, int len)
        {
            // Returns a new string copy; pos and len must lie within the array.
            return new string(_buffer, (int)pos, len);
        }

        /// <summary>
        /// 插入字符
        /// </summary>
        /// <param name="pos">要插入的位置</param>
        /// <param name="ch">要插入的字符</param>
        public void InsChar(long pos, char ch)
        {
            Grow(1);
            // When pos lies inside the text, the characters from pos onward move one place right
            // to open a slot; when pos equals Length nothing moves, which is how AppendChar
            // appends.
            if (_dataSize - pos > 0)
            {
                System.Array.Copy(_buffer, (int)pos, _buffer, (int)pos + 1, (int)_dataSize - (int)pos);
            }

            _buffer[pos] = ch;
            _dataSize += 1;
        }

        /// <summary>
        /// 添加字符
        /// </summary>
        /// <param name="ch">要添加的字符</param>
        public void AppendChar(char ch)
        {
            InsChar(_dataSize, ch);
        }

        /// <summary>
        /// 插入字符串
        /// </summary>
        /// <param name="pos">要插入的位置</param>
        /// <param name="str">要插入的字符串</param>
        public void InsString(long pos, string str)
        {
            InsString(pos, str, str.Length);
        }

        /// <summary>
        /// 插入指定长度的字符串
        /// </summary>
        /// <param name="pos">要插入的位置</param>
        /// <param name="str">需要插入的字符串</param>
        /// <param name="len">长度</param>
        public void InsString(long pos, string str, int len)
        {
            // Grows by len, moves the tail right by len, then copies the first len chars of str
            // into the gap; inserting 'XY' at 2 into 'hello' gives 'heXYllo' with Length 7.
            Grow(len);
            if (_dataSize - pos > 0)
            {
                System.Array.Copy(_buffer, (int)pos, _buffer, (int)pos + len, (int)_dataSize - (int)pos);
            }

            System.Array.Copy(str.ToCharArray(), 0, _buffer, (int)pos, len);
            _dataSize += len;
        }

        /// <summary>
        /// 设置字符串
        /// </summary>
        /// <param name="pos">起始位置</param>
        /// <param name="replaceString">设置的字符</param>
        public void SetChars(long pos, string replaceString)
        {
            // Overwrites in place without changing Length, so pos plus the string's length should
            // stay within the text.
            System.Array.Copy(replaceString.ToCharArray(), 0, _buffer, (int)pos, replaceString.Length);
        }

        /// <summary>
        /// 删除指定位置字符
        /// </summary>
        /// <param name="pos">删除的位置</param>
        public void DelChar(long pos)
        {
            // Shifts the characters after pos one place left over it; a pos at or beyond Length
            // leaves the buffer unchanged.
            if (_dataSize - pos > 0)
            {
                System.Array.Copy(_buffer, (int)pos + 1, _buffer, (int)pos, (int)_dataSize - (int)pos);
                _dataSize--;
            }
        }

        /// <summary>
        /// Ensure the buffer has amount more bytes of space available in it.
        /// </summary>
        /// <param name="amount">至少需要的free空间（要求能容纳amount大小）</param>
        public void Grow(int amount)
        {
            // The first allocation holds 4096 chars, or amount plus 4096 when amount is at least
            // 4096; an amount of 5000 gives 9096.
            if (_buffer == null)
            {
                char[] newBuffer = new char[amount < GrowthFactor ? GrowthFactor : amount + GrowthFactor];
                _buffer = newBuffer;
            }

            //If we have enough space return
            if (_dataSize + amount < _buffer.Length)
                return;

            //预分配空间
            long preAllocSize = _dataSize >> 2;//预分配空间大小为数据段的1/4
            // The free-space check is strict, so an exact fit still reallocates. With 20000 chars
            // in use, amount 10 and a capacity of 20005, the spare is 5000 and the new array holds
            // 25010.
            long newSize = preAllocSize >= GrowthFactor ? preAllocSize : GrowthFactor;//预分配空间至少为GrowthFactor(4k)

            //新的缓冲区大小为需要容纳的数据＋至少需要的free空间＋预分配空间
            char[] newBuffer1 = new char[_dataSize + amount + newSize];

            //原来缓冲区由新的代替
            _buffer.CopyTo(newBuffer1, 0);
            // The whole old array is copied, spare slots included, and then the old array is
            // dropped.
            _buffer = newBuffer1;
        }

        /// <summary>
        /// 清空所有缓冲区
        /// </summary>
        public void Clear()
        {
            // Drops the array, so the next insert allocates a fresh one through Grow.
            _dataSize = 0;
            _buffer = null;
        }

        /// <summary>
        /// Property  _dataSize的读取
        /// </summary>
        public long Length
        {
            get { return _dataSize; }
        }

        /// <summary>
        /// 克隆函数接口
        /// </summary>
        public object Clone()
        {
            // The array is cloned, so the copy and the source can be edited independently; a
            // cleared source gives a clone with a null array.
            TextBuffer doc = new TextBuffer();
            doc._dataSize = _dataSize;
            if (_buffer != null)
                doc._buffer = (char[])_buffer.Clone();

            return doc;
        }

        #endregion Methods
    }
}
