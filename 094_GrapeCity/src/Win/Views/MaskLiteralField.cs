/*
 * Holds a fixed piece of literal text inside a mask, kept in a LiteralSegment that users cannot
 * type into. Both the constructor and the LiteralText setter reject null or empty text. A change
 * to the literal goes through SegmentsActionExecutor when one is attached and then resets the
 * default selection; otherwise it is written straight to the segment.
 */
using System;
using System.Text;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
    internal class MaskLiteralField : MaskField
    {
        private LiteralSegment _segment;

        /// <summary>
        /// The default literal is a single space, which passes the non-empty check.
        /// </summary>
        public MaskLiteralField()
            : this(" ")
        {
        }

        public MaskLiteralField(string literalText)
        {
            // Applies the same rules as the LiteralText setter, reporting the constructor's
            // parameter name.
            ValidteLiteralText(literalText);
            _segment = CreateSegment(literalText);
        }

        internal override ISegment Segment
        {
            get { return _segment; }
        }

        public virtual string LiteralText
        {
            get { return _segment.LiteralText; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                if (value.Length <= 0)
                {
                    throw new System.ArgumentException(SR.GetString("MaskLiteralField.LiteralText"));
                }
                SetLiteralTextCore(value);
            }
        }

        internal override bool IsInputable
        {
            get { return false; }
        }

        public override object Clone()
        {
            // The clone receives only the literal text.
            return new MaskLiteralField(LiteralText);
        }

        protected virtual void ValidteLiteralText(string literalText)
        {
            if (literalText == null)
            {
                throw new System.ArgumentNullException("literalText");
            }
            if (literalText.Length <= 0)
            {
                throw new System.ArgumentException(SR.GetString("MaskLiteralField.LiteralText"));
            }
        }

        /// <summary>
        /// This is a virtual method called from the constructor, so an override runs before any
        /// derived constructor body.
        /// </summary>
        protected virtual LiteralSegment CreateSegment(string literalText)
        {
            return new LiteralSegment(literalText);
        }

        protected void SetLiteralTextCore(string value)
        {
            // Assigning the current text again is a no-op and starts no action.
            if (LiteralText != value)
            {
                if (this.SegmentsActionExecutor != null)
                {
                    this.SegmentsActionExecutor.ExecuteAction((segments, context) =>
                    {
                        // The segments' default selection is reset right after the literal
                        // changes, since old positions may no longer match the new length.
                        _segment.LiteralText = value;
                        ((Segments)segments).ResetDefaultSelection();
                    }, true, false, false, true, false, false);
                }
                else
                {
                    _segment.LiteralText = value;
                }
            }
        }
    }
}
