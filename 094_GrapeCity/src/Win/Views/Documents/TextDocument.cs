/*
 * Holds editable text as a list of segments, each backed by a StringBuilder; in multi-line mode
 * the text is split after every newline, so each segment is one line with its line break. Edits
 * arrive as commands holding TextChanging records (start, removed length, new text) and go through
 * Execute. Execute can raise TextChanging with a preview built on a clone, then calls Update,
 * which trims the new text to the MaxLength, MaxByteLength and MaxLengthInTextElements limits and
 * splices the segments. It then records undo and raises TextChanged. Segments and their collection
 * together keep a cached total length, where -1 means it must be recomputed.
 */
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace GrapeCity.Win.Views.Documents
{
    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
    /// <summary>
    /// Clone copies the segment list deeply, so Preview can apply edits to a copy without changing
    /// this document.
    /// </summary>
    [Serializable]
    internal class TextDocument : ICloneable
    {
        #region MaxByteLength

        /// <summary>
        /// For each of the three limits, 0 means no limit: every check below tests for a non-zero
        /// value before applying it.
        /// </summary>
        private int _maxLength;
        /// <summary>
        /// Property names passed in the PropertyChanged events raised by the matching setters.
        /// </summary>
        public const string MaxLengthProperty = "MaxLength";
        public const string MaxByteLengthProperty = "MaxByteLength";
        public const string MaxLengthInTextElementsProperty = "MaxLengthInTextElements";

        private int _maxByteLength;
        private int _maxLengthInTextElements;

        /// <summary>
        /// Gets the byte size of the entire content of the <see cref="TextDocument"/>.
        /// </summary>
        public int ByteLength
        {
            // Sums each segment's ByteLength, which goes through this document's virtual
            // GetByteLength while the segment is attached. The value is recomputed on every access
            // and not cached.
            get
            {
                var size = 0;
                var segments = this.Segments;
                for (var i = 0; i < segments.Count; i++)
                {
                    size += segments[i].ByteLength;
                }
                return size;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of bytes allowed in the <see cref="TextDocument"/>.
        /// </summary>
        /// <remarks>
        /// Full-width character is regarded as two bytes, half-width character as one byte.
        /// </remarks>
        public int MaxByteLength
        {
            get
            {
                return _maxByteLength;
            }
            set
            {
                if (_maxByteLength == value)
                {
                    return;
                }
                // Text is truncated only when the new limit is non-zero and below the current byte
                // size; raising or clearing the limit just stores it.
                if (value != 0 && value < this.ByteLength)
                {
                    var currentText = this.Text;
                    bool exactlyFiltered;
                    // Turns the byte budget into a character index into the current text. When the
                    // converter reports exactlyFiltered false, the index steps back one character
                    // so the cut falls before that character.
                    var index = GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.IndexByteToChar(currentText, value, out exactlyFiltered);
                    if (!exactlyFiltered)
                    {
                        index--;
                    }
                    // If the index is at or past the end, nothing is cut and the limit is stored
                    // at once.
                    if (index < currentText.Length)
                    {
                        // The cut runs as an ordinary command with empty replacement text, so
                        // OnUpdating returns before any limit trimming. The new limit is stored
                        // only from the Executed callback, which Execute skips when the command is
                        // filtered or canceled, so a refused cut leaves the old limit in place.
                        var command = new TextInputCommand(false, new TextInputCommand.TextChanging(index, currentText.Length - index, string.Empty));
                        command.Executed = delegate (object sender, EventArgs e)
                        {
                            _maxByteLength = value;
                        };
                        this.Execute(command);
                        this.Refresh();
                    }
                    else
                    {
                        _maxByteLength = value;
                    }
                }
                else
                {
                    _maxByteLength = value;
                }
                // Raised on every call that gets past the equality check, in whichever branch the
                // value was handled.
                OnPropertyChanged(new PropertyChangedEventArgs(MaxByteLengthProperty));
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of characters allowed in the <see cref="TextDocument"/>.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                if (_maxLength == value)
                {
                    return;
                }
                // Example: Length 10 and new MaxLength 6 build TextChanging(6, 4, ""), which
                // removes the last four UTF-16 characters, newline characters included.
                if (value != 0 && value < this.Length)
                {
                    // As with MaxByteLength, the limit is stored only if the truncating command
                    // actually executes.
                    var command = new TextInputCommand(false, new TextInputCommand.TextChanging(value, this.Length - value, string.Empty));
                    command.Executed = delegate (object sender, EventArgs e)
                    {
                        _maxLength = value;
                    };
                    this.Execute(command);
                    this.Refresh();
                }
                else
                {
                    _maxLength = value;
                }
                OnPropertyChanged(new PropertyChangedEventArgs(MaxLengthProperty));
            }
        }

        /// <summary>
        /// Gets the count of TextElements in the <see cref="TextDocument"/>.
        /// </summary>
        public int LengthInTextElements
        {
            get
            {
                // Builds the whole text and counts text elements, so a surrogate pair or a base
                // character with combining marks counts as one. The count is recomputed on every
                // call.
                return new StringInfo(this.Text).LengthInTextElements;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of TextElements allowed in the <see cref="TextDocument"/>.
        /// </summary>
        public int MaxLengthInTextElements
        {
            get
            {
                return _maxLengthInTextElements;
            }
            set
            {
                // Unlike the other two limit setters, this one raises PropertyChanged only when
                // the value differs.
                if (value != _maxLengthInTextElements)
                {
                    if (value != 0 && value < this.LengthInTextElements)
                    {
                        // ParseCombiningCharacters returns the start index of each text element,
                        // so indices[value] is where the first element to drop begins. Because
                        // value < LengthInTextElements, that entry exists. Example: "e" + U+0301 +
                        // "ab" gives [0, 2, 3]; value 2 cuts at index 3 and removes "b".
                        int[] indices = StringInfo.ParseCombiningCharacters(this.Text);
                        var index = indices[value];
                        var command = new TextInputCommand(false, new TextInputCommand.TextChanging(index, this.Text.Substring(index).Length, string.Empty));
                        command.Executed = delegate (object sender, EventArgs e)
                        {
                            _maxLengthInTextElements = value;
                        };
                        this.Execute(command);
                        this.Refresh();
                    }
                    else
                    {
                        _maxLengthInTextElements = value;
                    }
                    OnPropertyChanged(new PropertyChangedEventArgs(MaxLengthInTextElementsProperty));
                }
            }
        }

        #endregion

        #region TextSegment
        /// <summary>
        /// One piece of the document text. In multi-line mode it is one line including its trailing
        /// newline. Insert, Remove and Clear adjust the owning collection's TextLengthCache when it
        /// is known (not -1), so Length can be answered without summing segments.
        /// </summary>
        [Serializable]
        protected class TextSegment : ICloneable
        {
            private StringBuilder _store;
            private TextSegmentCollection _owner;

            public TextSegment()
            {
                _store = new StringBuilder();
            }

            public TextSegment(string text)
            {
                _store = new StringBuilder(text);
            }

            /// <summary>
            /// Keeps the given builder itself rather than a copy; null becomes a new empty builder.
            /// </summary>
            public TextSegment(StringBuilder store)
            {
                _store = (store == null) ? new StringBuilder() : store;
            }

            public TextSegmentCollection Owner
            {
                get { return _owner; }
            }

            public TextDocument Document
            {
                // Null when the segment is not in a collection, for example a fresh Clone or a
                // segment detached by removal or Merge.
                get
                {
                    if (this.Owner != null)
                    {
                        return this.Owner.Owner;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Set by the collection's insert, remove and clear hooks and by Merge.
            /// </summary>
            internal void InternalSetOwner(TextSegmentCollection owner)
            {
                _owner = owner;
            }

            public char this[int index]
            {
                get
                {
                    return _store[index];
                }
            }

            public int Length
            {
                get
                {
                    return _store.Length;
                }
            }

            /// <summary>
            /// Gets the byte size of the <see cref="TextSegment"/>.
            /// </summary>
            public int ByteLength
            {
                get
                {
                    // While attached, uses the document's virtual GetByteLength, so a subclass can
                    // change how characters are weighed; detached segments fall back to
                    // StringHelper.
                    if (this.Document != null)
                    {
                        return this.Document.GetByteLength(_store.ToString());
                    }
                    else
                    {
                        return StringHelper.GetByteLength(_store.ToString());
                    }
                }
            }

            public bool IsEndsWithNewLine
            {
                get
                {
                    // Compares the last NewLineLength characters with StringHelper.NewLine; a
                    // segment shorter than the newline returns false.
                    return _store.Length >= StringHelper.NewLineLength && _store.ToString(_store.Length - StringHelper.NewLineLength, StringHelper.NewLineLength) == StringHelper.NewLine;
                }
            }

            public string Text
            {
                get
                {
                    return _store.ToString();
                }
            }

            public string ContentText
            {
                get
                {
                    // Drops exactly one trailing newline, if present.
                    if (IsEndsWithNewLine)
                    {
                        return _store.ToString(0, _store.Length - StringHelper.NewLineLength);
                    }
                    else
                    {
                        return _store.ToString();
                    }
                }
            }

            public StringBuilder Store
            {
                get
                {
                    return _store;
                }
                // Swaps the builder without touching the owner's TextLengthCache; null becomes an
                // empty builder.
                set
                {
                    _store = (value == null) ? new StringBuilder() : value;
                }
            }

            public string this[int start, int length]
            {
                get
                {
                    return _store.ToString(start, length);
                }
            }

            public string this[TextRange range]
            {
                get
                {
                    return _store.ToString(range.Start, range.Length);
                }
            }

            public virtual object Clone()
            {
                // The copy gets its own builder holding the same text and no owner, so it stays
                // independent of the source until inserted into a collection.
                var that = (TextSegment)this.MemberwiseClone();
                that._store = new StringBuilder(this.Text);
                that._owner = null;
                return that;
            }

            public virtual void Clear()
            {
                // The length is subtracted before the builder is dropped. When the cache is -1 it
                // stays unknown.
                if (this.Owner != null && this.Owner.TextLengthCache != -1)
                {
                    this.Owner.TextLengthCache -= this.Length;
                }
                _store = new StringBuilder();
            }

            public virtual void Remove(int start, int length)
            {
                // The cache is reduced by the requested length before the builder changes.
                if (this.Owner != null && this.Owner.TextLengthCache != -1)
                {
                    this.Owner.TextLengthCache -= length;
                }
                _store.Remove(start, length);
            }

            public virtual void Insert(int position, string value)
            {
                // Null inserts nothing and leaves the cache alone.
                if (value == null)
                {
                    return;
                }
                if (this.Owner != null && this.Owner.TextLengthCache != -1)
                {
                    this.Owner.TextLengthCache += value.Length;
                }
                _store.Insert(position, value);
            }

            public override string ToString()
            {
                return _store.ToString();
            }

        }
        #endregion

        #region TextSegmentCollection
        /// <summary>
        /// Keeps owner links and the cached text length in step through CollectionBase hooks.
        /// Replacing an element by index throws, so changes go only through insert, remove and
        /// clear.
        /// </summary>
        [Serializable]
        protected class TextSegmentCollection : CollectionBase, ICloneable
        {
            private TextDocument _owner;
            /// <summary>
            /// -1 means unknown. TextDocument.Length fills it by summing the segments, and the
            /// hooks below then add and subtract lengths so it stays current.
            /// </summary>
            private int _textLengthCache = -1;

            public TextSegmentCollection(TextDocument owner)
            {
                _owner = owner;
            }

            public TextDocument Owner
            {
                get
                {
                    return _owner;
                }
            }

            public TextSegment this[int index]
            {
                get
                {
                    return (TextSegment)this.List[index];
                }
            }

            protected sealed override void OnSet(int index, object oldValue, object newValue)
            {
                // Assignment through the IList indexer fails here and in OnSetComplete; the typed
                // indexer above is read-only.
                throw new NotSupportedException();
            }

            protected sealed override void OnSetComplete(int index, object oldValue, object newValue)
            {
                throw new NotSupportedException();
            }

            public int IndexOf(TextSegment segment)
            {
                return this.List.IndexOf(segment);
            }

            public int Add(TextSegment segment)
            {
                return this.List.Add(segment);
            }

            public void Insert(int index, TextSegment segment)
            {
                this.List.Insert(index, segment);
            }

            /// <summary>
            /// Inserts from last to first at the same index, so the segments end up in their
            /// original order. Example: A, B, C merged at 2 go in as C, then B, then A, which
            /// leaves A, B, C at 2..4. The owner is cleared first, then OnInsert sets it to this
            /// collection.
            /// </summary>
            public void Merge(int index, TextSegmentCollection segments)
            {
                for (var i = segments.Count - 1; i >= 0; i--)
                {
                    segments[i].InternalSetOwner(null);
                    this.List.Insert(index, segments[i]);
                }
            }

            protected override void OnInsert(int index, object value)
            {
                (value as TextSegment).InternalSetOwner(this);
                base.OnInsert(index, value);
            }

            protected override void OnInsertComplete(int index, object value)
            {
                if (this.TextLengthCache != -1)
                {
                    // Adds the new segment's length only when the cache is known.
                    this.TextLengthCache += (value as TextSegment).Length;
                }
                base.OnInsertComplete(index, value);
            }

            protected override void OnClear()
            {
                // Detaches every segment before the list empties.
                for (var i = 0; i < base.Count; i++)
                {
                    this[i].InternalSetOwner(null);
                }
                base.OnClear();
            }

            protected override void OnClearComplete()
            {
                if (this.TextLengthCache != -1)
                {
                    // A known cache becomes 0 after clearing; an unknown one stays -1.
                    this.TextLengthCache = 0;
                }
                base.OnClearComplete();
            }

            public virtual void Remove(TextSegment segment)
            {
                this.List.Remove(segment);
            }

            protected override void OnRemove(int index, object value)
            {
                (value as TextSegment).InternalSetOwner(null);
                base.OnRemove(index, value);
            }

            protected override void OnRemoveComplete(int index, object value)
            {
                if (this.TextLengthCache != -1)
                {
                    // Subtracts the removed segment's length only when the cache is known.
                    this.TextLengthCache -= (value as TextSegment).Length;
                }
                base.OnRemoveComplete(index, value);
            }

            public virtual object Clone()
            {
                // The copy keeps the same owning document reference as the source. Its cache
                // starts at -1, so OnInsertComplete skips counting and Length recomputes on first
                // use.
                var that = new TextSegmentCollection(this.Owner);
                that.TextLengthCache = -1;
                for (var i = 0; i < base.Count; i++)
                {
                    // List.Add runs the insert hooks, so each cloned segment gets the new
                    // collection as its owner.
                    that.List.Add(this[i].Clone());
                }
                return that;
            }

            protected override void OnValidate(object value)
            {
                // Rejects anything that is not a TextSegment with an ArgumentException.
                if (!(value is TextSegment))
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "TextSegment"));
                }
                base.OnValidate(value);
            }

            internal int TextLengthCache
            {
                get { return _textLengthCache; }
                set { _textLengthCache = value; }
            }

        }

        #endregion

        #region MultiLine

        /// <summary>
        /// Created on first access through Segments, or replaced by GenerateSegments when MultiLine
        /// changes.
        /// </summary>
        private TextSegmentCollection _segments;
        private bool _inTextChangingEvent;

        public const string MultiLineProperty = "MultiLine";
        /// <summary>
        /// When true, OnBeginExecute previews each input command and raises TextChanging before
        /// applying it.
        /// </summary>
        public bool CauseTextChanging;

        protected TextSegmentCollection Segments
        {
            get
            {
                // The first access creates the collection with one empty segment, so an empty
                // document still has a last segment for GetSegmentIndex to return.
                if (_segments == null)
                {
                    _segments = this.CreateSegments();
                    _segments.Add(this.CreateSegment());
                }
                return _segments;
            }
        }

        protected internal bool InTextChangingEvent
        {
            get
            {
                // True only while TextChanging handlers run. OnBeginExecute reads it so commands
                // executed from inside a handler do not raise TextChanging again.
                return _inTextChangingEvent;
            }
        }

        private bool _multiLine = true;

        /// <summary>
        /// Gets or sets a value indicating whether the text is a multiline.
        /// </summary>
        public bool MultiLine
        {
            get
            {
                return _multiLine;
            }
            set
            {
                if (_multiLine != value)
                {
                    // The flag is stored before GenerateSegments runs, because GenerateSegments
                    // reads MultiLine to decide whether to split.
                    _multiLine = value;
                    // 以前に設定されているテキストを生かしたままsegmentsを再生成する
                    var text = this.Text;
                    // The new collection starts with an unknown length cache, so Length is
                    // recomputed.
                    _segments = this.GenerateSegments(text);
                    // GenerateSegments leaves no segment after a final newline: "abc\r\n" yields
                    // only "abc\r\n". An empty one is added here, matching what OnUpdated does
                    // after edits.
                    if (value && text.EndsWith(StringHelper.NewLine))
                    {
                        _segments.Add(this.CreateSegment());
                    }
                    OnPropertyChanged(new PropertyChangedEventArgs(MultiLineProperty));
                }
            }
        }

        #endregion
        #region indexed properties

        /// <summary>
        /// Gets a <see cref="Char"/> value at a specified position.
        /// </summary>
        /// <param name="index">The position. (0-based)</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than 0 or greater than or equal to <see cref="Length"/>.
        /// </exception>
        public char this[int index]
        {
            get
            {
                // Walks segments adding their lengths until the one holding index is found.
                // Example: with "ab\r\n" and "cd", index 5 passes the first segment (count 4) and
                // returns "cd"[1], which is 'd'. An index at or past Length falls through to the
                // final throw.
                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "index", index.ToString(), 0));
                }
                var count = 0;
                for (var i = 0; i < this.Segments.Count; i++)
                {
                    if (count + this.Segments[i].Length > index)
                    {
                        return this.Segments[i][index - count];
                    }
                    count += this.Segments[i].Length;
                }
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets a <see cref="String"/> value at a specified position and length.
        /// </summary>
        /// <param name="start">The start position. (0-based)</param>
        /// <param name="length">The length from <paramref name="start"/> position.</param>
        public string this[int start, int length]
        {
            get
            {
                // A zero length returns empty without checking start.
                if (length == 0)
                {
                    return string.Empty;
                }
                var count = 0;
                var end = start + length;
                var segEnd = 0;
                StringBuilder ret = new StringBuilder();
                // Each segment is tested against the half-open range [start, end) and contributes
                // only its overlapping part. Example: with "ab\r\n" and "cd", start 2 and length 3
                // (end 5) take "\r\n" from the first segment and "c" from the second, giving
                // "\r\nc". A range past the end returns only the characters that exist.
                for (var i = 0; i < this.Segments.Count; i++)
                {
                    TextSegment segment = this.Segments[i];
                    segEnd = count + segment.Length;
                    if (segEnd <= start)
                    {
                        count += segment.Length;
                        continue;
                    }
                    if (count >= end)
                    {
                        break;
                    }
                    // この時点でsegmentStart <= end が保証されている
                    if (count >= start)
                    {
                        // start <= segmentStart < end
                        if (segEnd <= end)
                        {
                            // SegmentStart - segmentEnd - start - end
                            ret.Append(segment.Store);
                            count += segment.Length;
                            continue;
                        }
                        else
                        {
                            // start - SegmentStart - end - segmentEnd
                            ret.Append(segment.Store.ToString(0, end - count));
                            count += segment.Length;
                            continue;
                        }
                    }
                    else
                    {
                        // SegmentStart < start <= segmentEnd
                        if (segEnd <= end)
                        {
                            // SegmentStart - start - segmentEnd - end
                            ret.Append(segment.Store.ToString(start - count, segEnd - start));
                            count += segment.Length;
                            continue;
                        }
                        else
                        {
                            // SegmentStart - start - end - segmentEnd
                            ret.Append(segment.Store.ToString(start - count, length));
                            count += segment.Length;
                            continue;
                        }
                    }
                }
                return ret.ToString();
            }
        }

        /// <summary>
        /// Gets a <see cref="String"/> value at a specified <see cref="TextRange"/>.
        /// </summary>
        /// <param name="range">the <see cref="TextRange"/>.</param>
        public string this[TextRange range]
        {
            get
            {
                return this[range.Start, range.Length];
            }
        }

        #endregion

        #region Length

        /// <summary>
        /// Gets the length of the text.
        /// </summary>
        public int Length
        {
            get
            {
                // Returns the cache when known; otherwise sums the segment lengths once and stores
                // the total, which the collection and segment hooks then keep current.
                var segments = this.Segments;
                if (segments.TextLengthCache != -1)
                {
                    return _segments.TextLengthCache;
                }
                var getLength = 0;
                for (var i = 0; i < segments.Count; i++)
                {
                    getLength += segments[i].Length;
                }
                segments.TextLengthCache = getLength;
                return getLength;
            }
        }

        #endregion
        #region Text

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <remarks>include new line code(\r\n) when MultiLine property is true.</remarks>
        public string Text
        {
            get
            {
                // Concatenates every segment, so in multi-line mode the result includes each
                // newline.
                var sb = new StringBuilder();
                for (var i = 0; i < this.Segments.Count; i++)
                {
                    sb.Append(this.Segments[i].Store);
                }
                return sb.ToString();
            }
            set
            {
                this.SetText(value);
            }
        }

        /// <summary>
        /// Gets or sets the text lines.
        /// </summary>
        /// <remarks>do not include new line code(\r\n) when MultiLine property is false.</remarks>
        public string[] TextLines
        {
            get
            {
                // Multi-line: one entry per segment with its trailing newline removed. A single
                // empty segment yields an empty array. Segments "a\r\n", "b\r\n", "" yield "a",
                // "b", "", so a final newline produces a trailing empty entry.
                if (this.MultiLine)
                {
                    var dest = Segments.Count;
                    if (dest == 1 && string.IsNullOrEmpty(Segments[0].ToString()))
                    {
                        return new string[0];
                    }
                    var source = new string[dest];
                    for (var i = 0; i < dest; i++)
                    {
                        TextSegment segment = this.Segments[i];
                        string text = segment.ToString();
                        if (text.EndsWith(StringHelper.NewLine))
                        {
                            source[i] = text.Substring(0, text.Length - StringHelper.NewLineLength);
                        }
                        else
                        {
                            source[i] = text;
                        }
                    }
                    return source;
                }
                else
                {
                    // Single-line: the one segment may still hold newlines, so it is split here by
                    // hand.
                    if (Segments.Count > 0)
                    {
                        ArrayList lines = new ArrayList();
                        StringBuilder segBuilder = Segments[0].Store;
                        int start = 0;
                        int segLength = segBuilder.Length - 1;
                        // The loop stops one character short of the end, so a match never starts
                        // on the last character. After a match, i++ and start = i + 1 move start
                        // two characters past it. Example: "a\r\nb" yields "a", "b"; "a\r\n"
                        // yields only "a", with no trailing empty entry.
                        for (int i = 0; i < segLength; i++)
                        {
                            if (StringHelper.StartsWith(segBuilder.ToString().Substring(i), StringHelper.NewLine))
                            {
                                lines.Add(segBuilder.ToString(start, i - start));
                                i++;
                                start = i + 1;
                            }
                        }
                        int lastLength = segBuilder.Length - start;
                        if (lastLength > 0)
                        {
                            lines.Add(segBuilder.ToString(start, lastLength));
                        }
                        return lines.ToArray(typeof(string)) as string[];
                    }
                    else
                    {
                        return new string[0];
                    }
                }
            }
            set
            {
                var sb = new StringBuilder();
                // Null or an empty array clears the text.
                if (value == null || value.Length == 0)
                {
                    this.Text = string.Empty;
                    return;
                }
                // Joins the lines with NewLine; SetText then applies the length limits.
                sb.Append(value[0]);
                for (var i = 1; i < value.Length; i++)
                {
                    sb.Append(StringHelper.NewLine + value[i]);
                }
                this.SetText(sb.ToString());
            }
        }

        #endregion

        #region IsBefore/IsAfter

        public bool IsBefore(string s, int charPosition)
        {
            // True when s occupies the characters just before charPosition. Example: with text
            // "ab\r\n", IsBefore("\r\n", 4) compares this[2, 2]. It returns false when fewer than
            // s.Length characters precede the position. The comparison is the culture-sensitive
            // string.Compare.
            if (charPosition < s.Length)
            {
                return false;
            }
            return string.Compare(s, this[charPosition - s.Length, s.Length]) == 0;
        }

        public bool IsAfter(string s, int charPosition)
        {
            // True when s occupies the characters starting at charPosition; false when s would run
            // past Length.
            if (charPosition + s.Length > this.Length)
            {
                return false;
            }
            return string.Compare(s, this[charPosition, s.Length]) == 0;
        }

        #endregion

        #region Text execution
        #region command execution

        /// <summary>
        /// Executes a <see cref="TextDocumentCommand"/> for modifying the text.
        /// </summary>
        public virtual void Execute(TextDocumentCommand command)
        {
            // comand execution pipeline:
            // FilterCommand -> BeginCommand -> CommandExecuting
            // -> CommandExecute -> CommandExecuted -> EndCommand
            if (OnFilterExecute(command))
            {
                // A filtered command runs no events and no callbacks at all.
                return;
            }

            OnBeginExecute(command);
            // A cancel set by TextChanging handlers stops the command before its Executing
            // callback and before any text changes.
            if (command.Canceled)
            {
                return;
            }

            if (command.Executing != null)
            {
                command.Executing(this, EventArgs.Empty);
            }

            OnExecute(command);
            // A cancel set during OnExecute skips the Executed callback and TextChanged.
            if (command.Canceled)
            {
                return;
            }

            if (command.Executed != null)
            {
                command.Executed(this, EventArgs.Empty);
            }

            OnEndExecute(command);
        }

        protected virtual bool OnFilterExecute(TextDocumentCommand command)
        {
            // The base class never filters; an override returns true to drop a command silently.
            return false;
        }

        protected virtual void OnBeginExecute(TextDocumentCommand command)
        {
            var inputCommand = command as TextInputCommand;
            string resultText;
            // Applies only to TextInputCommand, only with CauseTextChanging set, only outside a
            // running TextChanging handler, and only when Preview on a clone reports that the text
            // would change. Handlers receive that previewed result.
            if (inputCommand != null && CauseTextChanging && !InTextChangingEvent && Preview(out resultText, inputCommand.Changings))
            {
                var e = new TextChangingEventArgs(inputCommand.Canceled, resultText);
                this.OnTextChanging(e);
                // A handler's Cancel is honored only for commands that allow canceling.
                if (inputCommand.CanBeCanceled && e.Cancel)
                {
                    inputCommand.Canceled = true;
                }
                // Runs whether or not the command was canceled, so the changings fit the document
                // as handlers left it.
                OnAfterTextChanging(inputCommand.CanBeCanceled && e.Cancel, inputCommand);
            }
        }

        protected virtual void OnAfterTextChanging(bool canceled, TextInputCommand inputCommand)
        {
            // Clamps each changing to the current length. Example: with len 5, (7, 2, "x") becomes
            // (5, 0, "x") and (3, 4, "x") becomes (3, 2, "x"). The array elements are replaced in
            // place.
            var changings = inputCommand.Changings;
            var len = this.Length;
            for (int i = 0; i < changings.Length; i++)
            {
                var start = changings[i].Start;
                if (start >= len)
                {
                    changings[i] = new TextInputCommand.TextChanging(len, 0, changings[i].Text);
                }
                else if (start + changings[i].Length > len)
                {
                    changings[i] = new TextInputCommand.TextChanging(start, len - start, changings[i].Text);
                }
            }
        }

        protected virtual void OnExecute(TextDocumentCommand command)
        {
            var inputCommand = command as TextInputCommand;
            if (inputCommand != null && inputCommand.Changings != null)
            {
                var originalString = string.Empty;
                var realChanging = TextInputCommand.TextChanging.Empty;
                // For commands not caused by code, the changings are reduced to one TextChanging,
                // and the text it covers is read before Update so undo can restore it.
                if (inputCommand.CauseByCode == false)
                {
                    realChanging = Undo.MergeChangings(inputCommand.Changings);
                    if (realChanging.Length > 0)
                    {
                        originalString = this[realChanging.Start, realChanging.Length];
                    }
                }
                else
                {
                    // A command caused by code becomes one replacement of the whole text by the
                    // first changing's text.
                    inputCommand.Changings = new TextInputCommand.TextChanging[] { new TextInputCommand.TextChanging(0, this.Length, inputCommand.Changings[0].Text) };
                }
                // -----
                // It need to clone a collection of old changings to 
                // avoid the effect of modificaton of changings. 
                var total = 0;
                // Update writes trimmed texts back into the same array, so a copy is kept to tell
                // afterwards whether any text was cut by the limits. total counts the characters
                // requested.
                var oldChangings = new TextInputCommand.TextChanging[inputCommand.Changings.Length];
                for (int i = 0; i < oldChangings.Length; i++)
                {
                    if (!inputCommand.Changings[i].IsEmpty)
                    {
                        total += inputCommand.Changings[i].Text.Length;
                    }
                    oldChangings[i] = inputCommand.Changings[i];
                }
                inputCommand.TextChanged = this.Update(inputCommand.Changings);
                // ----- 
                // 変更後の文字！=変更前の文字列
                var equals = !(oldChangings.Length == inputCommand.Changings.Length);
                if (!equals)
                {
                    for (int i = 0; i < oldChangings.Length; i++)
                    {
                        if (oldChangings[i] != inputCommand.Changings[i])
                        {
                            // Text is changed.
                            equals = true;
                            break;
                        }
                    }
                }
                if (equals)
                {
                    var editorCmd = inputCommand as IEdtiorCommand;
                    if (editorCmd != null)
                    {
                        // Marks the editor command as cut short by a length limit.
                        editorCmd.InvalidStatus |= InvalidStatus.LengthLimit;
                    }
                    var newTotal = 0;
                    // newTotal counts the characters actually inserted, so total - newTotal is how
                    // many were dropped.
                    for (int i = 0; i < inputCommand.Changings.Length; i++)
                    {
                        if (!inputCommand.Changings[i].IsEmpty && inputCommand.Changings[i].Text != null)
                        {
                            newTotal += inputCommand.Changings[i].Text.Length;
                        }
                    }
                    // 文字数が変わっていれば、カーソル位置も合わせて動かす
                    var selectionCommand = inputCommand as TextInputSelectionCommand;
                    if (selectionCommand != null)
                    {
                        // The moving end of the selection shifts back by the dropped count: the
                        // end of a forward selection, the start of a backward one, or both ends of
                        // a caret. Example: a caret at 10 after typing "abcd" where only "ab" fit
                        // becomes 8.
                        if (selectionCommand.SelectionEnd > selectionCommand.SelectionStart)
                        {
                            selectionCommand.SelectionEnd -= (total - newTotal);
                        }
                        else if (selectionCommand.SelectionEnd < selectionCommand.SelectionStart)
                        {
                            selectionCommand.SelectionStart -= (total - newTotal);
                        }
                        else
                        {
                            selectionCommand.SelectionStart -= (total - newTotal);
                            selectionCommand.SelectionEnd = selectionCommand.SelectionStart;
                        }
                    }

                }
                // Undo info
                if (inputCommand.CauseByCode == true)
                {
                    // Setting text from code discards the undo history.
                    this.ClearUndo();
                }
                else
                {
                    if (inputCommand.TextChanged)
                    {
                        // Merged again after Update, so the undo record holds the text actually
                        // inserted after trimming, together with the text read before the change.
                        realChanging = Undo.MergeChangings(inputCommand.Changings);
                        this.BackupUndoInfo(realChanging, originalString);
                    }
                }
            }
        }

        protected virtual void OnEndExecute(TextDocumentCommand command)
        {
            var inputCommand = command as TextInputCommand;
            // TextChanged is raised only when Update reported a real change.
            if (inputCommand != null && inputCommand.TextChanged)
            {
                this.OnTextChanged(EventArgs.Empty);
            }
        }

        #endregion
        #region SetText

        /// <summary>
        /// Sets <see cref="Text"/> value.
        /// </summary>
        /// <param name="text">the text.</param>
        /// <remarks>The command created by the method does not implement <see cref="ITextInputCommand"/> interface.</remarks>
        /// <seealso cref="SetText(string, bool)"/>
        protected void SetText(string text)
        {
            // Text set through this overload can be canceled by TextChanging handlers.
            this.SetText(text, true);
        }
        /// <summary>
        /// Sets <see cref="Text"/> value.
        /// </summary>
        /// <param name="text">the text.</param>
        /// <param name="canBeCanceled">a value indicating whether the command can be canceled.</param>
        public virtual void SetText(string text, bool canBeCanceled)
        {
            // Null is treated as empty. Limits are applied before the comparison, so setting text
            // that trims down to the current text is a no-op. The Length check avoids building
            // Text when the sizes differ.
            text = text ?? string.Empty;
            if (text.Length != 0)
            {
                text = LimitTextLengthWhenSetText(text);
            }
            if (this.Length == text.Length && this.Text == text)
            {
                return;
            }
            // The command replaces the whole range from 0 to Length with the trimmed text.
            TextDocumentCommand command = new TextInputCommand(true, canBeCanceled, new TextInputCommand.TextChanging(0, this.Length, text));
            this.Execute(command);
        }
        #endregion
        #region Updating
        protected virtual string LimitTextLengthWhenSetText(string text)
        {
            // Trims to MaxLength first, then walks the kept characters counting full-width as 2
            // bytes and others as 1, using CharHelper rather than the virtual GetByteLength. The
            // text-element limit is not applied here.
            var len = text.Length;
            if (this.MaxLength != 0 && len > this.MaxLength)
            {
                len = this.MaxLength;
            }
            if (this.MaxByteLength != 0)
            {
                // ByteLengthを超えた場合は、超えないところまでにする。
                var total = 0;
                total = 0;
                var i = 0;
                // Stops once the byte total reaches the limit. If the last character pushed it
                // over, that character is given back. Example: limit 2 with half-width,
                // full-width, half-width text reaches totals 1, then 3; since 3 > 2, i drops to 1
                // and only the first character remains.
                for (; i < len && total < this.MaxByteLength; i++)
                {
                    if (CharHelper.IsFullWidth(text[i]))
                    {
                        total += 2;
                    }
                    else
                    {
                        total += 1;
                    }
                }
                if (total > this.MaxByteLength)
                {
                    i--;
                }
                len = i;
            }
            text = text.Substring(0, len);
            return text;
        }

        protected virtual void OnUpdating(ref TextInputCommand.TextChanging changing)
        {
            // Pure deletions are never trimmed and skip FilterUpdate.
            if (changing.Text == string.Empty)
            {
                return;
            }
            var len = this.GetChangingLengthAccordingLengthUnit(changing);
            if (len != changing.Text.Length)
            {
                // With a two-character NewLine, tmp starts one character before the cut. If a
                // newline begins there, the cut would keep only its first character, so len steps
                // back to drop the whole newline. Example: "ab\r\ncd" with len 3 gives searchLen 4
                // and tmp "\r\ncd", so len becomes 2 and "ab" is kept.
                if (len != 0)
                {
                    var searchLen = (StringHelper.NewLineLength - 1) <= len ? changing.Text.Length - len + StringHelper.NewLineLength - 1 : changing.Text.Length - len;
                    string tmp = changing.Text.Substring(changing.Text.Length - searchLen, searchLen);
                    if (StringHelper.StartsWith(tmp, StringHelper.NewLine))
                    {
                        len -= (StringHelper.NewLineLength - 1);
                    }
                }
                changing.Text = changing.Text.Substring(0, len);
            }
            // Called with null current text; its return value is ignored here.
            this.FilterUpdate(null, ref changing);
        }

        protected virtual bool FilterUpdate(string currentText, ref TextInputCommand.TextChanging changing)
        {
            // The base class changes nothing; overrides may rewrite the changing in place.
            return false;
        }

        protected virtual int GetByteLength(string str)
        {
            // Shared weighing rule for ByteLength, the byte limit and segment sizes; overrides
            // change all of them together.
            return StringHelper.GetByteLength(str);
        }

        protected virtual int IndexByteToChar(TextInputCommand.TextChanging changing, int byteIndex, out bool exactlyFiltered)
        {
            // Converts a byte budget into a character count within the changing's new text.
            return StringHelper.IndexByteToChar(changing.Text, byteIndex, out exactlyFiltered);
        }

        private int GetChangingLengthAccordingLengthUnit(TextInputCommand.TextChanging changing)
        {
            // Room under MaxLength is the limit minus the text that stays. Example: Length 8,
            // MaxLength 10, replacing 1 character with "abcd" gives 8 - 1 + 4 = 11 > 10, so len =
            // 10 - 8 + 1 = 3.
            var len = changing.Text.Length;
            if (this.MaxLength != 0 && this.Length - changing.Length + len > this.MaxLength)
            {
                len = this.MaxLength - this.Length + changing.Length;
            }
            if (this.MaxByteLength != 0)
            {
                // The byte budget is MaxByteLength minus the bytes outside the replaced range. It
                // becomes a character index, stepped back one when not exact and the budget is
                // positive, and len takes the smaller value.
                var len2 = this.GetByteLength(this[changing.Start, changing.Length]);
                var total = this.MaxByteLength - (this.ByteLength - len2);
                bool exactlyFiltered;
                var index = this.IndexByteToChar(changing, total, out exactlyFiltered);
                if ((!exactlyFiltered) && total > 0)
                {
                    index--;
                }
                if (len > index)
                {
                    len = index;
                }
            }
            if (this.MaxLengthInTextElements != 0)
            {
                var si = new StringInfo();
                string addingString = changing.Text;
                // Builds the would-be result and counts its text elements. While there are too
                // many, the new text is cut by the excess and the count is rebuilt, since the
                // inserted text can combine with the characters next to it. When a cut happened,
                // len is replaced by the cut text's length rather than compared with the earlier
                // limits.
                string tag = this.Text.Remove(changing.Start, changing.Length);
                string resultText = tag.Insert(changing.Start, addingString);
                si.String = resultText;
                int count = si.LengthInTextElements;
                var isModified = false;
                while (count > this.MaxLengthInTextElements)
                {
                    isModified = true;
                    si.String = addingString;
                    var targetCount = si.LengthInTextElements - (count - this.MaxLengthInTextElements);
                    if (targetCount >= 0)
                    {
                        addingString = si.SubstringByTextElements(0, targetCount);
                    }
                    resultText = tag.Insert(changing.Start, addingString);
                    si.String = resultText;
                    count = si.LengthInTextElements;
                }
                if (isModified)
                {
                    len = addingString.Length;
                }
            }
            return len;
        }

        protected virtual void OnUpdated(ref TextInputCommand.TextChanging changing)
        {
            // In multi-line mode, a final newline gets an empty segment after it, as the MultiLine
            // setter does.
            if (this.MultiLine)
            {
                var segment = this.Segments[this.Segments.Count - 1];
                if (segment.IsEndsWithNewLine)
                {
                    this.Segments.Add(this.CreateSegment());
                }
            }
        }

        //TextChangingValidating
        private bool CanCauseChange(TextInputCommand.TextChanging changing)
        {
            // Empty changings cause no change. For a same-length, non-empty replacement, the
            // current characters from Start to Start + Length are walked across segments (offset
            // in the first, offset0 as the end in the last) and compared with the new text. An
            // identical match means nothing to update.
            if (changing.IsEmpty)
            {
                return false;
            }
            // 置き換える長さと入れ替える長さが一緒で
            // 文字列が空でない場合のみ、中身が同じかどうかを調べる
            // もし文字列が空だったら、その方が処理が少ない
            // 長さが同じなら中身が同じかどうかを比較し
            // まるでない場合には更新は必要がない。今のままでよいので。
            if (changing.Text.Length == changing.Length && (changing.Text != string.Empty))
            {
                var start = 0;
                var offset = 0;
                start = this.GetSegmentIndex(changing.Start, out offset);
                var end = 0;
                var offset0 = 0;
                end = GetSegmentIndex(changing.Start + changing.Length, out offset0);
                var j = 0;
                for (var i = start; i <= end; i++)
                {
                    var st = this.Segments[i].Store;
                    var tmpStart = (i == start) ? offset : 0;
                    var tmpEnd = (i == end) ? offset0 : st.Length;
                    for (var k = tmpStart; k < tmpEnd; k++)
                    {
                        if (st[k] != changing.Text[j])
                        {
                            return true;
                        }
                        j++;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates the content in the <see cref="TextDocument"/> with specified <see cref="TextInputCommand.TextChanging"/>.
        /// </summary>
        /// <param name="changings">the corresponding <see cref="TextInputCommand.TextChanging"/> objects describing the edit operations to the text.</param>
        /// <returns>a value indicating whether the text is changed.</returns>
        public bool Update(params TextInputCommand.TextChanging[] changings)
        {
            // Changings use positions in the original text, so each start is shifted by the net
            // size change of the earlier applied ones. Example: (0, 1, "xyz") then (5, 0, "q"):
            // the first adds 3 - 1 = 2, so "q" goes in at 7.
            if (TextInputCommand.TextChanging.IsEmptyAll(changings))
            {
                return false;
            }
            bool ret = false;
            // position correction
            var totalDelta = 0;
            var changed = false;
            for (int i = 0; i < changings.Length; i++)
            {
                var changing = changings[i];
                if (!changing.IsEmpty)
                {
                    changing.Start += totalDelta;
                    // Captured after the shift, so only trimming by OnUpdating or FilterUpdate
                    // counts as a modification.
                    var oldChanging = changing;
                    var result = this.Update(ref changing);
                    if (result == true)
                    {
                        totalDelta -= changing.Length;
                        totalDelta += changing.Text.Length;
                        // changingが変更された場合
                        if (oldChanging != changing)
                        {
                            // Writes the trimmed text back with the original start and length, so
                            // OnExecute can see that the limits cut it.
                            changings[i] = new TextInputCommand.TextChanging(changings[i].Start, changings[i].Length, changing.Text);
                            changed = true;
                        }
                    }
                    else
                    {
                        if (oldChanging != changing)
                        {
                            changings[i] = changing;
                            changed = true;
                        }
                    }
                    ret |= result;
                }
            }
            var collection = new List<TextInputCommand.TextChanging>();
            if (changed)
            {
                for (var i = 0; i < changings.Length; i++)
                {
                    if (!changings[i].IsEmpty)
                    {
                        collection.Add(changings[i]);
                    }
                }
                changings = collection.ToArray();
            }
            return ret;
        }

        /// <summary>
        /// Updates the content in the <see cref="TextDocument"/> with specified <see cref="TextInputCommand.TextChanging"/>.
        /// </summary>
        /// <param name="changing">the <see cref="TextInputCommand.TextChanging"/> describing the edit operation to the text.</param>
        /// <returns>a value indicating whether the method changes content.</returns>
        public bool Update(ref TextInputCommand.TextChanging changing)
        {
            // check for illegal arguments
            if (changing.Start + changing.Length > this.Length)
            {
                // A range that runs past the end is refused without changing anything.
                return false;
            }
            // update texts.
            this.OnUpdating(ref changing);

            // TextChangingValidating
            if (!this.CanCauseChange(changing))
            {
                return false;
            }
            //--------------------
            // search segment index where the position of start, remove, add are belonged to.
            var startSegment = 0;
            var startSegOffset = 0;
            // A position on a segment boundary maps to the later segment at offset 0. Position
            // Length maps to the end of the last segment.
            startSegment = this.GetSegmentIndex(changing.Start, out startSegOffset);
            var resultText = string.Empty;
            // the update process for only inserting
            if (changing.Length == 0)
            {
                // Plain text with no newline goes straight into the segment, and the segment's
                // Insert keeps the length cache in step.
                if (changing.Text.IndexOf(StringHelper.NewLine) == -1)
                {
                    this.Segments[startSegment].Insert(startSegOffset, changing.Text);
                    return true;
                }
                // If the new text has a new line in the middle of it, rebuild this segment.
                var sb = new StringBuilder();
                // New text containing a newline means the segment must be split again: its text is
                // rebuilt with the insert and the old segment removed, and GenerateSegments
                // re-splits it below.
                sb.Append(this.Segments[startSegment].Store);
                sb.Insert(startSegOffset, changing.Text);
                resultText = sb.ToString();
                this.Segments.RemoveAt(startSegment);
            }
            else
            {
                var endSegment = 0;
                var endSegOffset = 0;
                endSegment = this.GetSegmentIndex(changing.Start + changing.Length, out endSegOffset);
                if (startSegment == endSegment)
                {
                    // the data is in the segment.
                    this.Segments[startSegment].Remove(startSegOffset, changing.Length);
                    if (changing.Text == string.Empty)
                    {
                        return true;
                    }
                    if (changing.Text.IndexOf(StringHelper.NewLine) == -1)
                    {
                        this.Segments[startSegment].Insert(startSegOffset, changing.Text);
                        return true;
                    }
                    // If the new text has a new line in the middle of it, rebuild this segment.
                    var sb = new StringBuilder();
                    sb.Append(this.Segments[startSegment].Store);
                    sb.Insert(startSegOffset, changing.Text);
                    resultText = sb.ToString();
                    this.Segments.RemoveAt(startSegment);
                }
                else
                {
                    // the data is across some segments.
                    var sb = new StringBuilder();
                    // The range spans segments: the prefix of the first segment and the suffix of
                    // the last are joined around the new text. Example: with "ab\r\n" and "cd",
                    // deleting (0, 4) ends at the second segment's offset 0 and leaves "cd".
                    sb.Append(this.Segments[startSegment].Store.ToString(0, startSegOffset));
                    sb.Append(this.Segments[endSegment].Store.ToString(endSegOffset, this.Segments[endSegment].Length - endSegOffset));
                    sb.Insert(startSegOffset, changing.Text);
                    resultText = sb.ToString();
                    // Each RemoveAt shifts later segments down, so removing at startSegment once
                    // per spanned segment deletes them all; the remove hooks adjust the cache.
                    for (var i = startSegment; i <= endSegment; i++)
                    {
                        this.Segments.RemoveAt(startSegment);
                    }
                }
            }
            // generate new segments
            var newSegments = this.GenerateSegments(resultText);
            // Merge inserts the re-split segments where the removed ones were, and its insert
            // hooks add their lengths to the cache.
            this.Segments.Merge(startSegment, newSegments);
            this.OnUpdated(ref changing);
            return true;
        }

        #endregion
        #region Preview

        public bool Preview(out string resultText, params TextInputCommand.TextChanging[] changings)
        {
            // With nothing to apply, the result text is empty rather than the current text.
            if (TextInputCommand.TextChanging.IsEmptyAll(changings))
            {
                resultText = string.Empty;
                return false;
            }
            // The clone has its own segments, and in this class Update raises no events and
            // records no undo, so this document stays untouched. The array is copied because
            // Update writes trimmed changings back into it.
            var clone = (TextDocument)this.Clone();
            var clonedChangings = new TextInputCommand.TextChanging[changings.Length];
            for (int i = 0; i < clonedChangings.Length; i++)
            {
                clonedChangings[i] = changings[i];
            }
            var changed = clone.Update(clonedChangings);
            resultText = clone.Text;
            return changed;
        }

        #endregion

        /// <summary>
        /// Has an empty body in this class; the limit setters call it after truncating.
        /// </summary>
        public void Refresh()
        {
        }

        #endregion
        #region TextChanging/TextChanged

        public event TextChangingEventHandler TextChanging;

        protected virtual void OnTextChanging(TextChangingEventArgs e)
        {
            // The flag is cleared in finally, so a throwing handler does not leave later commands
            // unable to raise TextChanging.
            this._inTextChangingEvent = true;
            try
            {
                if (this.TextChanging != null)
                {
                    this.TextChanging(this, e);
                }
            }
            finally
            {
                this._inTextChangingEvent = false;
            }
        }

        public event EventHandler TextChanged;

        protected virtual void OnTextChanged(EventArgs e)
        {
            // Raised from OnEndExecute only after Update reported a change.
            if (this.TextChanged != null)
            {
                this.TextChanged(this, e);
            }
        }

        #endregion
        #region PropertytChanged

        internal event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Raised by the MultiLine setter and the three limit setters.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        #endregion
        #region Segment

        protected TextSegmentCollection GenerateSegments(string text)
        {
            // The returned collection's length cache starts unknown.
            var segments = this.CreateSegments();
            // prepare strings for segmentation.
            text = text ?? string.Empty;
            // In single-line mode the whole text, newlines included, becomes one segment.
            if (this.MultiLine == false)
            {
                segments.Add(this.CreateSegment(text));
            }
            else
            {
                var offset = 0;
                // Cuts after each newline, which stays with its line. Example: "a\r\nb" gives
                // "a\r\n" and "b". Empty text still gives one empty segment, because the do-while
                // runs once. A final newline adds no empty segment; callers add it.
                do
                {
                    var str = text;
                    var pos = StringHelper.IndexOf(str, StringHelper.NewLine, offset);
                    if (pos == -1)
                    {
                        segments.Add(this.CreateSegment(str.Substring(offset, str.Length - offset)));
                        offset = str.Length;
                    }
                    else
                    {
                        segments.Add(this.CreateSegment(str.Substring(offset, pos + StringHelper.NewLineLength - offset)));
                        offset = pos + StringHelper.NewLineLength;
                    }
                } while (offset < text.Length);
            }
            return segments;
        }

        protected virtual TextSegmentCollection CreateSegments()
        {
            // Factory methods so subclasses can supply their own collection and segment types.
            return new TextSegmentCollection(this);
        }

        protected virtual TextSegment CreateSegment()
        {
            return new TextSegment();
        }

        protected virtual TextSegment CreateSegment(string text)
        {
            return new TextSegment(text);
        }

        public TextRange GetSegmentRange(int segmentIndex)
        {
            if (segmentIndex < 0 || segmentIndex >= this.Segments.Count)
            {
                throw new ArgumentOutOfRangeException("segmentIndex", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", "segmentIndex", segmentIndex.ToString()));
            }
            // The range start is the sum of the preceding segment lengths. Example: with "ab\r\n"
            // and "cd", segment 1 is (4, 2).
            var start = 0;
            for (var i = 0; i < segmentIndex; i++)
            {
                start += this.Segments[i].Length;
            }
            return new TextRange(start, this.Segments[segmentIndex].Length);
        }


        protected int GetSegmentIndex(int charPosition, out int offset)
        {
            // Maps a document position to a segment and an offset within it. Example: with
            // "ab\r\n" and "cd", position 4 gives segment 1 at offset 0, and position 6 (Length)
            // gives segment 1 at offset 2.
            if (charPosition < 0 || charPosition > this.Length)
            {
                throw new ArgumentOutOfRangeException("charPosition", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", "charPosition", charPosition.ToString()));
            }
            if (charPosition == this.Length)
            {
                offset = this.Segments[this.Segments.Count - 1].Length;
                return this.Segments.Count - 1;
            }
            var count = 0;
            for (var i = 0; i < this.Segments.Count; i++)
            {
                var tmp = this.Segments[i];
                if (count + tmp.Length > charPosition)
                {
                    offset = charPosition - count;
                    return i;
                }
                count += tmp.Length;
            }
            throw new InvalidOperationException();
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates a copy of the document. 
        /// </summary>
        /// <returns>
        /// An object that is a copy of the document.
        /// </returns>
        public virtual object Clone()
        {
            // MemberwiseClone copies references, so the clone shares event handlers and the undo
            // history; only the segments are copied deeply. With no segments yet, the clone
            // creates its own on first use.
            var o = (TextDocument)this.MemberwiseClone();
            if (this._segments != null)
            {
                o._segments = (TextSegmentCollection)this._segments.Clone();
            }
            return o;
        }

        #endregion

        #region Undo/Redo
        /// <summary>
        /// Undo records pushed by OnExecute for edits not caused by code, and cleared by text set
        /// from code.
        /// </summary>
        private Undo _undoInfo = new Undo();

        /// <summary>
        /// Returns true if the last edit operation can be undone as a new document edit and false if not.
        /// </summary>
        /// <returns>a value if the last edit operation was undone; otherwise, false.</returns>
        public virtual bool CanUndo()
        {
            return _undoInfo.CanUndo;
        }

        /// <summary>
        /// ClearUndoInfo
        /// </summary>
        public virtual void ClearUndo()
        {
            _undoInfo.ClearUndoInfo();
        }

        /// <summary>
        /// ProcessUndo
        /// </summary>
        /// <returns>a <see cref="TextDocumentCommand"/>.</returns>
        protected internal virtual TextDocumentCommand ProcessUndo()
        {
            // check for undo/redo feature.
            if (this.CanUndo())
            {
                // The popped record may no longer fit the text, so it is clamped to the current
                // length before the inverse command is built. The command is returned, not
                // executed.
                var undoResult = _undoInfo.Pop();
                var start = undoResult.Start;
                var length = undoResult.Length;
                var len = this.Length;

                // if the info is invalid as a result of editing text, 
                // the position is corrected.
                if (start > len)
                {
                    start = len;
                }
                if (start + length > len)
                {
                    length = len - start;
                }
                // restore text
                switch (undoResult.Action)
                {
                    // Undoing a deletion reinserts the removed text and selects it.
                    case UndoActionType.Delete:
                        return new TextInputSelectionCommand(start, start + undoResult.Text.Length, new TextInputCommand.TextChanging[] { new TextInputCommand.TextChanging(start, 0, undoResult.Text) });
                    // Undoing an insertion removes the inserted range and leaves a caret at its
                    // start.
                    case UndoActionType.Insert:
                        return new TextInputSelectionCommand(start, new TextInputCommand.TextChanging[] { new TextInputCommand.TextChanging(start, length, string.Empty) });
                    case UndoActionType.Replace:
                    // Undoing a replacement puts the original text back over the inserted range
                    // and selects it.
                    case UndoActionType.Overrite:
                        return new TextInputSelectionCommand(start, start + undoResult.Text.Length, new TextInputCommand.TextChanging[] { new TextInputCommand.TextChanging(start, length, undoResult.Text) });
                    default:
                        break;
                }
            }
            // returns the empty command for the last events.(below cases)
            // - CanUndo property is false.
            // - invalid arguments.
            // - invalid UndoActionType.
            return new NoneCommand();
        }

        private void BackupUndoInfo(TextInputCommand.TextChanging changing, string originalString)
        {
            // Empty changings record nothing.
            if (object.Equals(changing, null) || changing.IsEmpty)
            {
                return;
            }
            var lenDeleting = originalString.Length;
            var lenAdding = changing.Text.Length;

            // The record type follows from which lengths are non-zero. Example: typing "x" over
            // "ab" at 3 pushes Overrite(3, 1, "ab"), whose undo replaces (3, 1) with "ab". A pure
            // deletion stores the removed text; a pure insertion stores only its range.
            if (lenDeleting > 0 && lenAdding > 0)
            {
                _undoInfo.Push(UndoActionType.Overrite, changing.Start, lenAdding, originalString);
            }
            else if (lenDeleting > 0)
            {
                _undoInfo.Push(UndoActionType.Delete, changing.Start, lenDeleting, originalString);
            }
            else if (lenAdding > 0)
            {
                _undoInfo.Push(UndoActionType.Insert, changing.Start, lenAdding, string.Empty);
            }
        }

        #endregion

    }

}
