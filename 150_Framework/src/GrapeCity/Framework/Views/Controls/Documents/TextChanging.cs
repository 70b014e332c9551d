/*
 * Describes one edit as a replaced span (start and length) plus its replacement text, which is
 * never null. FromDifference derives that edit from an old and a new string by trimming the common
 * prefix and suffix, and IsEmpty and AllEmpty detect edits that change nothing.
 */
using System;

namespace GrapeCity.Framework.Views.Controls.Documents {
    /// <summary>
    /// define a class to store text changing information.
    /// </summary>
    [Serializable, System.Diagnostics.DebuggerDisplay("Start={_start}, Length={_length}, Text={_text}")]
    internal struct TextChanging {
        private int _start;
        private int _length;
        private string _text;

        /// <summary>
        /// Zero start, zero length and empty text, so IsEmpty is true for it.
        /// </summary>
        public static readonly TextChanging Empty = new TextChanging(0, 0, string.Empty);

        public TextChanging(int start, int length, string text) {
            _start = start;
            _length = length;
            _text = text ?? string.Empty;
        }

        public TextChanging(TextRange range, string text)
            : this(range.Start, range.Length, text) {
        }

        public int Start {
            get { return _start; }
            set { _start = value; }
        }

        public int Length {
            get { return _length; }
            set { _length = value; }
        }

        public TextRange Range {
            get { return new TextRange(Start, Length); }
            set { Start = value.Start; Length = value.Length; }
        }

        public string Text {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        /// <summary>
        /// An insertion has zero length but non-empty text, so it is not empty.
        /// </summary>
        public bool IsEmpty {
            get { return _length == 0 && _text == string.Empty; }
        }

        /// <summary>
        /// For example "abcd" to "abXd": prefix i = 2, suffix j = 1, s = 3, t = 3, giving start 2,
        /// length 1, text "X".
        /// </summary>
        public static TextChanging FromDifference(string oldVal, string newVal) {
            if (oldVal == null) oldVal = string.Empty;
            if (newVal == null) newVal = string.Empty;
            if (oldVal == newVal) return Empty;

            int i = 0, j = 0, m, n, c, s, t;
            n = newVal.Length; m = oldVal.Length;
            c = m > n ? n : m;
            // same text before.
            for (i = 0; i < c && oldVal[i] == newVal[i]; i++) ;
            // The suffix scan is bounded by c - i so it never reuses prefix characters; "aa" to
            // "aaa" gives i = 2 and j = 0, hence start 2, length 0, text "a".
            for (j = 0; j < c - i && oldVal[m - j - 1] == newVal[n - j - 1]; j++) ;
            t = n - j;
            s = m - j;
            return new TextChanging(i, s - i, newVal.Substring(i, t - i));
        }

        /// <summary>
        /// A null array, an empty array, or one holding only empty changes all return true.
        /// </summary>
        public static bool AllEmpty(params TextChanging[] changing) {
            if (changing == null) return true;
            for (int i = 0; i < changing.Length; i++) {
                if (!changing[i].IsEmpty) return false;
            }
            return true;
        }
    }
}
