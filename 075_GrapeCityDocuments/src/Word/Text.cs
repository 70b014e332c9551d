/*
 * Text is a string leaf that lives inside a Run in the body's content list. It holds the value, a
 * whitespace-preservation flag, template state that is created on demand, and a cached math flag.
 * Split and Clone build new siblings through Split2 or the constructor. SetValue requires a
 * non-null value and allows exactly one character inside a checkbox content control. The static
 * InsertAt, backed by SplitOnSpecialChars and TextInsertContext, turns a plain string into
 * paragraphs, runs and Texts.
 */
using System;
using Go = GrapeCity.Documents.Word;
using A = DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a Text range.
	/// </summary>
	public class Text : ContentObject, IBrowsable<Text>
  {
		#region private fields

		private static readonly Type[] ParentTypes = new Type[] { typeof(Run) };
		private string _value;
		private TemplateTag _state;
		private bool? _isOMathText;
	    private bool _preserveSpace;
		#endregion

		#region ctor

		internal Text(Body parent) : this(parent, string.Empty)
		{
		}

		/// <summary>
		/// PreserveSpace defaults to true only when the value starts or ends with whitespace: " a"
		/// gives true and "a" gives false.
		/// </summary>
		internal Text(Body parent, string value)
		  : this(parent, value, HasEdgeWhitespace(value))
		{
		}

		internal Text(Body parent, string value, bool preserveSpace)
		  : base(parent, true)
		{
			SetValue(value);
		    PreserveSpace = preserveSpace;
		}

		#endregion

		#region public

		#region navigation
		/// <summary>
		/// Gets the text preceding this Text.
		/// </summary>
		[Navigation]
		public Text Previous
		{
			get { return ParentBody.findPreviousContentByDoubleLinkedList<Text>(Start); }
		}

		/// <summary>
		/// Gets the text following this Text.
		/// </summary>
		[Navigation]
		public Text Next
		{
			get { return ParentBody.findNextContentByDoubleLinkedList<Text>(End); }
		}

        #endregion

        #region TextString

        /// <summary>
        /// Gets or sets the text this `Text` contains.
        /// </summary>
        public virtual string Value
        {
            get { return _value; }
            set
            {
				SetValue(value);
            }
        }

        /// <summary>
        /// Specifies whether or not the leading and trailing whitespaces are preserved in this <see cref="Text"/>.
        /// </summary>
        public bool PreserveSpace
        {
            get { return this._preserveSpace; }
            set { this._preserveSpace = value; }
        }

        #endregion

        /// <summary>
        /// Gets the Run containing this Text.
        /// </summary>
        [Navigation]
        public Run ParentRun
        {
            get { return ParentContent as Run; }
        }
		/// <summary>
		/// Splits the text into two Text's. 
		/// </summary>
		/// <param name="position">The one-based position in current Text where it should be split.</param>
		/// <returns>The newly created Text following this one, containing the rest of text that was in original string.</returns>
		virtual public Text Split(int position)
		{
			string str1 = string.Empty, str2 = string.Empty;
			if (!string.IsNullOrEmpty(this.Value))
			{
				// The position is clamped to the range 0 to Length-1 and is used as the count of
				// characters kept here. For "abc", Split(5) gives "ab" and "c", and Split(0) gives
				// "" and "abc". An empty value leaves both parts empty.
				position = Math.Max(0, position);
				position = Math.Min(position, this.Value.Length - 1);
				str1 = this.Value.Substring(0, position);
				str2 = this.Value.Substring(position);
			}
			var s = (Text)this.Split2();
			// The new Text takes the same parent run and is linked in after this one. Range ends
			// anchored at this End move to the new End, so ranges that covered the original still
			// cover both halves.
			s.ParentContent = this.ParentContent;
			ParentBody.InsertContent(s, Start, End, InsertLocation.After);
			End.MoveEndRangesTo(s.End);

			Value = str1;
			s.Value = str2;
			return s;
		}

		/// <summary>
		/// Gets whether this Text belongs to a math run.
		/// </summary>
		public bool IsOMathText
		{
			get
			{
				// The flag is read from ParentRun once and then cached; the internal setter can
				// preset it.
				if (!_isOMathText.HasValue)
				{
					_isOMathText = ParentRun.IsOMathRun;
				}

				return _isOMathText.Value;
			}
			internal set { _isOMathText = value; }
		}

		/// <summary>
		/// Returns a string that represents this Text.
		/// </summary>
		public override string ToString()
		{
			return string.Format("'{0}' {1}", Value, base.ToString());
		}

		#endregion  //public

		#region internal

		internal TemplateTag State
		{
			get
			{
				// Reading State creates an empty tag, but HasState stays false until the tag has a
				// non-empty Key.
				if (_state == null)
				{
					_state = new TemplateTag();
				}

				return _state;
			}
			set
			{
				_state = value;
			}
		}

		internal override ContentKind ContentKind
		{
			get { return ContentKind.Text; }
		}

		internal override ContentObject Split2()
		{
			return new Text(ParentBody, string.Empty, this.PreserveSpace);
		}

		internal override ContentCategory ParentRelation
		{
			get { return ContentCategory.Contains; }
		}

		internal override ContentObject Clone(Body parentBody)
		{
			// A null value is copied as empty. State is deep-copied only when HasState is true,
			// and the cached math flag is not copied.
			var text = new Text(parentBody, this.Value ?? string.Empty, this.PreserveSpace);
			if (HasState)
			{
				text.State = new TemplateTag(this.State);
			}
			return text;
		}

		internal override Type[] AllowedParentTypes
		{
			get { return ParentTypes; }
		}

		internal override bool IsWholeOnly
		{
			get { return false; }
		}

		internal void SetValue(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException();
			}

            var cc = this.ParentControl2;
            // Null is rejected first. Inside a checkbox content control the text must be exactly
            // one character long.
            if (cc?.ControlType == ContentControlType.CheckBox && value.Length != 1)
			{
				throw new InvalidContentControlSingleCharException(cc);
			}

			this._value = value;
		}

		internal void SetValueTracked(string value)
		{
			this.SetValue(value);
			// After a tracked edit, any existing template state is cleared.
			if (!this.HasState)
			{
				return;
			}

			this.State.Clear();
		}

		internal override void Remove(bool value)
		{
			base.Remove(value);

			if (!this.HasState)
			{
				return;
			}

			this.State.ClearAndDisable();
		}

		internal bool HasState
        {
			get { return this._state != null && !string.IsNullOrEmpty(this._state.Key); }
		}

		internal override void AppendText(StringBuilder sb)
		{
		    // When PreserveSpace is false, the edges are trimmed: " a " contributes "a".
		    sb.Append(PreserveSpace ? Value : Value.Trim());
		}

		internal override bool MatchesStructure(ContentObject other)
		{
		    var otherAsText = other as Text;
			// A match needs the same PreserveSpace flag and an ordinal-equal value.
			if (this.PreserveSpace != otherAsText.PreserveSpace)
				return false;

            return this._value == otherAsText._value;

		}

		#endregion  //internal

		#region static Methods

		/// <summary>
		/// Ordinary characters are buffered. At tab, LF, VT, CR, soft hyphen or non-breaking
		/// hyphen, the buffer is flushed first. For "ab\tc\r\nd" the calls are onNormalChar("ab"),
		/// onBreakChar('\t'), onNormalChar("c"), onCr(), onNormalChar("d").
		/// </summary>
		internal static void SplitOnSpecialChars(string text, Action<string> onNormalChar, Action<char> onBreakChar, Action onCr)
        {
            if (text == null)
                return;
            var sb = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                switch (c)
                {
                    case '\t':
                    case '\n':
                    case '\u000B':
                    case '\r':
                    case '\u00AD':
                    case '\u2011':
                        if (sb.Length > 0)
                        {
                            onNormalChar(sb.ToString());
                            sb.Clear();
                        }
                        // Only CR directly followed by LF triggers onCr, and the extra increment
                        // skips the LF. A lone CR or LF goes to onBreakChar.
                        if (c == '\r' && i < text.Length - 1 && text[i + 1] == '\n')
                        {
                            // handle CR+LF.
                            onCr();
                            i += 1;
                        }
                        else
                        {
                            onBreakChar(c);
                        }
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
                i += 1;
            }
            // An empty string still yields one onNormalChar(""). A null string returned earlier
            // without any callback.
            if (text.Length == 0 || sb.Length > 0)
            {
                onNormalChar(sb.ToString());
            }
        }

	    internal static void InsertAtEnd(RangeBase range, string text, Style style)
	    {
	        Text.InsertAt(range, text, style, InsertLocation.End);
	    }

        internal static void InsertAt(RangeBase range, string text, Style style, InsertLocation location)
		{
			var context = new TextInsertContext() { targetRange = range, style = style, location = location };

			// The method does nothing only when both text and style are null. With a style and
			// null text, one styled empty paragraph is inserted.
			if (text == null && context.style == null)
				return;

			context.currentRange = null;
			context.targetParagraph = null;
			// A paragraph is always inserted before any text, so even empty input creates one
			// paragraph.
			context.InsertParagraph();

            SplitOnSpecialChars(text, context.AddTextSegment, context.AddCharacter, context.StartInsert);
		}


		internal static bool HasEdgeWhitespace(string v)
		{
			if (v == null)
				return false;

			var length = v.Length;

			if (length == 0)
				return false;

			if (Char.IsWhiteSpace(v, 0))
				return true;

			if (length > 1 && Char.IsWhiteSpace(v, length - 1))
				return true;

			return false;
		}

        #endregion

        private sealed class TextInsertContext
        {
            public Paragraph targetParagraph;
            public RangeBase targetRange;
            public Style style;
            public InsertLocation location;
            public Range currentRange;

            public TextInsertContext()
            {
            }

            internal void InsertParagraph()
            {
                // The paragraph goes at the caller's location first. After that, location becomes
                // After and the target becomes the new paragraph, so each CR+LF appends the next
                // paragraph after the previous one.
                targetParagraph = targetRange.Paragraphs.Insert(style, location);
                location = InsertLocation.After;
                targetRange = targetParagraph.GetRange();
                // Clearing currentRange makes the next text start a fresh run in the new
                // paragraph.
                currentRange = null;
            }

            internal void AddText(string text)
            {
                // One run is created lazily per paragraph, and every segment and break character
                // in that paragraph is added to it as a separate Text.
                currentRange = currentRange ?? targetRange.Runs.Add().GetRange();
                currentRange.Texts.Add(text);
            }

            internal void AddTextSegment(string text)
            {
                AddText(text);
            }

            internal void AddCharacter(char c)
            {
                // Each special character becomes its own one-character Text.
                AddText(c.ToString(CultureInfo.InvariantCulture));
            }

            internal void StartInsert()
            {
                InsertParagraph();
            }
        }
    }
}
