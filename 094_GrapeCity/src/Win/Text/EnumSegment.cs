/*
 * Holds one choice out of a fixed list of strings and stores it as an index into _items, where -1
 * means nothing is chosen. Text, CurrentLength, Status and IsOver are all derived from the chosen
 * item. SetText and SetValue match the whole incoming text against every item through SetTextCore
 * and keep the longest item that is fully matched. Insert and Replace go through Match instead,
 * which narrows the candidates one character at a time until a single item remains. PerformSpin
 * steps the index, and Snap and Revert copy the index, the items, the flags and the length limits
 * into a package and back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Win.Text.Filters;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 表示可接受枚举数据的段。
    /// </summary>
    internal class EnumSegment : AbstractSegment, IValuedSegment
    {
        #region 构造函数
        /// <summary>
        /// 利用指定的项目列表初始化 <see cref="EnumSegment"/> 类的实例。
        /// </summary>
        /// <param name="items">指定的项目列表。</param>
        public EnumSegment(string[] items)
        {
            // ValidateItems rejects a null or empty array before the loop reads it, and
            // ValidateItem rejects each null or empty string, so both length scans below see only
            // real lengths.
            ValidateItems(items);

            // Both lengths come from a single pass, for example {"Mon","Tues"} gives minimum 3 and
            // maximum 4. With the base validators every item has at least one character, so the
            // fallbacks to int.MaxValue and 0 below apply only if an override lets an empty list
            // or empty items through.
            int maxLength = 0;
            int minLength = int.MaxValue;

            foreach (string str in items)
            {
                // 验证字符串数据
                ValidateItem(str);

                if (str.Length > maxLength)
                {
                    maxLength = str.Length;
                }

                if (str.Length < minLength)
                {
                    minLength = str.Length;
                }
            }

            // The array is copied into a new list, so later changes to the caller's array do not
            // reach the segment.
            _items = new List<string>(items);
            _maximumLength = maxLength == 0 ? int.MaxValue : maxLength;
            _minimumLength = minLength == int.MaxValue ? 0 : minLength;
        }
        #endregion // 构造函数

        #region 数据成员
        /// <summary>
        /// The order matters, because _selectedIndex, spinning and the tie-breaking in SetTextCore
        /// and Match all refer to positions in this list.
        /// </summary>
        private List<string> _items;

        private int _minimumLength;
        /// <summary>
        /// -1 means no item is chosen; it gives Status Empty, CurrentLength 0 and an empty or
        /// prompt-padded Text.
        /// </summary>
        private int _selectedIndex = -1;
        private bool _autoConvert = true;
        /// <summary>
        /// While this is false, the AutoConvert setter ignores every assignment, although SetText
        /// and SetValue still toggle _autoConvert directly during their passes.
        /// </summary>
        private bool _inheritAutoConvert = true;
        private int _maximumLength = Int32.MaxValue;
        #endregion

        /// <summary>
        /// 获取或设置一个可选择项目的数组。
        /// </summary>
        public string[] Items
        {
            // Returns a copy, so editing the returned array does not change the segment.
            get { return _items.ToArray(); }

            set
            {
                // The new list passes the same checks and length scan as in the constructor, so
                // MinimumLength and MaximumLength always describe the current items.
                ValidateItems(value);

                int maxLength = 0;
                int minLength = Int32.MaxValue;

                foreach (string str in value)
                {
                    // 验证字符串数据
                    ValidateItem(str);

                    if (str.Length > maxLength)
                    {
                        maxLength = str.Length;
                    }

                    if (str.Length < minLength)
                    {
                        minLength = str.Length;
                    }
                }

                _items = new List<string>(value);
                _maximumLength = maxLength == 0 ? int.MaxValue : maxLength;
                _minimumLength = minLength == int.MaxValue ? 0 : minLength;

                // An old index may point to a different item or past the end of the new list, so
                // the selection is reset (raising SelectedIndex unless an override does otherwise)
                // and the caret goes to the start.
                UpdateSelectedIndexWhenItemsChanged();

                Select(0, 0);
            }
        }

        /// <summary>
        /// 获取或设置一个值，用于指示是否允许自动转换。
        /// </summary>
        /// <value>
        /// 如果允许 <see cref="EnumSegment"/> 类型的对象能够自动转换输入的文本，则为 true，否则为 false。
        /// 默认值为 true。
        /// </value>
        /// <remarks>
        /// 当 MaskLayer 自动转换设置禁用时，此值也会被设成 false；MaskLayer 自动转换设置可用时，无需开发人员操作。
        /// </remarks>
        public override bool AutoConvert
        {
            get { return _autoConvert; }
            set
            {
                // AutoConvert changes only while the segment inherits the setting; otherwise the
                // assigned value is dropped without an error.
                if (_inheritAutoConvert)
                {
                    _autoConvert = value;
                }
            }
        }

        public bool InheritAutoConvert
        {
            get { return _inheritAutoConvert; }
            set { _inheritAutoConvert = value; }
        }

        /// <summary>
        /// 获取或设置选定项目的索引。
        /// </summary>
        /// <value>
        /// 选定项目的索引。默认情况下为 -1。
        /// </value>
        public int SelectedIndex
        {
        	get { return _selectedIndex; }
        	set {
        	    // An out-of-range value does not throw; it clears the selection. For example,
        	    // setting 5 on a three-item list gives -1.
        	    if (value < 0 || value >= _items.Count)
        	    {
        	        value = -1;
        	    }
        	    
        		// Setting through the property moves the caret into range and raises
        		// PropertyChanged.
        		SetSelectedindexCore(value, true, true);
        	}
        }

        /// <summary>
        /// 获取用户输入的字符串。
        /// </summary>
        /// <returns>用户输入的字符串。</returns>
        internal virtual String GetUserInputString()
        {
            // Text can be non-empty only because of prompt padding, so the extra CurrentLength
            // check makes sure a value is returned only when an item is actually chosen.
            string str = this.Text;

            // 选中项不能为空，且CurrentLength>0，表明用户选中了列表中的字符串，此时是一个完全匹配。
            if (!string.IsNullOrEmpty(str) && CurrentLength > 0)
            {
                return str;
            }

            return String.Empty;            
        }

        /// <summary>
        /// 设置 <see cref="SelectedIndex"/> 属性值。
        /// </summary>
        /// <param name="selectedIndex">新索引值。</param>
        /// <param name="updateSelection">是否同时设置选择范围序号。</param>
        /// <param name="occurEvent">是否发生事件。</param>
        internal virtual void SetSelectedindexCore(int selectedIndex, bool updateSelection, bool occurEvent)
        {
            // Assigning the current index does nothing: no caret move and no event.
            if (selectedIndex == _selectedIndex)
            {
                return;
            }

            _selectedIndex = selectedIndex;
            if (updateSelection)
            {
                // The caret stays where it was, but it is clamped to the new Length so it never
                // points past a shorter item.
                int start = Math.Min(SelectionEnd, Length); 
                Select(start, start);
            }

            if (occurEvent)
            {
                this.OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// 用于判断两个字符串是否相同，index1 和 index2 每次向后移动一个字符。
        /// </summary>
        /// <param name="str1">第一个字符串。</param>
        /// <param name="index1">传入时为第一个要判断的字符的序号；如果返回值为 true，则传入第一个字符的下一个字符的序号。</param>
        /// <param name="str2">第二个字符串。</param>
        /// <param name="index2">传入时为第二个要判断的字符的序号；如果返回值为 true，则传入字符的下一个字符的序号。</param>
        /// <returns>如果该序号上的字符相等，返回 true，否则返回 false。</returns>
        protected virtual bool JudgeIfValid(string str1, ref int index1, string str2, ref int index2, bool autoConvert)
        {
            // Running off the end of either string counts as a mismatch, which is how callers
            // detect that an item or the input has been used up.
            if (index1 >= str1.Length || index2 >= str2.Length)
            {
                return false;
            }

            // 字符串中的字符相同
            if (str1[index1] == str2[index2])
            {
                index1++;
                index2++;

                return true;
            }
            // 字符串中的字符不同
            else if (autoConvert)
            {
                // 是否存在种子字符集可以转换这两个字符串中的字符
                ConvertedCharSet charSet1 = ConvertedCharSet.CreateConvertedCharSet(
                    str1, index1);
                // The characters differ, so both positions are mapped to a converted character
                // set. When the sets are equal, each index moves by its own seed length, so the
                // two strings can advance by different amounts.
                ConvertedCharSet charSet2 = ConvertedCharSet.CreateConvertedCharSet(
                    str2, index2);

                if (charSet1 == charSet2)
                {
                    index1 += charSet1.Seed.Length;
                    index2 += charSet2.Seed.Length;

                    return true;
                }
            }

            return false;
        }


        #region implement ISpinable

        ///<summary>
        /// 实现 ISpinable.PerformSpin() 方法。
        ///</summary>
        public virtual void PerformSpin(int increment, bool wrap)
        {
            // Any range selection is collapsed to its end first, even when the spin then turns out
            // to be a no-op.
            if (SelectionStart != SelectionEnd)
            {
                int select = SelectionEnd; 
                Select(select, select);
            }
            if (increment == 0 || _items.Count <= 0)
            {
                return;
            }

            int itemCount = _items.Count;
            int currentIndex = _selectedIndex;
            // With nothing chosen, a positive spin picks the first item and a negative spin picks
            // the last; for example, three items and increment -1 give index 2.
            if (currentIndex == -1)
            {
                currentIndex = increment > 0 ? 0 : itemCount - 1;
            }
            else if (currentIndex == 0 && increment < 0)
            {
                // Wrapping applies only when spinning down from exactly index 0; without wrap the
                // spin does nothing.
                if (wrap)
                {
                    currentIndex = itemCount - 1;
                }
                else
                {
                    return; // invalid operation
                }
            }
            else if ((currentIndex == itemCount - 1) && (increment > 0))
            {
                if (wrap)
                {
                    currentIndex = 0;
                }
                else
                {
                    return; // invalid operation
                }
            }
            else
            {
                // In the middle of the list the increment is added and clamped with no wrap. For
                // example, with five items, index 1 and increment +10, the result is 11, clamped
                // to 4.
                currentIndex += increment;
                if (currentIndex < 0)
                {
                    currentIndex = 0;
                }
                else if (currentIndex >= itemCount)
                {
                    currentIndex = itemCount - 1;
                }
            }

            // The caret is not reset here because updateSelection is false; the check below only
            // pulls it back if the new item is shorter.
            SetSelectedindexCore(currentIndex, false, true);

            if (SelectionEnd > this.Text.Length)
            {
                Select(this.Text.Length, this.Text.Length);
            }
        }
        #endregion // implement ISpinable

        /// <summary>
        /// 验证 <paramref name="items"/>。
        /// </summary>
        /// <param name="items">待验证的字符串数组。</param>
        protected virtual void ValidateItems(string[] items)
        {
            // An empty array is reported with ArgumentNullException, the same as a null one.
            if (items == null || items.Length == 0)
            {
                throw new ArgumentNullException("items");
            }
        }

        /// <summary>
        /// 验证 <paramref name="item"/>。
        /// </summary>
        /// <param name="item">待验证的字符串。</param>
        protected virtual void ValidateItem(string item)
        {
            if (string.IsNullOrEmpty(item))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.CanNotAddNullOrEmptyItem"));
            }
        }

        /// <summary>
        /// The Items setter calls this hook; the base version clears the selection, and an override
        /// may choose to keep it.
        /// </summary>
        protected virtual void UpdateSelectedIndexWhenItemsChanged()
        {
            this.SetSelectedindexCore(-1, false, true);
        }

        /// <summary>
        /// 段所能接受字符数的最小值。
        /// </summary>
        public override int MinimumLength
        {
            get { return _minimumLength; }
        }

        /// <summary>
        /// 段所能接受字符数的最大值。
        /// </summary>
        public override int MaximumLength
        {
            get { return _maximumLength; }
        }

        /// <summary>
        /// 获取当前的值的长度。
        /// </summary>
        /// <value>
        /// 当前的值的长度。
        /// </value>
        public override int CurrentLength
        {
            get
            {
                if (_selectedIndex != -1)
                {
                    // This is the length of the chosen item itself, without any prompt padding
                    // that Text adds.
                    return _items[_selectedIndex].Length;
                }

                return 0;
            }
        }

        /// <summary>
        /// 段能否接受更多的输入。当 CurrentLength 等于 MaximumLength 或者用户的输入
        /// 能够完全匹配某一项的时候，返回 true，否则返回 false。
        /// </summary>
        /// <remarks>
        /// <para>请特别注意后一个条件。不能仅依据“当前输入等于指定最大长度”来判断能否接受更多的输入。假设存在字符串“IsOver”和“IsOverThisSegment”，
        /// 长度分别为 6 和 17，当用户在输入时把用户的输入改变为等于“IsOver”时，虽然已经满足了第一个最大长度条件，但是用户还可以继续输入，
        /// 进而把值改变为“IsOverThisSegment”。这就是本属性必须判断第二个条件的原因。</para>
        /// <para>将用户的输入与指定的字符串区分开来是很有必要的。只有符合用户输入的字符串才会显示在键盘输入法候选窗口中（如果用到的话）。</para>
        /// <para>MaximumLength 能且仅能由用户控制，IsOver 不能由用户指定，必须由用户的输入自动确定。</para>
        /// </remarks>
        public override bool IsOver
        {
            get
            {
                // Input is over when the chosen item already reaches the longest item length, or
                // when no longer item starts with it. For example, with "Jan" and "January",
                // choosing "Jan" gives false and choosing "January" gives true. With nothing
                // chosen the prefix is empty, so any non-empty item makes the result false.
                String strTemp = _selectedIndex == -1 ? String.Empty : _items[_selectedIndex];

                if (strTemp.Length >= _maximumLength)
                {
                    return true;
                }

                foreach (string str in _items)
                {
                    if ((str.Length > strTemp.Length) && str.StartsWith(strTemp))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// 段的输入状态。
        /// </summary>
        public override SegmentStatus Status
        {
            get
            {
                // Only Empty or Full are produced, because an enum choice is never partly entered.
                if (_selectedIndex == -1)
                {
                    return SegmentStatus.Empty;
                }

                return SegmentStatus.Full;
            }
        }

        /// <summary>
        /// 获取校验后的文本。
        /// </summary>
        public override string Text
        {
            get
            {
                string text = _selectedIndex == -1 ? String.Empty : _items[_selectedIndex];

                // 是否显示占位符
                if (ShowPromptChar)
                {
                    // The padding goes up to the shortest item's length. For example, with "AM"
                    // and "Noon" and nothing chosen, this shows two prompt characters, and a
                    // chosen "Noon" is not padded at all.
                    return text.PadRight(MinimumLength, this.PromptChar);
                }

                return text;
            }
        }

        public override OperationResult SetText(ref string text)
        {
            // With conversion off, only one exact-character pass runs.
            if (!AutoConvert)
            {
                return SetTextCore(ref text, PromptChar);
            }
            else
            {
                // 自动转换先禁用
                _autoConvert = false;
                // Each pass works on its own copy, so only the pass whose result is finally
                // returned consumes characters from the caller's text.
                string textInput = text;
                OperationResult result = SetTextCore(ref textInput, PromptChar);
                // #F026312 重新允许自动转换
                _autoConvert = true;

                // 自动转换之前操作正常
                if (result == OperationResult.Success)
                {
                    // This is the Length after the exact pass. The converted pass is kept only if
                    // it succeeds and makes Length grow, meaning conversion reached a longer item.
                    int oldLength = this.Length;

                    string textInputAutoConverted = text;
                    OperationResult resultAutoConverted = SetTextCore(ref textInputAutoConverted, PromptChar);

                    if (resultAutoConverted == OperationResult.Success && this.Length > oldLength)
                    {
                        // 转换之后操作正常 & 长度增加 -> on24683, on24744
                        text = textInputAutoConverted;
                        return resultAutoConverted;
                    }
                    else
                    {
                        // 转换之后操作正常 & 长度不变 -> #F024261
                        // 转换之后操作不正常（HasInvalid||Fail） -> #F004840  #F000224
                        _autoConvert = false;
                        // The converted pass may have changed the selection, so the exact pass
                        // runs again to restore its selection and to give back its remaining text.
                        textInput = text;
                        result = SetTextCore(ref textInput, PromptChar);
                        _autoConvert = true;
                        text = textInput;

                        return result;
                    }
                }
                else
                {
                    // The exact pass failed, so the converted pass runs directly on the caller's
                    // text and its result is returned whatever it is.
                    return SetTextCore(ref text, PromptChar);
                }
            }
        }

        protected OperationResult SetTextCore(ref string text, char placeholder)
        {
            // 记录每个字符串与已存储的最长字符串（CurrentText）的相同字符数
            int[] textIndexs = new int[_items.Count];
            // 记录没个字符串中用户匹配的字符数
            int[] srcStrIndexs = new int[_items.Count];
            // 初始化，是否匹配
            bool[] isMacths = new bool[_items.Count];
            // The arrays already start at zero and false, so the loop really only marks every item
            // as a candidate.
            for (int i = 0; i < _items.Count; i++)
            {
                textIndexs[i] = 0;
                srcStrIndexs[i] = 0;
                isMacths[i] = true;
            }

            // 对于要求当前最大匹配项
            int longestC = -1;

            //===
            for (int i = 0; i < _items.Count; i++)
            {
                // Each item is walked against the text from the start, and an item matches only
                // when every one of its characters is consumed; extra trailing text is allowed.
                // For example, with "May" and "March" and text "March 3", "May" fails at 'y'/'r'
                // and "March" matches 5 characters.
                string item = _items[i];

                while (srcStrIndexs[i] < item.Length)
                {
                    if (!JudgeIfValid(item, ref srcStrIndexs[i], text, ref textIndexs[i], AutoConvert))
                    {
                        // 不匹配
                        isMacths[i] = false;
                        break;
                    }

                    // The text ran out before the item did, so a shorter text such as "Ma" does
                    // not match "May".
                    if (textIndexs[i] >= text.Length && srcStrIndexs[i] < item.Length)
                    {
                        // 用户输入的字符比第i个字符项的字符数要少
                        isMacths[i] = false;
                        break;
                    }
                }

                if (isMacths[i])
                {
                    // 匹配
                    if (longestC == -1 || _items[i].Length > _items[longestC].Length)
                    {
                        // 与本字符串相匹配的字符串的结束位置在用户输入的最长的字符串结束位置之后
                        longestC = i;
                    }
                }
            }

            // Success is returned both when an item matched and when placeholder-led text cleared
            // the segment.
            OperationResult result = OperationResult.Success;

            //===
            if (longestC == -1)
            {
                // 用户输入的字符串和任何列表项都不匹配
                if (text.StartsWith(new String(placeholder, MinimumLength)) || text.StartsWith(new String(FilterSegment.Placeholder, MinimumLength)))
                {
                    // Nothing matched, but the text starts with MinimumLength prompt or
                    // placeholder characters, so that run is treated as an empty segment. For
                    // example, with minimum 3, "___x" clears the segment and leaves "x".
                    text = text.Substring(MinimumLength);
                    this.Clear();
                }
                else
                {
                    // The segment keeps its previous state, and the caller's text is left
                    // untouched.
                    result |= OperationResult.HasInvalid;
                }
            }
            else
            {
                // 找到一项匹配
                text = text.Substring(textIndexs[longestC]);
                // textIndexs holds how many text characters were consumed, which can differ from
                // the item length when conversion maps seeds of different lengths. The chosen item
                // is set with its event, and the caret goes to its end.
                SetSelectedindexCore(longestC, false, true);
                int end = _items[longestC].Length;
                Select(end, end);
            }

            // 返回操作结果
            return result;
        }

        public override OperationResult Insert(ref string text)
        {
            // Matching starts from the lower end of the selection, and nothing happens at or
            // beyond MaximumLength.
            int startPos = Math.Min(SelectionStart, SelectionEnd);

            if (string.IsNullOrEmpty(text) || startPos >= this.MaximumLength)
            {
                return OperationResult.Success;
            }

            // 确定哪些是有效的字符
            // final为最后确定的值
            // text并没有去除首选项中无效的字符
            bool existInvalid;
            // Match uses the current text before the caret plus the new input, returns the single
            // resolved item or an empty string, and moves startPos to where the caret belongs.
            string final = Match(ref startPos, ref text, out existInvalid);

            //1-1.无效的数据不影响结果，并且用户输入了无效的数据
            //1-2.无效的数据影响结果
            if (final == string.Empty)
            {
                // When no item is resolved and the caret is inside the current text, the input
                // fails. At or after the end, it is only reported as fine or as invalid.
                if (startPos < this.Text.Length)
                {
                    return OperationResult.Fail;
                }

                if (!existInvalid)
                {
                    //没有错误
                    return OperationResult.Success;
                }

                return OperationResult.HasInvalid;
            }

            // IndexOf finds the first equal string, so duplicate items always resolve to the lower
            // index.
            this.SetSelectedindexCore(this._items.IndexOf(final), false, true);
            this.Select(startPos, startPos);

            if (!existInvalid)
            {
                // 没有错误
                return OperationResult.Success;
            }
            return OperationResult.HasInvalid;
        }

        /// <summary>
        /// 以逐个字符的方式匹配将要插入的字符串与某一项，逐个比较，如果匹配数超过 1，则继续比较下一个字符。
        /// </summary>
        /// <param name="startPosition"> 插入的开始位置。</param>
        /// <param name="text">将要插入的文本，在此方法中不会改变；如果最后只有一项匹配，则可能返回已经去除无效开始字符的文本。</param>
        /// <param name="existInvalid">是否存在不匹配的情况。</param>
        /// <returns>如果只有一项被匹配，则返回该项；否则返回 <see cref="string.Empty"/>。</returns>
        protected virtual string Match(ref int startPosition, ref string text, out bool existInvalid)
        {
            // The candidates are the items that begin with the text already before the caret. Each
            // round, every candidate tries to consume the next input character. A candidate that
            // misses is dropped and skips that character, and a round in which nothing matches
            // flags the input invalid and skips the character for everyone. Trace with "Jan",
            // "Jun", "Jul" and input "Ju": all three pass 'J', then "Jan" drops, two remain and
            // the input ends, so "Jun" (the lower index) is returned with the caret at 2. With
            // "Jul", only "Jul" survives the 'l', so it is returned with the caret at 3.
            existInvalid = false;

            //将已经用户输入的字符串
            int currentLength = startPosition;
            string currentText = string.Empty;
            if (this._selectedIndex == -1)
            {
                // With nothing chosen, matching starts from the start of every item whatever the
                // caret position.
                currentLength = 0;
            }
            if (currentLength != 0)
            {
                currentText = this.Text.Substring(0, currentLength);
            }

            // #F005563 使用当前最后一个项目的索引，而使用当前长度的索引
            int longestIndex = -1;
            int matchCount = 0;

            // 在当前时刻（以逐字符方式匹配），对于每一项，满足匹配条件的字符数
            int[] matchCountInEveryTime = new int[_items.Count];
            // 在当前时刻（以逐字符方式匹配），对于每一项，与已匹配的字符串的长度
            int[] endPositionInEveryTime = new int[_items.Count];

            // 在当前时刻（以逐字符方式匹配），对于使用 ConvertChar 的字符串，autoConvert标志由true变为false，之后text的对应后续字符不再匹配
            bool[] shouldMatchInnext = new bool[_items.Count];

            // 初始化，默认每一项都是最后要显示的
            for (int i = 0; i < _items.Count; i++)
            {
                matchCountInEveryTime[i] = 0;
                endPositionInEveryTime[i] = currentLength;
                // The second argument is ignoreCase, so with AutoConvert on the prefix test
                // ignores case under the current culture (a null culture).
                shouldMatchInnext[i] = _items[i].StartsWith(currentText, this.AutoConvert, null);
            }

            // 如果在循环中 length 减至 0，那么不再进入下一次循环
            bool finish = false;
            while (!finish)
            {
                finish = true;

                int matchCountInCurrentTime = 0;
                // Drops decided in this round go into a copy, so every item in the round is judged
                // against the previous round's candidate set.
                bool[] shouldMatchInNextInCurTime = new bool[_items.Count];
                shouldMatchInnext.CopyTo(shouldMatchInNextInCurTime, 0);

                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    if (shouldMatchInnext[i])
                    {
                        string item = _items[i];

                        // An item already consumed past the caret still counts as a match without
                        // consuming more input.
                        if (endPositionInEveryTime[i] >= item.Length &&
                            endPositionInEveryTime[i] > startPosition)
                        {
                            matchCountInCurrentTime++;
                            longestIndex = i;
                        }
                        else if (this.JudgeIfValid(
                            item, ref endPositionInEveryTime[i], text, ref matchCountInEveryTime[i], this.AutoConvert))
                        {
                            shouldMatchInNextInCurTime[i] = true;
                            matchCountInCurrentTime++;
                            longestIndex = i;
                            if (matchCountInEveryTime[i] < text.Length)
                            {
                                finish = false;
                            }
                        }
                        else
                        {
                            shouldMatchInNextInCurTime[i] = false;
                            // On a miss, this item's input position skips the offending character,
                            // so later rounds can resume after it if the item is kept.
                            matchCountInEveryTime[i]++;
                            if (matchCountInEveryTime[i] < text.Length)
                            {
                                finish = false;
                            }
                        }
                    }
                }

                // When nothing matched, the candidate set is left unchanged, so the offending
                // character is skipped for all candidates and the input is marked invalid.
                if (matchCountInCurrentTime == 0)
                {
                    // matchCount 为 0 且之前有匹配项，则退出循环，借助返回值返回匹配项
                    // matchCount 为 0 且之前没有匹配项，结果中则存在无效的字符
                    if (matchCount == 1)
                    {
                        break;
                    }
                    else
                    {
                        existInvalid = true;
                    }
                }
                else if (matchCountInCurrentTime == 1)
                {
                    // matchCountInCurrentTime 为 1，则退出循环，借助返回值返回匹配项
                    matchCount = 1;
                    break;
                }
                else
                {
                    // matchCountInCurrentTime 大于 1，继续匹配
                    matchCount = matchCountInCurrentTime;
                    // More than one item is still possible, so only the survivors go on to the
                    // next character.
                    shouldMatchInNextInCurTime.CopyTo(shouldMatchInnext, 0);
                    continue;
                }
            }   // end while

            if (matchCount <= 0)
            {
                return String.Empty;
            }
            if (matchCount == 1)
            {
                string item = _items[longestIndex];
                // A single survivor sets the caret to its full length, and the empty loop below
                // consumes any further input characters that still match it.
                startPosition = item.Length;

                while (this.JudgeIfValid(item, ref endPositionInEveryTime[longestIndex], text, ref matchCountInEveryTime[longestIndex], this.AutoConvert))
                {
                }
            }
            else
            {
                // 找出最后一个匹配项
                for (int i = shouldMatchInnext.Length - 1; i >= 0; i--)
                {
                    // Among the survivors, the scan from last to first settles on the
                    // lowest-indexed item that is fully consumed and ends no earlier than the
                    // current choice. If none is fully consumed, the item recorded in the last
                    // round is kept.
                    if ((shouldMatchInnext[i]) && (endPositionInEveryTime[i] >= _items[i].ToString().Length) &&
                        endPositionInEveryTime[i] >= endPositionInEveryTime[longestIndex])
                    {
                        longestIndex = i;
                    }
                }

                startPosition = endPositionInEveryTime[longestIndex];
            }

            // 根据匹配结果，去除用户已输入的字符或者除去已匹配的某项中已有的字符
            if (matchCountInEveryTime[longestIndex] >= text.Length)
            {
                text = String.Empty;
            }
            else
            {
                text = text.Substring(matchCountInEveryTime[longestIndex]);
            }

            return _items[longestIndex];
        }

        public override OperationResult Replace(ref string text)
        {
            // Replacement is the same as insertion; the selected range is not removed first,
            // because Match reads the current text only up to the selection start.
            return Insert(ref text);
        }

        public override OperationResult Remove()
        {
            // A range selection clears the whole item, since part of an enum value cannot be kept.
            // A collapsed caret changes nothing.
            if (SelectionStart != SelectionEnd)
            {
                SetSelectedindexCore(-1, false, true);
                Select(0, 0);
            }
            return OperationResult.Success;
        }

        public override void Clear()
        {
            SetSelectedindexCore(-1, false, true);
            Select(0, 0);
        }

        public override object Snap()
        {
            // The package copies the list, so later edits to Items do not change the snapshot.
            return new EnumSegmentSnapPackage(this);
        }

        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);

            EnumSegmentSnapPackage package = snapPackage as EnumSegmentSnapPackage;
            if (package != null)
            {
                // Fields are restored directly after base.Revert, so no SelectedIndex
                // PropertyChanged event is raised by this step.
                _selectedIndex = package._selectedIndex;
                _items.Clear();
                _items.AddRange(package._items);
                _autoConvert = package._autoConvert;
                _inheritAutoConvert = package._inheritAutoConvert;
                _maximumLength = package._maximumLength;
                _minimumLength = package._minimumLength;
            }
        }

        #region ISetValuable Members

        public OperationResult SetValue(ref string value)
        {
            if (!this.AutoConvert)
            {
                // This is the same pass logic as SetText, but a space is used as the placeholder,
                // so leading spaces rather than prompt characters mark an empty value.
                return this.SetTextCore(ref value, ' ');
            }
            else
            {
                // 自动转换先禁用
                _autoConvert = false;
                string rawTextSetValue = value;
                OperationResult resultSetValue  = this.SetTextCore(ref rawTextSetValue,' ');
                // #F026312 重新允许自动转换
                _autoConvert = true;

                // 自动转换之前操作正常
                if (resultSetValue == OperationResult.Success)
                {
                    int oldLength = this.Length;

                    string valueSetValueConverted = value;
                    OperationResult resultSetValueConverted = SetTextCore(ref valueSetValueConverted,' ');

                    if (resultSetValueConverted == OperationResult.Success && this.Length > oldLength)
                    {
                        // 转换之后操作正常 & 长度增加 -> on24683, on24744
                        value = valueSetValueConverted;
                        return resultSetValueConverted;
                    }
                    else
                    {
                        // 转换之后操作正常 & 长度不变 -> #F024261
                        // 转换之后操作不正常（HasInvalid||Fail） -> #F004840  #F000224
                        _autoConvert = false;
                        rawTextSetValue = value;
                        resultSetValue = this.SetTextCore(ref rawTextSetValue, ' ');
                        _autoConvert = true;
                        value = rawTextSetValue;

                        return resultSetValue;
                    }
                }
                else
                {
                    return this.SetTextCore(ref value,' ');
                }
            }
        }

        /// <summary>
        /// Holds a snapshot of the segment's own fields, with its own copy of the item list.
        /// </summary>
        protected class EnumSegmentSnapPackage : AbstractSegmentSnapPackage
        {
            public int _selectedIndex;
            public List<string> _items;
            public bool _autoConvert;
            public bool _inheritAutoConvert;
            public int _minimumLength;
            public int _maximumLength;

            public EnumSegmentSnapPackage(EnumSegment segment)
                : base(segment)
            {
                this._selectedIndex = segment._selectedIndex;
                this._items = new List<string>();
                this._items.AddRange(segment._items);
                this._autoConvert = segment._autoConvert;
                this._inheritAutoConvert = segment._inheritAutoConvert;
                this._maximumLength = segment._maximumLength;
                this._minimumLength = segment._minimumLength;
            }
        }

        #endregion
    }
}
