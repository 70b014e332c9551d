/*
 * Implements a fixed, non-editable piece of mask text. Its lengths always equal the literal's
 * length and it always reports itself full and over, so editing only moves the caret. Insert and
 * SetText check that incoming text begins with the literal, or with part of it, and strip that
 * part; Remove and Clear only reposition the caret. Snap and Revert carry the literal text along
 * with the base state.
 */
using System;
using GrapeCity.Win;
using System.Globalization;

namespace GrapeCity.Win.Text
{
    internal class LiteralSegment : AbstractSegment
    {
        private string _literalText = string.Empty;

        public LiteralSegment()
        {

        }

        /// <summary>
        /// Null becomes the empty string here and in the setter, so LiteralText never holds null.
        /// </summary>
        public LiteralSegment(string literalText)
        {
            _literalText = (literalText == null) ? string.Empty: literalText;
        }

        protected class LiteralSegmentSnapPackage : AbstractSegmentSnapPackage
        {
            public string _literalText;

            public LiteralSegmentSnapPackage(LiteralSegment segment)
                : base(segment)
            {
                this._literalText = segment._literalText;
            }
        }

        public virtual string LiteralText
        {
            get
            {
                return _literalText;
            }
            set
            {
                if (value != _literalText)
                {
                    _literalText = (value == null) ? string.Empty : value;
                    this.Select(0, 0);//reset to follower
                }
            }
        }

        /// <summary>
        /// Gets the minimum length of the segment.
        /// </summary>
        /// <value>The minimum length.</value>
        public override Int32 MinimumLength
        {
            get
            {
                return LiteralText.Length;
            }
        }

        /// <summary>
        /// Gets the maximum length of the segment.
        /// </summary>
        /// <value>The maximum length.</value>
        public override Int32 MaximumLength
        {
            get
            {
                return LiteralText.Length;
            }
        }

        /// <summary>
        /// Gets the current length of the segment.
        /// </summary>
        /// <value>The length of the current.</value>
        public override Int32 CurrentLength
        {
            get
            {
                return LiteralText.Length;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is over.
        /// </summary>
        public override bool IsOver
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the status of the segment.
        /// </summary>
        /// <value>The status.</value>
        public override SegmentStatus Status
        {
            get
            {
                return SegmentStatus.Full;
            }
        }

        public override string Text
        {
            get
            {
                // Without prompt chars the literal is hidden and the segment shows nothing, though
                // its lengths still count the literal.
                if (this.ShowPromptChar)
                {
                    return LiteralText;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Compares the input with the literal from the caret onward, over as many characters as
        /// both have left, ignoring case when AutoConvert is set. On a match the caret moves past
        /// those characters and they are removed from text. Example: literal -, caret 0 and input
        /// -12 match one character, the caret goes to 1 and text becomes 12. At the end of the
        /// literal the compared length is 0, so any input succeeds and nothing is consumed.
        /// </summary>
        public override OperationResult Insert(ref string text)
        {
            if (text != null && text.Length > 0)
            {
                int length = LiteralText.Length - this.SelectionEnd < text.Length ? LiteralText.Length - this.SelectionEnd : text.Length;
                if (string.Compare(LiteralText, this.SelectionEnd, text, 0, length, this.AutoConvert, CultureInfo.InvariantCulture) != 0)
                {
                    return OperationResult.Fail;
                }
                Select(this.SelectionEnd + length, this.SelectionEnd + length);
                text = text.Substring(length);
            }
            return OperationResult.Success;
        }

        public override OperationResult Replace(ref string text)
        {
            int pos = (this.SelectionStart <= this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
            this.Select(pos, pos);
            return this.Insert(ref text);
        }

        /// <summary>
        /// Removes this instance.
        /// </summary>
        public override OperationResult Remove()
        {
            // The literal cannot be deleted; the selection only collapses to its left end.
            int pos = (this.SelectionStart <= this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
            this.Select(pos, pos);
            return OperationResult.Success;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            this.Select(0, 0);
        }

        /// <summary>
        /// Strips the literal from the start of text. A text that is itself a leading part of the
        /// literal, such as ) for the literal ) followed by a space, is taken whole. Any other text
        /// is left unchanged and reported as HasInvalid rather than Fail; null succeeds with
        /// nothing done.
        /// </summary>
        public override OperationResult SetText(ref string text)
        {
            if (text == null)
            {
                return OperationResult.Success;
            }

            OperationResult result = OperationResult.Success;
            if (text.StartsWith(_literalText))
            {
                text = text.Substring(this._literalText.Length);
            }
            else if (_literalText.StartsWith(text))
            {
                text = string.Empty;
            }
            else
            {
                result |= OperationResult.HasInvalid;
            }

            return result;
        }

        public override object Snap()
        {
            return new LiteralSegmentSnapPackage(this);
        }

        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);
            LiteralSegmentSnapPackage package = snapPackage as LiteralSegmentSnapPackage;
            if (package != null)
            {
                this._literalText = package._literalText;
            }
        }
    }
}
