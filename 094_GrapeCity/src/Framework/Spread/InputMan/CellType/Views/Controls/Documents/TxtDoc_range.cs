/*
 * Defines the text-edit value types used by the document: TextChanging describes one edit as a
 * start, a replaced length and new text. TextRange is a start/length span with normalising,
 * intersection and union helpers. TextChangingEventArgs carries a proposed result string and
 * whether the change can be cancelled. Differ derives a TextChanging by trimming the common prefix
 * and suffix of two strings.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Documents
{
    using System;

    /// <summary>
    /// Adds the proposed resulting text and a cancellable flag to CancelEventArgs. The
    /// parameterless form has an empty result and is cancellable.
    /// </summary>
    internal class TextChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        private readonly string _result;
        private readonly bool _canBeCanceled;
        public TextChangingEventArgs()
        {
            this._result = string.Empty;
            this._canBeCanceled = true;
        }

        public TextChangingEventArgs(string result, bool canBeCanceled)
        {
            // A null result is stored as an empty string, so Result never returns null.
            this._result = result == null ? string.Empty : result;
            this._canBeCanceled = canBeCanceled;
        }

        /// <summary>
        /// Gets the resulting text.
        /// </summary>
        public string Result
        {
            get { return this._result; }
        }

        public bool CanBeCanceled
        {
            get { return this._canBeCanceled; }
        }

    }

    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Start={_start}, Length={_length}, Text={_text}")]
    internal struct TextChanging
    {
        /// <summary>
        /// A zero-length edit with empty text, which is what IsEmpty tests for.
        /// </summary>
        public static readonly TextChanging Empty = new TextChanging(0, 0, string.Empty);

        private int _start;
        private int _length;
        private string _text;

        public TextChanging(int start, int length, string text)
        {
            this._start = start;
            this._length = length;
            // Null text becomes empty here and in the Text setter, but a default(TextChanging)
            // still holds null.
            this._text = text == null ? string.Empty : text;
        }

        public TextChanging(TextRange range, string text)
            : this(range.Start, range.Length, text)
        {
        }

        public int Start
        {
            get { return this._start; }
            set { this._start = value; }
        }

        public int Length
        {
            get { return this._length; }
            set { this._length = value; }
        }

        public TextRange Range
        {
            get { return new TextRange(this.Start, this.Length); }
            set { this.Start = value.Start; this.Length = value.Length; }
        }

        public string Text
        {
            get { return this._text; }
            set { this._text = value == null ? string.Empty : value; }
        }

        public bool IsEmpty
        {
            // The string comparison uses value equality, so any zero-length text counts as empty.
            get { return this._length == 0 && this._text == string.Empty; }
        }

        /// <summary>
        /// Example: "abcde" to "abXde": the prefix match stops at 2, the suffix match counts 2, so
        /// the result is (2, 1, "X"). For "abc" to "abbc": prefix 2, suffix 1, so the result is (2,
        /// 0, "b"), a pure insert.
        /// </summary>
        public static TextChanging Differ(string oldString, string newString)
        {
            if (oldString == null)
                oldString = string.Empty;
            if (newString == null)
                newString = string.Empty;
            if (oldString == newString)
                return Empty;

            int firstDifferStart = 0;
            int newStringLength = newString.Length;
            int oldStringLength = oldString.Length;
            int shortStringLength = oldStringLength > newStringLength ?
                newStringLength : oldStringLength;

            // 从起始点开始比较两个字符串，直至不相等
            for (firstDifferStart = 0; firstDifferStart < shortStringLength;
                firstDifferStart++)
            {
                if (oldString[firstDifferStart] != newString[firstDifferStart])
                    break;
            }

            int lastDifferLength = 0;

            // 从结束点往回比较，直至 newString 的索引位置比 oldString 的索引位置还要小，
            // 或者两个索引位置的字符不相等
            for (lastDifferLength = 0;
                lastDifferLength < shortStringLength - firstDifferStart;
                lastDifferLength++)
            {

                if (oldString[oldStringLength - lastDifferLength - 1] !=
                    newString[newStringLength - lastDifferLength - 1])
                    break;
            }

            // 计算 newString 中的差异处，是插入还是修改，还是删除

            int newStringEnd = newStringLength - lastDifferLength;
            int oldStringEnd = oldStringLength - lastDifferLength;
            // Length is the span of old text replaced, and Text is the new text that goes in its
            // place.
            return new TextChanging(firstDifferStart, oldStringEnd - firstDifferStart,
                newString.Substring(firstDifferStart, newStringEnd - firstDifferStart));
        }
        public static bool IsEmptyAll(params TextChanging[] changings)
        {
            // A null array counts as empty, the same as an array whose entries are all empty.
            if (changings == null)
                return true;

            for (int i = 0; i < changings.Length; i++)
            {
                if (!changings[i].IsEmpty)
                    return false;
            }
            return true;
        }
    }

    [Serializable()]
    [System.Diagnostics.DebuggerDisplay("Start={Start}, Lenght={Length}")]
    internal struct TextRange
    {
        public int Start;

        public int Length;

        public int End
        {
            get { return Start + Length; }
            // Setting End keeps Start fixed and changes Length, which can go negative if End is
            // before Start.
            set { Length = value - Start; }
        }

        public TextRange(int start, int length)
        {
            Start = start;
            Length = length;
        }

        /// <summary>
        /// Example: (5, -3) becomes Start 2, Length 3. Non-negative lengths are returned unchanged.
        /// </summary>
        public static TextRange Normalize(TextRange range)
        {
            if (range.Length < 0)
            {
                range.Length = -range.Length;
                range.Start -= range.Length;
            }
            return range;
        }

        public static TextRange FromStartEnd(int start, int end)
        {
            return new TextRange(start, end - start);
        }

        public bool IntersectsWith(TextRange range)
        {
            TextRange me = Normalize(this);
            range = Normalize(range);
            // Strict comparisons mean ranges that only touch, such as (0, 2) and (2, 3), do not
            // intersect.
            return me.Start < range.End && me.End > range.Start;
        }

        public static TextRange Intersect(TextRange a, TextRange b)
        {
            a = TextRange.Normalize(a);
            b = TextRange.Normalize(b);
            // Example: (0, 5) and (3, 5) give (3, 2). Disjoint or merely touching ranges give a
            // default range at 0 with length 0.
            if (a.Start >= b.End || a.End <= b.Start)
                return new TextRange();
            else
                return TextRange.FromStartEnd(a.Start > b.Start ? a.Start : b.Start, a.End < b.End ? a.End : b.End);
        }

        public static TextRange Union(TextRange a, TextRange b)
        {
            a = TextRange.Normalize(a);
            b = TextRange.Normalize(b);
            // The result covers any gap as well. Example: (0, 2) and (5, 1) give (0, 6).
            return TextRange.FromStartEnd(a.Start < b.Start ? a.Start : b.Start, a.End > b.End ? a.End : b.End);
        }
    }
}
