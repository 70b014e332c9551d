/*
 * Describes one edit as a span to replace, given by start and length, together with the text that
 * replaces it. Differ derives such an edit from a before and an after string by trimming their
 * common prefix and suffix. IsEmpty and IsEmptyAll tell whether edits change anything. Text is
 * kept non-null because both the constructor and the setter turn null into an empty string.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.Framework.Views.Controls.Documents
{
    /// <summary>
    /// 描述文档中的文本将要改变，该结构类型包含的信息。
    /// </summary>
    /// <remarks>
    /// 文本范围由<see cref="TextRange.Start"/>和<see cref="TextRange.Length"/>字段描述，
    /// 这两个字段都不能为负。在使用前可以调用<see cref="TextRange.Normalize(TextRange)"/>方法，
    /// 使Range的值变为正值。
    /// <para><see cref="TextRange.Length"/>可以Range包含的字数，相反，
    /// <see cref="TextRange.Start"/>和<see cref="TextRange.End"/>属性用来
    /// 描述范围大小，它们是负数的Range无意义。
    /// </para>
    /// <para>若<see cref="TextRange.Length"/>为0， 则表示为插入点，插入点在文本中的位置由<see cref="TextRange.Start"/>描述。</para>
    /// <para>该类的两个方法比较实用，一是<see cref="TextRange.IntersectsWith(TextRange)"/>, 
    /// 用于判断两个Range是否相交，二是<see cref="TextRange.Intersect(TextRange, TextRange)"/>，
    /// 用于计算两个Range的交集。</para>
    /// </remarks>
    [Serializable]
    [DebuggerDisplay("Start={_start}, Length={_length}, Text={_text}")]
    internal struct TextChanging
    {
        private int _start;
        private int _length;
        private string _text;

        /// <summary>
        /// 一个没有任何意义的事件。
        /// </summary>
        public static readonly TextChanging Empty
            = new TextChanging(0, 0, string.Empty);

        /// <summary>
        /// 构造函数，使用将要改变的文本初始<see cref="TextChanging"/>。
        /// </summary>
        /// <param name="start">变化开始位置。</param>
        /// <param name="length">变化涉及到的文本长度。</param>
        /// <param name="newText">新的文本，若为<b>null</b>， 则视为<see cref="String.Empty"/>。</param>
        public TextChanging(int start, int length, string newText)
        {
            _start = start;
            _length = length;
            _text = (newText == null) ? string.Empty : newText;
        }

        /// <summary>
        /// 构造函数，使用将要改变的文本初始<see cref="TextChanging"/>。
        /// </summary>
        /// <param name="range">变化发生的文本位置。</param>
        /// <param name="newText">新的文本，若为<b>null</b>， 则视为<see cref="String.Empty"/>。</param>
        public TextChanging(TextRange range, string newText) : this(range.Start, range.Length, newText)
        {
        }

        /// <summary>
        /// 获取改变的文本的开始位置。
        /// </summary>
        public int Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }

        /// <summary>
        /// 获取改变的文本的长度。
        /// </summary>
        public int Length
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
            }
        }

        /// <summary>
        /// 获取文本改变的范围。
        /// </summary>
        public TextRange Range
        {
            get
            {
                // A new TextRange is built on each read; since it is a struct, changing the
                // returned value does not alter this instance.
                return new TextRange(Start, Length);
            }
            set
            {
                // Only start and length are copied; the replacement text is left as it was.
                Start = value.Start;
                Length = value.Length;
            }
        }

        /// <summary>
        /// 获取改变的后的文本。
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// 一个空的状态， 判断<see cref="Length"/>和<see cref="Text"/>是否都为空， 是则返回true，否则返回false。
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // A zero-length span with no new text replaces nothing with nothing, so whatever
                // Start holds, applying it changes nothing.
                return (_length == 0) && (_text == string.Empty);
            }
        }

        /// <summary>
        /// 判断两个字符串是否不同，通常是文本修改前和修改后的文本比较。
        /// 该方法给出应修改范围。
        /// </summary>
        /// <param name="oldText">原文本，用于返回<see cref="TextRange"/></param>
        /// <param name="newText">新的文本，用于返回<see cref="Text"/></param>
        /// <returns>两个文本比较的结果。</returns>
        public static TextChanging Differ(string oldText, string newText)
        {
            if (oldText == null) oldText = string.Empty;
            if (newText == null) newText = string.Empty;
            // Null inputs are treated as empty, and equal strings give Empty without scanning.
            if (oldText == newText) return TextChanging.Empty;

            int oldLen = oldText.Length, newLen = newText.Length, i;
            int diffStart, diffEndOfOld, diffEndOfNew;
            // Both scans are bounded by the shorter length, so no index runs past either string.
            int compareLen = (oldLen > newLen) ? newLen : oldLen;
            // 从头部查找第一个不同的字符
            for (diffStart = 0;
                diffStart < compareLen && oldText[diffStart] == newText[diffStart];
                diffStart++) ;
            // 从尾部查找第一个不同的字符
            for (i = 0; i < compareLen - diffStart &&
                        oldText[oldLen - i - 1] == newText[newLen - i - 1]; i++);
            // The suffix scan stops at compareLen - diffStart, so it never overlaps the matched
            // prefix. Example: for "abcde" to "abXde" the prefix ends at 2 and two trailing
            // characters match, giving Start 2, Length 1, Text "X". For "aa" to "aaa" the prefix
            // covers 2 characters and the suffix scan runs zero times, giving an insertion at 2
            // with Length 0 and Text "a".
            diffEndOfOld = oldLen - i;
            diffEndOfNew = newLen - i;
            return new TextChanging(diffStart, diffEndOfOld - diffStart,
                newText.Substring(diffStart, diffEndOfNew - diffStart));
        }

        /// <summary>
        /// 是否全为空值。
        /// </summary>
        /// <param name="changingItems">变化值列表，若<b>null</b>或为空，返回<b>true</b>。</param>
        /// <returns>指示是否全为空，<b>true</b>或<b>false</b>。</returns>
        public static bool IsEmptyAll(params TextChanging[] changingItems)
        {
            // A null array, or one with no items, counts as all empty; the first non-empty item
            // ends the scan with false.
            if (changingItems == null)
            {
                return true;
            }

            for (int i = 0; i < changingItems.Length; i++)
            {
                if (!changingItems[i].IsEmpty)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
