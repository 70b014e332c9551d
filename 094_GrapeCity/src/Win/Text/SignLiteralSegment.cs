/*
 * Literal segment that shows a sign. Its text is PositivePattern, NegativePattern or nothing,
 * chosen by SignState, so its length changes when the sign does. The length bounds span both
 * patterns, and the selection is clamped to the current length. Setting LiteralText maps a pattern
 * back to a SignState, and SetText accepts only text that starts with the current pattern. Snap
 * and Revert also save the sign state and both patterns.
 */
using System;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Text
{
    internal class SignLiteralSegment : LiteralSegment
    {
        private SignState _signState;
        private string _negativePattern = string.Empty;
        private string _positivePattern = string.Empty;

        public SignLiteralSegment(string positivePattern, string negativePattern, SignState signState)
            : base()
        {
            // Null patterns are rejected here, and the pattern setters turn null into an empty
            // string, so the patterns are never null.
            if (positivePattern == null)
            {
                throw new ArgumentNullException("positivePattern");
            }

            if (negativePattern == null)
            {
                throw new ArgumentNullException("negativePattern");
            }

            this._positivePattern = positivePattern;
            this._negativePattern = negativePattern;
            this._signState = signState;
        }

        /// <summary>
        /// Clamped because switching the sign to a shorter pattern can leave the stored caret past
        /// Length; for example, a stored end of 2 with a one-character pattern reads as 1.
        /// </summary>
        public override int SelectionStart
        {
            get
            {
                return Math.Min(base.SelectionStart, this.Length);
            }
        }

        public override int SelectionEnd
        {
            get
            {
                return Math.Min(base.SelectionEnd, this.Length);
            }
        }

        public string NegativePattern
        {
            get
            {
                return _negativePattern;
            }
            set
            {
                _negativePattern = value == null ? string.Empty : value;
            }
        }

        public string PositivePattern
        {
            get
            {
                return _positivePattern;
            }
            set
            {
                _positivePattern = value == null ? string.Empty : value;
            }
        }

        public SignState SignState
        {
            get
            {
                return _signState;
            }
            set
            {
                _signState = value;
            }
        }

        public override string LiteralText
        {
            get
            {
                switch (this.SignState)
                {
                    case SignState.Positive:
                        return this.PositivePattern;

                    case SignState.Negative:
                        return this.NegativePattern;

                    // None, or any other state, gives an empty literal.
                    default:
                        return string.Empty;
                }
            }
            set
            {
                // Maps text back to a state: null or empty means None, PositivePattern is checked
                // first so it wins when both patterns are equal, and anything else throws. Unlike
                // the base setter, this does not reset the caret.
                if(value == null || value.Length <= 0)
                {
                    this._signState = SignState.None;
                    return;
                }

                if (value == this.PositivePattern)
                {
                    this._signState = SignState.Positive;
                    return;
                }

                if (value == this.NegativePattern)
                {
                    this.SignState = SignState.Negative;
                    return;
                }

                throw new ArgumentException("Invalid value");
            }
        }

        /// <summary>
        /// The longer of the two patterns; for example, an empty positive pattern and a negative
        /// pattern of - give 1 here and 0 for MinimumLength.
        /// </summary>
        public override Int32 MaximumLength
        {
            get
            {
                if (this.PositivePattern.Length <= this.NegativePattern.Length)
                {
                    return this.NegativePattern.Length;
                }
                else
                {
                    return this.PositivePattern.Length;
                }
            }
        }

        public override int MinimumLength
        {
            get
            {
                if (this.PositivePattern.Length >= this.NegativePattern.Length)
                {
                    return this.NegativePattern.Length;
                }
                else
                {
                    return this.PositivePattern.Length;
                }
            }
        }

        /// <summary>
        /// Requires text to start with the pattern for the current sign and strips it. Unlike
        /// LiteralSegment, a mismatch returns Fail. With no sign the literal is empty, so any text
        /// matches and nothing is consumed.
        /// </summary>
        public override OperationResult SetText(ref string text)
        {
            if (text == null)
            {
                return OperationResult.Success;
            }

            if (text.StartsWith(this.LiteralText))
            {
                text = text.Substring(this.LiteralText.Length);
                return OperationResult.Success;
            }
            else
            {
                return OperationResult.Fail;
            }
        }

        public override object Snap()
        {
            return new SignLiteralSegmentSnapPackage(this);
        }

        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);
            SignLiteralSegmentSnapPackage package = snapPackage as SignLiteralSegmentSnapPackage;
            if (package != null)
            {
                this._signState = package._signState;
                this._positivePattern = package._positivePattern;
                this._negativePattern = package._negativePattern;
            }
        }

        /// <summary>
        /// Adds the sign state and both patterns to the literal snapshot, so Revert restores the
        /// sign along with the base state.
        /// </summary>
        protected class SignLiteralSegmentSnapPackage : LiteralSegmentSnapPackage
        {
            public SignState _signState;
            public string _positivePattern;
            public string _negativePattern;

            public SignLiteralSegmentSnapPackage(SignLiteralSegment segment)
                : base(segment)
            {
                this._signState = segment._signState;
                this._positivePattern = segment._positivePattern;
                this._negativePattern = segment._negativePattern;
            }
        }
    }
}
