/*
 * Stores free text in _innerText, built only from the pieces the CharacterFilter's Check accepts,
 * within a minimum length and a maximum length of at most 65535. A Placeholder character marks
 * positions that hold no accepted character; trailing placeholders are trimmed after every edit,
 * and Text shows inner ones as PromptChar and pads up to MinimumLength. SetText and SetValue
 * rebuild the whole content through SetTextCore. Insert and Replace pass the input through
 * FilterText and splice the accepted part in at the caret. Remove and Clear delete content, Status
 * rates the result as Empty, Part or Full, and Snap and Revert save and restore the fields.
 */
using System;
using System.Globalization;
using System.Text;
using GrapeCity.Win.Text.Filters;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 使用不同的过滤器对用户输入的字符进行限制，使其至少包括应用程序定义的最少的字符。
    /// </summary>
    internal class FilterSegment : AbstractSegment, IValuedSegment, IPreviewInputResultSegment
    {
        /// <summary>
        /// Marks a position inside _innerText that holds no accepted character; both Value and Text
        /// replace these marks when producing output.
        /// </summary>
        public static readonly char Placeholder;

        /// <summary>
        /// These defaults are always overwritten by the constructor.
        /// </summary>
        private int _minimumLength = 1;
        private int _maximumLength = 65535;
        private CharacterFilter _filter;

        private bool _useSystemPassword = false;
        private char _passwordChar = '\0';

        /// <summary>
        /// Trailing Placeholder characters are trimmed after each edit made in this class, so its
        /// length is the count of stored positions up to the last real character.
        /// </summary>
        protected StringBuilder _innerText = new StringBuilder();

        private bool _inheritAutoConvert = true;

        /// <summary>
        /// 使用指定的最小长度、最大长度、过滤器初始化 <see cref="FilterSegment"/> 类的新实例。
        /// </summary>
        public FilterSegment(int minLength, int maxLength, CharacterFilter filter)
        {
            // Checks run in order: negative bounds, minimum above maximum, maximum above 65535,
            // then a null filter. For example, (5, 3, filter) throws ArgumentException.
            if (minLength < 0)
            {
                throw new ArgumentOutOfRangeException("minLength", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "minLength", minLength.ToString(), 0));
            }
            if (maxLength < 0)
            {
                throw new ArgumentOutOfRangeException("maxLength", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "maxLength", maxLength.ToString(), 0));
            }
            
            if (minLength > maxLength)
            {
                throw new ArgumentException(SR.GetString("FilterSegment.FilterSegment"));
            }
            
            if (maxLength > UInt16.MaxValue)
            {
                throw new ArgumentOutOfRangeException("maxLength", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "maxLength", maxLength.ToString(), UInt16.MaxValue));
            }
            
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            _minimumLength = minLength;
            _maximumLength = maxLength;
            _filter = filter;
        }

        /// <summary>
        /// 获取或设置最小长度，并使输入值至少包含该长度的字符数。
        /// </summary>
        /// <value>
        /// 段最少输入字符数。默认值为 1。
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="value"/> 的值小于 0。</para>-或-
        /// <para><paramref name="value"/> 的值大于 <see cref="MaxLength"/>。</para>
        /// </exception>
        public int MinLength
        {
            get { return _minimumLength; }
            set
            {
                // Changing the minimum does not touch the stored text; shorter content simply
                // reports Empty or Part.
                if (value < 0 || value > MaxLength)
                {
                    throw new ArgumentOutOfRangeException("MinLength", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinLength", value.ToString(), 0, MaxLength));
                }

                if (_minimumLength != value)
                {
                    _minimumLength = value;
                }
            }
        }

        /// <summary>
        /// 获取或设置最大长度，并使输入值至多包含该长度的字符数。
        /// </summary>
        /// <value>
        /// 段最大输入字符数（不能大于 <see cref="System.UInt16.MaxValue"/>）。默认值为 <see cref="System.UInt16.MaxValue"/>。
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="value"/> 的值小于 <see cref="MinLength"/>。</para>-或-
        /// <para><paramref name="value"/> 的值大于 <see cref="System.UInt16.MaxValue"/>。</para>
        /// </exception>
        public int MaxLength
        {
        	get { return _maximumLength; }
        	set {
                // The maximum can never drop below MinLength, so the two bounds stay ordered.
                if (value < MinLength || value > UInt16.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("MaxLength", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxLength", value.ToString(), MinLength, UInt16.MaxValue));
                }
        	    
                if (_maximumLength != value)
                {
                    _maximumLength = value;
                    
                    if (_innerText.Length > value)
                    {
                        // Shrinking the maximum cuts the content, for example "ABCDE" with maximum
                        // 3 becomes "ABC". Placeholders exposed at the new end are trimmed, and
                        // the caret is clamped.
                        _innerText = new StringBuilder(_innerText.ToString().Substring(0, value).TrimEnd(Placeholder));
                        
                        int s = Math.Min(SelectionStart, Length);
                        int e = Math.Min(SelectionEnd, Length);
                        Select(s, e);
                    }
                }
        	}
        }

        /// <summary>
        /// 获取或设置过滤器。
        /// </summary>
        /// <value>新的过滤器。</value>
        /// <exception cref="System.ArgumentNullException"><paramref name="value"/>为空。</exception>
        public CharacterFilter Filter
        {
            get { return _filter; }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                
                // Assigning the same instance changes nothing.
                if (!object.ReferenceEquals(_filter, value))
                {
                    // The new filter takes over the old AutoConvert value, and the content is
                    // cleared because it may not satisfy the new filter.
                    value.AutoConvert = _filter.AutoConvert;
                    _filter = value;

                    _innerText = new StringBuilder();
                    Select(0, 0);
                }
            }
        }

        /// <summary>
        /// 获取或设置一个值，用于指示是否允许对输入字符进行自动转换操作。
        /// </summary>
        /// <value>
        /// 是否允许自动转换输入字符，如果输入的字符可以转换（例如输入全角空格可以将其自动转换成半角空格），
        /// 则为 true，否则为 false。默认为 true。
        /// </value>
        public override bool AutoConvert
        {
            // The setting lives on the filter object, which is why Filter copies it across and
            // Snap records it separately.
            get { return _filter.AutoConvert; }
            set 
            {
                if (_inheritAutoConvert)
                {
                    //#F019241 true -> false, on 23649, 23666
                    _filter.AutoConvert = value;
                }
            }
        }

        public bool InheritAutoConvert
        {
            get { return _inheritAutoConvert; }
            set { _inheritAutoConvert = value; }
        }

        /// <summary>
        /// 获取段的值。
        /// </summary>
        /// <value>
        /// 取得当前段的值。
        /// </value>
        /// <remarks>当用户输入了不符合某过滤器的条件的输入时，该段中存储的值为占位符，
        /// 值被定义为 <see cref="FilterSegment.Placeholder"/>，如果最终值中的字符都符合过滤器的条件，
        /// <see cref="FilterSegment.Value"/> 属性的返回值将不包含占位符。</remarks>
        public string Value
        {
            // Trailing placeholders are dropped and inner ones become spaces; for example, A,
            // Placeholder, B, Placeholder gives "A B".
            get { return _innerText.ToString().TrimEnd(Placeholder).Replace(Placeholder, ' '); }
        }

        /// <summary>
        /// 获取或设置输入的字符是否显示为 PasswordChar 属性指定的字符。
        /// </summary>
        /// <value>
        /// 如果要将输入字符显示为 PasswordChar 属性指定的字符，为 true；否则为 false。
        /// </value>
        internal bool UseSystemPasswordChar
        {
            get { return _useSystemPassword; }
            set { _useSystemPassword = value; }
        }
        
        /// <summary>
        /// 获取或设置用户输入的文本框中用指定的字符屏蔽值。
        /// </summary>
        /// <value>
        /// 用于掩盖密码的字符。默认值是空字符 ('\0')，这意味着该属性未设置，不隐藏密码。 
        /// </value>
        internal char PasswordChar
        {
            get { return _passwordChar; }
            set
            {
                if (value != _passwordChar)
                {
                    _passwordChar = value;
                }
            }
        }

        /// <summary>
        /// 获取段的内部存储。
        /// </summary>
        /// <value>
        /// 内部存储。
        /// </value>
        /// <remarks>段的实际值存储在被定义为一个 <see cref="StringBuilder"/> 对象内。
        /// 为了更好的获取和更新段的内部存储，增设此属性，以避免访问 <see cref="Text"/> 属性带来的额外操作。
        /// 当用户成功的输入符合过滤器条件的字符串时，字符串随即保存在内部存储中。</remarks>
        internal StringBuilder InnerText
        {
            get { return _innerText; }
        }

        #region 方法
        /// <summary>
        /// 向段中输入新的输入数据，并返回操作成功或者失败的结果。
        /// </summary>
        /// <param name="text">要输入的字符串数据。</param>
        /// <param name="placeholder">用字符串占位时使用的字符。</param>
        /// <returns>操作成功或者失败。</returns>
        protected OperationResult SetTextCore(ref string text, char placeholder)
        {
            // 两种情况返回成功
            // 1. 传入的 text 为 null 或者 string.Empty, 此时会清除段的内部存储
            // 2. 用户输入了合法的数据
            //
            // 两种情况返回失败
            // 1. 没有输入合法数据，并且传入数据不为 null 和 string.Empty
            // 2. 传入数据长度大于段的 MaximumLength
            // ps. 如果用户已经输入了合法数据，成功注入，但是传入数据仍然有剩余，则返回成功

            if (string.IsNullOrEmpty(text))
            {
                // Empty input clears the segment and counts as success.
                _innerText = new StringBuilder();
                Select(0, 0);
                return OperationResult.Success; 
            }

            // Filter.Check consumes accepted pieces from index and the result is built in sb until
            // MaximumLength. A rejected prompt or Placeholder character is stored as Placeholder
            // when room allows. Any other rejected character stops the pass if MinimumLength is
            // already met, and otherwise wipes the segment with HasInvalid. For example, with
            // minimum 2, "AB?" stores "AB" and leaves "?" in text, while "A?" clears the segment.
            int index = 0;
            StringBuilder sb = new StringBuilder();
            while(index < text.Length && sb.Length < MaximumLength)
            {
                // 这个输入要符合过滤器
                string match = Filter.Check(text, ref index);
                if (!string.IsNullOrEmpty(match))
                {
                    //如果比最大长度超出，则停止处理
                    if (sb.Length + match.Length > MaximumLength)
                    {
                        break;
                    }
                    
                    sb.Append(match);
                }
                else
                {
                    // 如果是占位符的时候特殊处理
                    // #F023089 split the raw text which includes Placeholder into two parts separated by Placeholder.
                    if (text[index] == placeholder || text[index] == Placeholder)
                    {
                        // A placeholder is stored only while it still fits within MaximumLength.
                        if (sb.Length + 1 <= MaximumLength)
                        {
                            // #F023089 可以允许当前输入的Placeholder字符，认为是正确的。
                            // #F001762 不能允许超出最大长度的Placeholder字符。
                            sb.Append(Placeholder);
                            index++;
                            continue;
                        }
                    }

                    //如果还剩下所有的存储不够则停止之后的处理.
                    if (sb.Length >= MinimumLength)
                    {
                        // Enough characters are stored, so the rejected character and everything
                        // after it stay in text for the caller.
                        break;
                    }
                        
                    //继续处理将传入字符不合法
                    _innerText = new StringBuilder();
                    Select(0, 0);
                    return OperationResult.HasInvalid;
                }
            }

            //去掉前面不能显示的部分
            text = text.Remove(0, index);

            // 把输入内容从左边清理掉非法字符，根据规范得右边不应该存在非法字符
            _innerText = new StringBuilder(sb.ToString().TrimEnd(Placeholder));
            // The caret goes after the stored content, following the trim of trailing
            // placeholders.
            Select(_innerText.Length, _innerText.Length);

            return OperationResult.Success;
        }

        /// <summary>
        /// 指示 FilterSegment 对象是否使用了用于显示密码输入的字符。
        /// </summary>
        /// <returns>如果 FilterSegment 对象是使用了用于显示密码输入的字符，则为 true；否则为false。默认值为 false。</returns>
        internal bool UsePassword()
        {
            // Either the system password flag or any non-null PasswordChar counts as password use.
            if (this.UseSystemPasswordChar ||//#F024142
                this.PasswordChar != '\0')
            {
                return true;
            }
            return false;
        }
        #endregion 

        #region implement Segment
        /// <summary>
        /// 段所能接受字符数的最小值（即 <see cref="MinLength"/>）。
        /// </summary>
        /// <value>段所能接受字符数的最小值。</value>
        public override int MinimumLength
        {
            get { return _minimumLength; }
        }

        /// <summary>
        /// 段所能接受字符数的最大值（即 <see cref="MaxLength"/>）。
        /// </summary>
        /// <value>段所能接受字符数的最大值。</value>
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
            get { return _innerText.Length; }
        }

        /// <summary>
        /// 段状态。
        /// </summary>
        /// <value>
        /// 所能取得的状态是 SegmentStatus.Empty、SegmentStatus.Part 和 SegmentStatus.Full 其中之一，
        /// 取决于当前输入的值的长度和构成。
        /// </value>
        public override SegmentStatus Status
        {
            get
            {
                // With minimum 3, "" is Empty and "AB" is Part. Content with a Placeholder, such
                // as A, Placeholder, C, is Part. "ABC" is Full. With minimum 0, empty content is
                // Full.
                int length = _innerText.Length;
                if (length < MinimumLength)
                {
                    if (length == 0)
                    {
                        // 当前输入长度为 0，则状态 Empty
                        return SegmentStatus.Empty;
                    }
                    else
                    {
                        // 当前输入长度小于 MinimumLength 但是大于 0，则状态 Part
                        return SegmentStatus.Part;
                    }
                }
                else
                {
                    // 当前输入长度没有小于 MinimumLength，并且有占位符，则状态 part
                    if (_innerText.ToString().IndexOf(Placeholder) >= 0)
                    {
                        return SegmentStatus.Part;
                    }
                    else
                    {
                        // 当前输入长度没有小于 MinimumLength，而且没有占位符，则状态为 Full
                        return SegmentStatus.Full;
                    }
                }
            }
        }

        /// <summary>
        /// 获取文本框中所选的字符或者文本。
        /// </summary>
        /// <returns>文本框中所选的字符或者文本。</returns>
        public override string GetSelectedTextExcludePromptChar()
        {
            // The selection is clamped to the stored length and placeholders are dropped. For
            // example, with "AB" and a selection from 1 to 5, the length becomes min(4, 1) = 1 and
            // the result is "B". A start past the content gives a negative length and an empty
            // result.
            string currentText = _innerText.ToString();

            if (!String.IsNullOrEmpty(currentText))
            {
                int startPosition = Math.Min(SelectionStart, SelectionEnd);
                int selectLength = Math.Abs(SelectionStart - SelectionEnd);
                selectLength = Math.Min(selectLength, CurrentLength - startPosition);

                if (selectLength > 0)
                {
                    currentText = currentText.Substring(startPosition, selectLength);

                    //去除占位标记
                    StringBuilder returnStrBuilder = new StringBuilder();
                    for (int i = 0; i < currentText.Length; i++)
                    {
                        char c = currentText[i];

                        if (c != Placeholder)
                        {
                            returnStrBuilder.Append(c);
                        }
                    }

                    return returnStrBuilder.ToString();
                }
            }

            return String.Empty;
        }

        #region ISelectionEditable Members

        /// <summary>
        /// 获取用户输入的字符串。
        /// </summary>
        /// <returns>用户输入的字符串。</returns>
        internal virtual String GetUserInputString()
        {
            // This returns the raw stored text, Placeholder characters included, unlike Value and
            // Text.
            string str = _innerText.ToString();

            if (!String.IsNullOrEmpty(str))
            {
                return str;//#F016841
            }

            return String.Empty;
        }

        #endregion // ITextBoxEditable Members

        #region "IPlugInput Members"
        /// <summary>
        /// 获取经段的 ShowPromptChar 和 Policies 属性的值调整后的文本框的内容。
        /// </summary>
        public override string Text
        {
            // Inner placeholders are shown as PromptChar after the trailing ones are dropped.
            get
            {
                // 得到可能是用占位符填充的文本
                string currentText = _innerText.ToString().TrimEnd(Placeholder).Replace(Placeholder, this.PromptChar);

                // 是否显示占位符
                if (ShowPromptChar)
                {
                    return currentText.PadRight(MinimumLength, this.PromptChar);
                }

                return currentText;
            }
        }

        public override OperationResult SetText(ref string text)
        {
            // PromptChar characters in the input are taken as placeholders, so text read from Text
            // can be set back.
            return SetTextCore(ref text, PromptChar);
        }

        /// <summary>
        /// 向段中输入新的输入数据，并返回操作成功或者失败的结果。
        /// </summary>
        /// <param name="text">要输入的字符串数据。</param>
        /// <returns>操作成功或失败，以 <see cref="OperationResult"/> 枚举表示。</returns>
        public override OperationResult Insert(ref string text)
        {
            // Insert 的逻辑为：先查看是否满足条件，如果不满足则只做该做的操作，如果满足条件，则做完该做的操作之后（包括转换），再把剩余的放回去

            // 此时位置记录的是 text 在没有处理之前的开始位置
            int position = SelectionEnd;
            
            // 允许首先满足不修改原来值而读取内存中的属性值的做法 

            //  0. 字符串中没有要输入的字符(包括空和null), 仍算成功
            //  1. MaximumLength 等于0, 仍算成功};
            //  2. 插入的位置比最大值还要大，算成功
            if (string.IsNullOrEmpty(text) || position >= MaximumLength)
            {
                // Empty input or a caret at or past MaximumLength is a no-op that succeeds.
                return OperationResult.Success;
            }
            
            // The input is filtered starting from the caret. The stored text is padded with
            // Placeholder up to MinimumLength so a caret beyond the content still has a position,
            // then the accepted part is inserted and the result cut to MaximumLength. For example,
            // with minimum 4, content "AB", caret 3 and input "X": "AB" plus two placeholders
            // becomes A, B, Placeholder, X, Placeholder, which is trimmed to A, B, Placeholder, X
            // with the caret at 4.
            OperationResult result = OperationResult.Success;
            int textIndex = 0;
            bool hasInvalid = false;

            string inputStream = FilterText(ref text, out textIndex, out hasInvalid);

            //如果过滤后的数据中包含无效字符
            if (hasInvalid)
            {
                result |= OperationResult.HasInvalid;
            }

            //如果在达到最小值并且第一个字符就匹配，则表示不对
            if (string.IsNullOrEmpty(inputStream))
            {
                // When nothing was accepted, a caret at or after the end of the content is treated
                // as fine: the rejected characters are consumed and only HasInvalid, if set, is
                // reported. A caret inside the content returns Fail and leaves text untouched.
                if (position >= Math.Max(this.Text.Length, MinimumLength))
                {
                    text = text.Remove(0, textIndex);
                    return result;
                }

                return OperationResult.Fail;
            }

            //去除已经处理过的输入数据
            text = text.Remove(0, textIndex);

            //要插入的内容部分(内容中的占位符已经被去掉)
            StringBuilder sb = new StringBuilder(_innerText.ToString());

            //把占位符加到段内部存储的部分，以实现原来位置的移动
            sb = new StringBuilder(sb.ToString().PadRight(MinimumLength, Placeholder));

            //插入处理过的数据       
            sb.Insert(position, inputStream);

            //把处理后的数据保存到段中
            string tempText = sb.ToString();
            if (tempText.Length > MaximumLength)
            {
                // Insertion pushes later characters right, and anything beyond MaximumLength is
                // dropped.
                tempText = tempText.Substring(0, MaximumLength);
            }

            _innerText = new StringBuilder(tempText.TrimEnd(Placeholder));

            //把下一个输入的位置移动到正确的位置上
            Select((position + inputStream.Length), (position + inputStream.Length));

            return result;
        }

        /// <summary>
        /// 通过过滤器过滤文字，得到匹配的输入流
        /// </summary>
        /// <param name="text">将要检查的字符串数据</param>
        /// <param name="textIndex">已处理到的位置</param>
        /// <param name="hasInvalid">是否包含无效的字符</param>
        protected virtual string FilterText(ref string text, out int textIndex, out bool hasInvalid)
        {
            // 当前值的长度
            textIndex = 0;
            // Each accepted piece is appended until the caret plus the accepted count reaches
            // MaximumLength; any overshoot goes back into text at textIndex. For example, with
            // maximum 5, caret 3 and piece "XYZ", "XY" is kept and "Z" is returned. A rejected
            // character ends the scan when the caret is at the end of the content and
            // MinimumLength is reached, or when the maximum is reached. Otherwise it sets
            // hasInvalid and is skipped.
            hasInvalid = false;

            if (string.IsNullOrEmpty(text))
            {
                return String.Empty;
            }

            //#F020831 插入操作不会从段的开始添加数据，因此必须获取段的开始位置上当前的*前*方字符串数据的结尾位置
            int position = SelectionEnd;

            string inputStream = string.Empty;
            
            while (textIndex < text.Length)
            {
                // 这个输入要符合过滤器
                string match = Filter.Check(text, ref textIndex);
                        
                if (!string.IsNullOrEmpty(match))
                {
                    // 符合
                    inputStream += match;

                    //正好处理完可接受数据。
                    if (position + inputStream.Length == MaximumLength)
                    {
                        break;
                    }

                    //如果超出最大长度则跳出循环。
                    else if (position + inputStream.Length > MaximumLength)
                    {
                        string over = inputStream.Substring(MaximumLength - position);
                        text = text.Insert(textIndex, over);
                        inputStream = inputStream.Substring(0, MaximumLength - position);
                        break;
                    }

                    continue;
                }
                
                // 当前段已经达到最小值并且是否在当前段的末尾。
                // Insert等于内部存储的长度可以表示其在尾部。
                bool isEnd = (position >= _innerText.Length);
                
                // 能存储至少一个字符或者达到了最大值
                if ((position + inputStream.Length >= MinimumLength && isEnd) || 
                    (position + inputStream.Length >= MaximumLength))
                {
                    break;
                }

                // 记录输入错误
                hasInvalid = true;

                // Skipping by text element lets a surrogate pair or a combining sequence that the
                // filter rejects be skipped as a single unit instead of being split.
                string element = StringInfo.GetNextTextElement(text, textIndex);
                if (String.IsNullOrEmpty(element))
                {
                    textIndex = textIndex + 1;
                }
                else // 增加不受FILTER支持的组合文字 字符处理
                {
                    textIndex = textIndex + element.Length;
                }
            }

            return inputStream;
        }

        /// <summary>
        /// 向段中替换新的数据。
        /// </summary>
        /// <param name="text">要输入的字符串数据</param>
        /// <returns>操作成功或失败，以 <see cref="OperationResult"/> 枚举表示</returns>
        public override OperationResult Replace(ref string text)
        {
            // 替换的逻辑为：先删除选定的部分，然后按照插入逻辑插入

            OperationResult result = OperationResult.Success;

            // Remove collapses the caret to this lower end, so the SelectionEnd that FilterText
            // reads afterwards equals position. Remove in this class always returns Success, so
            // the Fail check only matters for overrides.
            int position = SelectionStart <= SelectionEnd ? SelectionStart : SelectionEnd;
            result |= Remove();
            if ((result & OperationResult.Fail) == OperationResult.Fail)
            {
                return result;
            }

            // 允许首先满足不修改原来值而读取内存中的属性值的做法 

            //  0. 字符串中没有要输入的字符(包括空和null), 仍算成功
            //  1. MaximumLength 等于0, 仍算成功};
            //  2. 插入的位置比最大值还要大，算成功
            if (string.IsNullOrEmpty(text) || position >= MaximumLength)
            {
                return result;
            }

            // 剩余长度要满足至少可以插入一个字符，否则返回失败

            int textIndex = 0;
            bool hasInvalid = false;

            // From here on the steps are the same as in Insert, starting from the start of the
            // removed range.
            string inputStream = FilterText(ref text, out textIndex, out hasInvalid);

            //如果过滤后的数据中包含无效字符
            if (hasInvalid)
            {
                result |= OperationResult.HasInvalid;
            }

            //如果在达到最小值并且第一个字符就匹配，则表示不对
            if (string.IsNullOrEmpty(inputStream))
            {
                if (position >= Math.Max(this.Text.Length, MinimumLength))
                {
                    text = text.Remove(0, textIndex);
                    return result;
                }
                return OperationResult.Fail;
            }

            //去除已经处理过的输入数据
            text = text.Remove(0, textIndex);

            //要插入的内容部分(内容中的占位符已经被去掉)
            StringBuilder sb = new StringBuilder(_innerText.ToString());

            //把占位符加到段内部存储的部分，以实现原来位置的移动
            sb = new StringBuilder(sb.ToString().PadRight(MinimumLength, Placeholder));

            //插入处理过的数据, 不会覆盖占位符
            sb.Insert(position, inputStream);

            //把处理后的数据保存到段中
            string tempText = sb.ToString();
            if (tempText.Length > MaximumLength)
            {
                tempText = tempText.Substring(0, MaximumLength);
            }

            // Trailing placeholders are trimmed after the splice so the stored-length invariant
            // holds.
            _innerText = new StringBuilder(tempText.TrimEnd(Placeholder));

            //把下一个输入的位置移动到正确的位置上
            Select((position + inputStream.Length), (position + inputStream.Length));

            return result;
        }

        /// <summary>
        /// 删除当前选定的数据。
        /// </summary>
        /// <returns>操作成功或失败，以 <see cref="OperationResult"/> 枚举表示</returns>
        public override OperationResult Remove()
        {
            // The range is clamped to the stored text and trailing placeholders are trimmed
            // afterwards. A collapsed selection, or one starting past the content, only moves the
            // caret.
            int startPosition = Math.Min(SelectionStart, SelectionEnd);
            int selectLength = Math.Abs(SelectionStart - SelectionEnd);

            //删除数据
            if (selectLength > 0 && startPosition < _innerText.Length)
            {
                string text = _innerText.ToString().Remove(
                    startPosition,
                    Math.Min(selectLength, _innerText.Length - startPosition));

                // Remove the placeholders at the tail of each segment.
                _innerText = new StringBuilder(
                    text.TrimEnd(Placeholder));
            }

            Select(startPosition, startPosition);

            return OperationResult.Success;
        }

        /// <summary>
        /// 清空段中输入的数据。
        /// </summary>
        public override void Clear()
        {
            _innerText = new StringBuilder();
            Select(0, 0);
        }

        public override object Snap()
        {
            // The package shares the filter instance and records its AutoConvert value, which
            // Revert writes back onto it.
            return new FilterSegmentSnapPackage(this);
        }

        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);

            FilterSegmentSnapPackage package = snapPackage as FilterSegmentSnapPackage;
            if (package != null)
            {
                _minimumLength = package._minimumLength;
                _maximumLength = package._maximumLength;
                _filter = package._filter;
                // The saved string is turned into a new builder, so the snapshot can be reverted
                // more than once.
                _innerText = new StringBuilder(package._innerText);
                _filter.AutoConvert = package._autoConvert;
                _inheritAutoConvert = package._inheritAutoConvert;
                _passwordChar = package._passwordChar;
                _useSystemPassword = package._useSystemPassword;
            }
        }

        /// <summary>
        /// Holds a snapshot of the segment's fields, with the content stored as a string.
        /// </summary>
        protected class FilterSegmentSnapPackage : AbstractSegmentSnapPackage
        {
            public CharacterFilter _filter;
            public string _innerText;
            public int _minimumLength;
            public int _maximumLength;
            public bool _autoConvert;
            public bool _inheritAutoConvert;
            public char _passwordChar;
            public bool _useSystemPassword;

            public FilterSegmentSnapPackage(FilterSegment segment)
                : base(segment)
            {
                _filter = segment._filter;
                _autoConvert = segment._filter.AutoConvert;
                _innerText = segment._innerText.ToString();
                _minimumLength = segment._minimumLength;
                _maximumLength = segment._maximumLength;
                _inheritAutoConvert = segment._inheritAutoConvert;
                _passwordChar = segment._passwordChar;
                _useSystemPassword = segment._useSystemPassword;
            }
        }
        #endregion

        #endregion

        #region ISetValuable Members

        /// <summary>
        /// A space works as the placeholder here, so spaces the filter rejects are stored as
        /// Placeholder and come back as spaces from Value.
        /// </summary>
        public OperationResult SetValue(ref string value)
        {
            // The same as SetText, just without prompt char.
            return this.SetTextCore(ref value, ' ');
        }

        #endregion

        #region IGetPreviewTextAble Members

        public string GetInputConversionResultPreview(string inputStream)
        {
            // SEGMENT 插入之前预览操作
            int index = 0;
            bool hasInvalid = false;

            // FilterText only alters the local copy of inputStream, so the segment's content is
            // unchanged. The preview still depends on the current caret, and hasInvalid is
            // discarded.
            string inputResult = FilterText(ref inputStream, out index, out hasInvalid);

            return inputResult;
        }

        #endregion
    }
}
