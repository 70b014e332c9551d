/*
 * Extends the integer segment with a variable-length mode, used when FixLength is false. In that
 * mode the number is shown without prompt padding, RightToLeft reads true, and typing stops once
 * the value would pass MaxValue. With FixLength true every override defers to IntegerSegment.
 * MinimumLength drops to 0, so Status is Full as soon as one digit exists, and the base Insert,
 * Replace and Remove skip their prompt-offset mapping. The override of CoreProcess does the
 * splicing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Win.Text
{
    internal class IntegerSegmentEx : IntegerSegment
    {
        #region Non-Public Members

        /// <summary>
        /// True by default, so a new segment behaves as the fixed-width base.
        /// </summary>
        private bool _fixLength = true;

        #region Snap

        protected class IntegerSegmentExSnapPackage : IntegerSegmentSnapPackage
        {
            public bool _fixLength;

            public IntegerSegmentExSnapPackage(IntegerSegmentEx segment)
                : base(segment)
            {
                _fixLength = segment._fixLength;
            }
        }

        #endregion Snap

        #endregion Non-Public Members

        #region Public Members

        public IntegerSegmentEx(int digits, int minValue, int maxValue)
            : base(digits, minValue, maxValue)
        {
        }

        public bool FixLength
        {
            get
            {
                return _fixLength;
            }

            set
            {
                if (_fixLength != value)
                {
                    _fixLength = value;
                    // Switching fixed width back on marks an in-range value full so it shows
                    // padded to Digits. Empty or out-of-range input keeps its length.
                    if (value && CurrentLength > 0 && _innerValue >= MinValue && _innerValue <= MaxValue)
                    {
                        _currentLength = Digits;
                    }

                    ValidateValue();
                }
            }
        }

        public override bool RightToLeft
        {
            get
            {
                // Variable mode always reads as right-to-left; the stored flag returns once
                // FixLength is set again.
                return FixLength ? base.RightToLeft : true;
            }

            set
            {
                base.RightToLeft = value;
            }
        }

        public override int MinimumLength
        {
            get { return FixLength ? base.MinimumLength : 0; }
        }

        public override bool IsOver
        {
            get
            {
                // Over when one more digit would exceed MaxValue, as with 12 and max 99, since 120
                // > 99.
                if (_innerValue * BIT_MODE > MaxValue)
                {
                    return true;
                }

                return base.IsOver;
            }
        }

        public override string Text
        {
            get
            {
                if (FixLength)
                {
                    return base.Text;
                }

                // Unpadded, but typed leading zeros stay: 5 with length 2 is 05.
                return CurrentLength != 0 ? _innerValue.ToString("D" + CurrentLength.ToString()) : string.Empty;
            }
        }

        public override int Value
        {
            get
            {
                if (FixLength)
                {
                    return base.Value;
                }

                if (CurrentLength == 0)
                {
                    return EmptyValue;
                }

                // The range is judged here, so input still below MinValue reads as InvalidValue.
                return _innerValue < MinValue || _innerValue > MaxValue ? InvalidValue : _innerValue;
            }
        }

        /// <summary>
        /// Variable mode reads leading digits while the number stays at or under MaxValue, ignores
        /// MinValue and never fails. With max 300, text 456 gives 45 and returns 6 through text.
        /// </summary>
        public override OperationResult SetText(ref string text)
        {
            if (FixLength)
            {
                return base.SetText(ref text);
            }

            if (string.IsNullOrEmpty(text))
            {
                _innerValue = 0;
                _currentLength = 0;
                Select(0, 0);

                ValidateValue();

                return OperationResult.Success;
            }

            string target = text.Substring(0, text.Length > Digits ? Digits : text.Length);

            int candidateresult = 0;
            int candidatelength;

            for (candidatelength = 0; candidatelength < target.Length; candidatelength++)
            {
                if (IsDigit(target[candidatelength]))
                {
                    int digit = (candidateresult * 10) + CharaterToValue(target[candidatelength]);

                    if (digit > MaxValue)
                    {
                        break;
                    }

                    candidateresult = digit;
                }
                else
                {
                    break;
                }
            }

            text = text.Remove(0, candidatelength);

            _innerValue = candidateresult;
            _currentLength = candidatelength;
            Select(0, 0);

            ValidateValue();

            return OperationResult.Success;
        }

        /// <summary>
        /// Variable mode splices by text. input holds the characters before the caret, and after
        /// holds those beyond the selection. Each buffered digit is appended if the result stays at
        /// or under MaxValue and, when below MinValue, could still reach the range with more
        /// digits. after is then reappended while it fits, and the result's length and number are
        /// committed.
        /// </summary>
        protected override bool CoreProcess(ref int caretPosition, ref int caretLength, StringBuilder inputBuffer, out bool hasInvalidCharacters)
        {
            if (FixLength)
            {
                return base.CoreProcess(ref caretPosition, ref caretLength, inputBuffer, out hasInvalidCharacters);
            }

            int minimum = MinValue;
            int maximum = MaxValue;
            int digits = Digits;
            int value = 0;
            bool hasContent = true;
            hasInvalidCharacters = false;

            if (caretLength < 0)
            {
                caretPosition += caretLength;
                caretLength = -caretLength;
            }

            int textLength = Length;

            // Clamps the caret and selection into the current text.
            if (caretPosition >= textLength)
            {
                caretPosition = textLength;
                caretLength = 0;
            }
            else
            {
                caretPosition = Math.Max(0, caretPosition);
                caretLength = Math.Min(textLength - caretPosition, caretLength);
            }

            int position = caretPosition;
            int selectLength = caretLength;

            if (selectLength == 0 && position >= digits)
            {
                return true;
            }

            string input = this.Text.Remove(position, selectLength);
            int source = input.Length;
            // At the end of the text with a digit before the caret, a rejected character ends
            // input without error and stays in the buffer for the caller.
            bool isAtEndPosition = position >= input.Length;
            int isAtEndPositionOffset = 1;
            string after = input.Substring(position);
            input = input.Substring(0, position);

            if (inputBuffer != null)
            {
                hasContent = false;
                while (position < digits && inputBuffer.Length > 0)
                {
                    char character = inputBuffer[0];
                    if (!IsDigit(character))
                    {
                        if (isAtEndPosition && position >= isAtEndPositionOffset)
                        {
                            break;
                        }

                        inputBuffer.Remove(0, 1);
                        hasInvalidCharacters = true;
                        continue;
                    }

                    string candidateResultString = input + character;
                    value = int.Parse(candidateResultString, System.Globalization.CultureInfo.CurrentCulture);

                    // Past MaxValue, input stops; away from the end the character is flagged, and
                    // with nothing accepted yet the method returns false.
                    if (value > maximum)
                    {
                        if (isAtEndPosition && position >= isAtEndPositionOffset)
                        {
                            hasContent = true;
                            break;
                        }

                        hasInvalidCharacters = true;
                        break;
                    }

                    // A value below MinValue is kept while some count of extra digits, up to the
                    // width, could bring it into range; canFormNumber stays true when none can.
                    // With range 10..50 and width 2, typing 3 is kept since 30..50 is reachable,
                    // but 7 is refused.
                    if (value < minimum)
                    {
                        bool canFormNumber = true;

                        for (int rearSearchLength = isAtEndPositionOffset; rearSearchLength <= digits - candidateResultString.Length; rearSearchLength++)
                        {
                            if (IsIn(minimum, maximum, value, rearSearchLength))
                            {
                                canFormNumber = false;
                                break;
                            }
                        }

                        if (canFormNumber)
                        {
                            if (isAtEndPosition && position >= isAtEndPositionOffset)
                            {
                                hasContent = true;
                                break;
                            }

                            hasInvalidCharacters = true;
                            break;
                        }
                    }

                    inputBuffer.Remove(0, 1);

                    input = candidateResultString;
                    position++;
                    hasContent = true;
                    source = input.Length;
                }
            }

            if (!hasContent)
            {
                return false;
            }

            caretPosition = position;
            caretLength = 0;

            // The tail is reappended only if the last parsed value didn't pass MaxValue. It stops
            // at the first character that would exceed MaxValue or, at full width, leave the
            // range, and the rest is dropped.
            if (value <= maximum)
            {
                while (position < digits && after.Length > 0)
                {
                    char character = after[0];
                    after = after.Remove(0, 1);

                    string candidateResultString = input + character;
                    value = int.Parse(candidateResultString, System.Globalization.CultureInfo.CurrentCulture);

                    if ((candidateResultString.Length >= digits && (value < minimum || value > maximum)) || value > maximum)
                    {
                        break;
                    }

                    input = candidateResultString;
                    position++;
                    source = input.Length;
                }
            }

            _currentLength = source;
            // The leading 0 lets an empty result parse as 0.
            _innerValue = int.Parse("0" + input, System.Globalization.CultureInfo.CurrentCulture);

            return true;
        }

        /// <summary>
        /// Variable mode has no prompt chars, so the selection comes back as is. Fixed
        /// right-to-left clips the selection to start at the first typed digit, so selecting 0..3
        /// of __12 gives 1.
        /// </summary>
        public override string GetSelectedTextExcludePromptChar()
        {
            if (!RightToLeft)
            {
                return base.GetSelectedTextExcludePromptChar();
            }

            if (!FixLength)
            {
                return SelectedText;
            }

            string text = Text;
            if (!string.IsNullOrEmpty(text))
            {
                int maximum = Math.Max(SelectionStart, SelectionEnd);
                int minimum = Math.Min(SelectionStart, SelectionEnd);
                minimum = Math.Max(minimum, text.Length - CurrentLength);
                int candidate = maximum - minimum;
                if (candidate > 0)
                {
                    return text.Substring(minimum, candidate);
                }
            }

            return string.Empty;
        }

        public override object Snap()
        {
            return new IntegerSegmentExSnapPackage(this);
        }

        /// <summary>
        /// A package of another type leaves _fixLength unchanged.
        /// </summary>
        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);
            IntegerSegmentExSnapPackage sp = snapPackage as IntegerSegmentExSnapPackage;
            if (sp != null)
            {
                _fixLength = sp._fixLength;
            }
        }

        #endregion Public Members
    }
}
