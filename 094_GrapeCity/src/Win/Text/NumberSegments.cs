/*
 * Edits a signed decimal number as five child segments in a fixed order: sign prefix, integer
 * digits, decimal separator, decimal digits and sign suffix. Edits such as Insert, Replace and
 * Remove first filter the typed text with GetValidInput and strip sign characters through
 * ProcessSign. They then hand the digits to InsertOrReplaceTextCore, which routes them to the
 * integer or decimal part and places the caret. Whole-value paths (SetText, SetValue, AssignValue)
 * clear all parts and rebuild them, and SetText accepts text only when the rebuilt display
 * reproduces it exactly. The sign lives in a shared SignState that ValueSign can restrict, and
 * Insert, Replace and Remove's main path end by raising ValidateValue so subscribers can add to
 * the reported result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using GrapeCity.Win.Views;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Represents a group of the segments that is connected tightly.
    /// </summary>
    /// <remarks>
    /// Should not be a little weird because that this type is just like utility type. Name is maybe okay.
    /// </remarks>
    internal class NumberSegments : Segments
    {
        #region Fields

        /// <summary>
        /// Total digit budget shared by the integer and decimal parts. MaxValue, MinValue and
        /// GetFillingText give the decimal part at most DecimalMaxLength minus
        /// IntegerPart.MaxDigits digits, so 20 integer digits leave at most 8 decimal digits.
        /// </summary>
        public static readonly int DecimalMaxLength = 28;
        public static readonly int DecimalMinLength = 1;

        /// <summary>
        /// Indices into Children that match the order in which the constructor adds the segments; 0
        /// and 4 are the sign literals and 2 is the separator, which AdjustSelection and
        /// InsertOrReplaceTextCore rely on.
        /// </summary>
        public const int SignPrefixSegmentIndex = 0;
        public const int IntegerPartSegmentIndex = 1;
        public const int DecimalSeparetorSegmentIndex = 2;
        public const int DecimalPartSegmentIndex = 3;
        public const int SignSuffixSegmentIndex = 4;

        /// <summary>
        /// Current sign of the number; None goes with an empty number. Changes go through the
        /// SignState setter so both sign literal segments follow.
        /// </summary>
        private SignState _signState = SignState.Positive;
        private SignLiteralSegment _signPrefix;
        private IntegerPartSegment _integerPart;
        private DecimalSeparatorSegment _decimalSeparetor;
        private DecimalPartSegment _decimalPart;
        private SignLiteralSegment _signSuffix;
        /// <summary>
        /// Restriction on which signs the number may take; NoControl lets either sign be typed or
        /// assigned.
        /// </summary>
        private ValueSignControl _valueSign;
        /// <summary>
        /// Rounding mode passed to NumberEditor.RoundValue whenever a decimal value is written into
        /// the parts.
        /// </summary>
        private RoundPattern _roundPattern = RoundPattern.MidpointRoundAwayFromZero;
        private bool _allowDeleteToNull;

        #endregion Fields

        #region Initializers

        /// <summary>
        /// Builds a prefix whose positive text is empty and whose negative text is the current
        /// thread culture's negative sign, and a suffix that is empty for both signs. Children is
        /// unlocked only while the segments are added in index order and locked afterwards, so the
        /// list stays fixed. The initial sign and default caret are applied last because both end
        /// up reading the child segments.
        /// </summary>
        public NumberSegments()
        {
            _signPrefix = new SignLiteralSegment(string.Empty, Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign, SignState.Positive);
            _integerPart = new IntegerPartSegment(this);
            _decimalSeparetor = new DecimalSeparatorSegment(this);
            _decimalPart = new DecimalPartSegment(this);
            _signSuffix = new SignLiteralSegment(string.Empty, string.Empty, SignState.Positive);

            Children.Unlock();
            Children.Add(_signPrefix);
            Children.Add(_integerPart);
            Children.Add(_decimalSeparetor);
            Children.Add(_decimalPart);
            Children.Add(_signSuffix);
            Children.Lock();

            // 初期状態の更新
            AssignSignState(SignState.Positive);
            ResetDefaultSelection();
        }

        #endregion Initializers

        #region Properties

        public SignLiteralSegment SignPrefix
        {
            get { return _signPrefix; }
        }

        public IntegerPartSegment IntegerPart
        {
            get { return _integerPart; }
        }

        public DecimalSeparatorSegment DecimalSeparetor
        {
            get { return _decimalSeparetor; }
        }

        public DecimalPartSegment DecimalPart
        {
            get { return _decimalPart; }
        }

        public SignLiteralSegment SignSuffix
        {
            get { return _signSuffix; }
        }

        /// <summary>
        /// Private setter that keeps the two sign literal segments in step with the stored sign,
        /// then moves the selection off any literal or the separator. The selection is adjusted
        /// even when the sign is unchanged, so assigning the same sign still normalizes the caret.
        /// </summary>
        public SignState SignState
        {
            get { return _signState; }
            private set
            {
                if (value != _signState)
                {
                    _signState = value;
                    SignPrefix.SignState = value;
                    SignSuffix.SignState = value;
                    AdjustSelection();
                }
                else
                {
                    AdjustSelection();
                }
            }
        }

        /// <summary>
        /// Switching to Negative or Positive forces the sign. A nonzero value of the opposite sign
        /// is reset to 0 first, so 5 becomes 0 when Negative is chosen, while a value that already
        /// matches keeps its magnitude and an empty value gets SignState None. Switching to
        /// NoControl only stores the setting and leaves value and sign alone.
        /// </summary>
        public ValueSignControl ValueSign
        {
            get { return _valueSign; }
            set
            {
                if (value != this.ValueSign)
                {
                    _valueSign = value;
                    decimal? current = Value;

                    if (value == ValueSignControl.Negative)
                    {
                        if (current != null)
                        {
                            // 符号状態が正符号で現在のテキスト値が0以外の場合は、値を0にリセットする
                            if (SignState == SignState.Positive && current != 0M)
                            {
                                AssignValue(0m, false);
                            }
                            SignState = SignState.Negative;
                        }
                        else
                        {
                            SignState = SignState.None;
                        }
                    }
                    else if (value == ValueSignControl.Positive)
                    {
                        if (current != null)
                        {
                            // 符号状態が負符号で現在のテキスト値が0以外の場合は、値を0にリセットする
                            if (SignState == SignState.Negative && current != 0M)
                            {
                                AssignValue(0m, false);
                            }
                            SignState = SignState.Positive;
                        }
                        else
                        {
                            SignState = SignState.None;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the decimal part's value to the integer part's value, but only while the decimal
        /// separator is shown, and negates the sum when the sign is Negative. The result is null
        /// whenever the integer part has no value, whatever the decimal part holds.
        /// </summary>
        public decimal? Value
        {
            get
            {
                decimal? value = null;
                decimal? integerValue = this.IntegerPart.Value;
                if (integerValue != null)
                {
                    value = integerValue;
                    if (this.DecimalSeparetor.ShowDecimalSeparator)
                    {
                        decimal? decimalValue = this.DecimalPart.Value;
                        if (decimalValue != null)
                        {
                            value += decimalValue;
                        }
                    }
                }

                if (value != null && SignState == SignState.Negative)
                {
                    return decimal.Negate(value.Value);
                }
                else
                {
                    return value;
                }
            }
        }

        public RoundPattern RoundPattern
        {
            get { return _roundPattern; }
            set
            {
                if (_roundPattern != value)
                {
                    _roundPattern = value;
                }
            }
        }

        /// <summary>
        /// With ValueSign Negative the largest allowed value is zero built with a scale of
        /// DecimalPart.Length, giving 0.00 for length 2. Otherwise a string of nines is parsed in
        /// the invariant culture: IntegerPart.MaxDigits nines, a point, then decimal nines capped
        /// by the 28-digit budget, so 3 integer and 2 decimal digits give 999.99. If parsing fails,
        /// the largest decimal value is returned.
        /// </summary>
        public decimal MaxValue
        {
            get
            {
                if (ValueSign == ValueSignControl.Negative)
                {
                    return new decimal(0, 0, 0, false, (byte)this.DecimalPart.Length);
                }
                else
                {
                    NumberFormatInfo formatInfo = CultureInfo.InvariantCulture.NumberFormat;
                    string maxValueString = formatInfo.PositiveSign +
                            new string('9', this.IntegerPart.MaxDigits) +
                            formatInfo.NumberDecimalSeparator +
                            new string('9', Math.Min(DecimalMaxLength - this.IntegerPart.MaxDigits, this.DecimalPart.MaxDigits));
                    decimal maxValue;
                    if (decimal.TryParse(maxValueString, NumberStyles.Number, formatInfo, out maxValue))
                    {
                        return maxValue;
                    }
                    else
                    {
                        return new decimal(-1, -1, -1, false, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of MaxValue. With ValueSign Positive the smallest value is zero scaled to
        /// DecimalPart.Length; otherwise it is the negated string of nines, such as -999.99 for 3
        /// integer and 2 decimal digits, falling back to the smallest decimal value when parsing
        /// fails.
        /// </summary>
        public decimal MinValue
        {
            get
            {
                if (ValueSign == ValueSignControl.Positive)
                {
                    return new decimal(0, 0, 0, false, (byte)this.DecimalPart.Length);
                }
                else
                {
                    NumberFormatInfo formatInfo = CultureInfo.InvariantCulture.NumberFormat;
                    string minValueString = formatInfo.NegativeSign +
                            new string('9', this.IntegerPart.MaxDigits) +
                            formatInfo.NumberDecimalSeparator +
                            new string('9', Math.Min(DecimalMaxLength - this.IntegerPart.MaxDigits, this.DecimalPart.MaxDigits));
                    decimal minValue;
                    if (decimal.TryParse(minValueString, NumberStyles.Number, formatInfo, out minValue))
                    {
                        return minValue;
                    }
                    else
                    {
                        return new decimal(-1, -1, -1, true, 0);
                    }
                }
            }
        }

        /// <summary>
        /// When true, Remove may clear the whole number to null instead of leaving zero digits; the
        /// conditions are checked in Remove.
        /// </summary>
        public bool AllowDeleteToNull
        {
            get { return _allowDeleteToNull; }
            set { _allowDeleteToNull = value; }
        }

        #endregion //Properties

        #region Segments Members

        /// <summary>
        /// Simple mode is tied to whether alternate text is shown; the setter ignores assignments,
        /// so the mode cannot be set on its own.
        /// </summary>
        public override bool IsSimpleMode
        {
            get { return IsShowAlternateText; }
            protected set { }
        }

        #endregion Segments Members

        #region Segments Overrides

        /// <summary>
        /// Default caret sits in the integer part after its last character.
        /// </summary>
        public override CharPosition DefaultSelection
        {
            get { return new CharPosition(1, _integerPart.Length); }
        }

        #endregion Segments Overrides

        #region Methods

        /// <summary>
        /// Inserts typed text at the caret. The text is reduced to digits, signs and one decimal
        /// separator, with group separators dropped; if nothing remains the insert fails, adding
        /// HasInvalid when the input was not empty. Signs are then stripped into a new sign, so
        /// typing '-' alone only changes the sign, which is why an empty value is set to 0 below.
        /// Inserting '-12' into an empty number gives sign Negative and digits 12.
        /// </summary>
        public override OperationResult Insert(ref string text)
        {
            // 入力値から有効なデータを取得する
            OperationResult result = OperationResult.Success;
            string validText = this.GetValidInput(text,
                includeSign: true,
                includeOneDecimalSeparator: true,
                includeGroupSeparator: false);
            if (string.IsNullOrEmpty(validText))
            {
                result = OperationResult.Fail;
                if (!string.IsNullOrEmpty(text))
                {
                    result |= OperationResult.HasInvalid;
                }
                return result;
            }
            // Some characters were filtered out, so the caller's text is replaced with what will
            // actually be used and HasInvalid is reported.
            if (validText != text)
            {
                text = validText;
                result = OperationResult.HasInvalid;
            }

            // Alternate text is hidden first so the edit applies to the real digits.
            if (this.IsShowAlternateText)
            {
                this.HideAlternateText();
            }

            SignState newSignState = this.SignState;

            OperationResult signProcessResult;
            // ProcessSign returns true only when sign characters were removed, and its result
            // flags are merged only then.
            bool signProcessed = this.ProcessSign(ref text, ref newSignState, out signProcessResult);

            if (signProcessed)
            {
                result |= signProcessResult;
            }

            if (!string.IsNullOrEmpty(text))
            {
                // 符号処理に失敗した場合に元データを復元するためのデータを一時退避する
                object processRequiredData = Snap();
                
                result |= InsertOrReplaceTextCore(ref text, /*isReplace*/false, /*includePrompt*/false);

                // 符号処理が指定されていて処理に失敗している場合は元の状態に復元する
                if (signProcessed && (result & OperationResult.Fail) == OperationResult.Fail)
                {
                    Revert(processRequiredData);
                    // After reverting the digits, Fail is removed so that input carrying a sign
                    // still succeeds as a sign change even when its digits did not fit.
                    result &= ~OperationResult.Fail;
                }
            }

            // 符号だけを入力された場合に、入力符号に合わせて値を0として通知する
            if (this.Value == null)
            {
                this.AssignValue(0m, false);
            }
            // None is mapped to Positive because a value always exists at this point, having been
            // set to 0 above if empty; AssignSignState still lets ValueSign override the choice.
            this.AssignSignState(newSignState == SignState.None ? SignState.Positive : newSignState);

            // Subscribers to ValidateValue can add flags to the result returned to the caller.
            result |= this.ValidateAndUpdate();

            return result;
        }


        /// <summary>
        /// Replaces the selection with text using the same filtering, sign and rollback steps as
        /// Insert. Group separators in the input are not reported: HasInvalid is set only when
        /// characters other than digits, signs, group separators and one decimal separator were
        /// present, though the group separators are still removed before inserting.
        /// </summary>
        public override OperationResult Replace(ref string text)
        {
            OperationResult result = OperationResult.Success;
            string validText = this.GetValidInput(text,
                includeSign: true,
                includeOneDecimalSeparator: true,
                includeGroupSeparator: false);

            if (string.IsNullOrEmpty(validText))
            {
                result = OperationResult.Fail;
                if (!string.IsNullOrEmpty(text))
                {
                    result |= OperationResult.HasInvalid;
                }
            }
            else
            {
                if (this.GetValidInput(text,
                    includeSign: true,
                    includeOneDecimalSeparator: true,
                    includeGroupSeparator: true) != text)
                {
                    result = OperationResult.HasInvalid;
                }
                text = validText;
            }

            if (this.IsShowAlternateText)
            {
                this.HideAlternateText();
            }

            // True when the text holds at least one digit or decimal separator rather than only
            // sign characters.
            bool isValidIntegerText = !string.IsNullOrEmpty(this.GetValidInput(text,
                includeSign: false,
                includeOneDecimalSeparator: true,
                includeGroupSeparator: false));
            bool signStateIsNotModified = (this.Text == this.SelectedText);


            // When the whole text is selected and digits are coming, the replacement starts from a
            // positive sign, so replacing all of '-5' with '7' gives 7. A sign in the text still
            // wins through ProcessSign, and a partial selection keeps the current sign.
            SignState newSignState = signStateIsNotModified && isValidIntegerText ? SignState.Positive : this.SignState;

            OperationResult signProcessResult;
            bool signProcessed = this.ProcessSign(ref text, ref newSignState, out signProcessResult);

            if (signProcessed)
            {
                result |= signProcessResult;
            }

            if (!string.IsNullOrEmpty(text))
            {
                // 符号処理に失敗した場合に元データを復元するためのデータを一時退避する
                object processRequiredData = Snap();

                result |= InsertOrReplaceTextCore(ref text, /*isReplace*/true, /*includePrompt*/false);

                // 符号処理が指定されていて処理に失敗している場合は元の状態に復元する
                if (signProcessed && (result & OperationResult.Fail) == OperationResult.Fail)
                {
                    Revert(processRequiredData);
                    result &= ~OperationResult.Fail;
                }
            }

            // 符号だけを入力された場合に、入力符号に合わせて値を0として通知する
            if (this.Value == null)
            {
                this.AssignValue(0m, false);
            }
            this.AssignSignState(newSignState == SignState.None ? SignState.Positive : newSignState);

            result |= this.ValidateAndUpdate();

            return result;
        }

        /// <summary>
        /// Deletes the selection. With a collapsed caret nothing is deleted; the call only clears
        /// the number to null when AllowDeleteToNull is set, both parts are at their minimum digit
        /// counts holding only zeros, and the separator is hidden or the decimal MinDigits is above
        /// zero. In every other collapsed case it still reports Success.
        /// </summary>
        public override OperationResult Remove()
        {
            if (this.SelectionStart == this.SelectionEnd)
            {
                // 整数部が最少桁の時にクリアする
                if (this.AllowDeleteToNull &&
                    IntegerPart.Digits.Length == IntegerPart.MinDigits &&
                    string.IsNullOrEmpty(IntegerPart.Digits.TrimStart('0')))
                {
                    // 小数点非表示の場合、桁数に関わらずnullに設定する
                    if (DecimalPart.CurrentLength == DecimalPart.MinDigits &&
                        string.IsNullOrEmpty(DecimalPart.Digits.TrimEnd('0')))
                    {
                        if (this.DecimalSeparetor.CurrentLength == 0)
                        {
                            this.Clear();
                            return OperationResult.Success;
                        }
                        else
                        {
                            // 小数部最少桁数 > 0：小数点が表示されている、且つ小数部が最少桁の場合
                            if (this.DecimalPart.MinDigits > 0)
                            {
                                this.Clear();
                                return OperationResult.Success;
                            }
                        }
                    }
                }

                return OperationResult.Success;
            }

            // While alternate text is shown, a deletion only hides it and leaves the digits in
            // place.
            if (this.IsShowAlternateText)
            {
                this.HideAlternateText();
                return OperationResult.Success;
            }

            // 整数部が最少桁の時にクリアする
            if (this.AllowDeleteToNull &&
                IntegerPart.Digits.Length == IntegerPart.MinDigits &&
                string.IsNullOrEmpty(IntegerPart.Digits.TrimStart('0')))
            {
                // 小数点非表示の場合、桁数に関わらずnullに設定する
                if (DecimalPart.CurrentLength == DecimalPart.MinDigits &&
                    string.IsNullOrEmpty(DecimalPart.Digits.TrimEnd('0')))
                {
                    if (this.DecimalSeparetor.CurrentLength == 0)
                    {
                        this.Clear();
                        return OperationResult.Success;
                    }
                    else
                    {
                        // 小数部最少桁数 > 0：小数点が表示されている、且つ小数部が最少桁の場合
                        if (this.DecimalPart.MinDigits > 0)
                        {
                            this.Clear();
                            return OperationResult.Success;
                        }
                    }
                }
            }

            // テキストを全部選択されている場合にクリアする
            if (this.AllowDeleteToNull &&
                this.SelectedText == this.Text &&
                !string.IsNullOrEmpty(this.Text))
            {
                this.Clear();
                return OperationResult.Success;
            }

            // Deleting the whole text without AllowDeleteToNull resets the sign to positive before
            // the digits are removed below, so the remaining value is not left negative.
            if (this.SelectedText == this.Text)
            {
                this.AssignSignState(SignState.Positive);
            }

            OperationResult result = OperationResult.Success;

            // AdjustSelection moves the ends off the sign literals and the separator. If that
            // collapses the selection, as when only the prefix was selected, nothing is removed
            // and Fail is returned.
            this.AdjustSelection();

            if (this.SelectionStart == this.SelectionEnd)
            {
                return OperationResult.Fail;
            }

            // Start and end are ordered so a backward selection removes the same range as a
            // forward one.
            CharPosition startPosition = this.SelectionStart < this.SelectionEnd ? this.SelectionStart : this.SelectionEnd;
            CharPosition endPosition = this.SelectionStart < this.SelectionEnd ? this.SelectionEnd : this.SelectionStart;

            // Each child in the selected segment range, walked from the last to the first, removes
            // its own selected characters.
            for (int i = endPosition.SegmentIndex; i >= startPosition.SegmentIndex; i--)
            {
                result |= this.Children[i].Remove();
            }

            result |= this.ValidateAndUpdate();

            // Caret is placed in the first selected segment at that segment's selection end after
            // the removal.
            CharPosition newPosition = new CharPosition(startPosition.SegmentIndex, this.Children[startPosition.SegmentIndex].SelectionEnd);
            Select(newPosition, newPosition);

            return result;
        }

        /// <summary>
        /// Empties the number: sign None, which also updates both literals, then the decimal part,
        /// separator and integer part are cleared, leaving Value null, and the caret returns to the
        /// default position.
        /// </summary>
        public override void Clear()
        {
            this.SignState = SignState.None;

            _decimalPart.Clear();
            _decimalSeparetor.Clear();
            _integerPart.Clear();

            this.ResetDefaultSelection();
        }

        /// <summary>
        /// Sets the whole text at once by trying candidate signs, each a full clear and rebuild
        /// through TrySetText. Positive is tried unless only negatives are allowed, then Negative
        /// unless only positives are allowed, and finally None, which matches only the empty
        /// display. On success the caller's text is set to empty; when no candidate matches, Fail
        /// is returned and the number is left cleared by the None attempt.
        /// </summary>
        public override OperationResult SetText(ref string text)
        {
            if (this.IsShowAlternateText)
            {
                this.HideAlternateText();
            }

            if (string.IsNullOrEmpty(text))
            {
                this.Clear();
                return OperationResult.Success;
            }

            OperationResult result;

            // 符号値制御により、取れる符号の値を制限する
            if (this.ValueSign == ValueSignControl.Positive ||
                this.ValueSign == ValueSignControl.NoControl)
            {
                result = TrySetText(text, SignState.Positive);
                // 成功したのでこのパターンで入力値を設定する
                if (result == OperationResult.Success)
                {
                    text = string.Empty;
                    return result;
                }
            }

            if (this.ValueSign == ValueSignControl.Negative ||
                this.ValueSign == ValueSignControl.NoControl)
            {
                result = TrySetText(text, SignState.Negative);
                if (result == OperationResult.Success)
                {
                    text = string.Empty;
                    return result;
                }
            }

            result = TrySetText(text, SignState.None);
            if (result == OperationResult.Success)
            {
                text = string.Empty;
                return result;
            }

            return OperationResult.Fail;
        }

        /// <summary>
        /// Clears the number, applies the candidate sign, and requires the text to begin with the
        /// prefix and end with the suffix as they read for that sign. The middle may hold only
        /// digits, group separators and one decimal separator; group separators are then removed
        /// and the digits are split at the separator into the two parts. Finally the rebuilt Text
        /// must equal the input exactly.
        /// </summary>
        private OperationResult TrySetText(string text, SignState signState)
        {
            text = text ?? string.Empty;
            this.Clear();

            this.AssignSignState(signState);
            string newText = text;
            if (signState == SignState.None)
            {
                if (newText == this.Text)
                {
                    return OperationResult.Success;
                }
                else
                {
                    return OperationResult.Fail;
                }
            }
            if (newText.StartsWith(_signPrefix.Text))
            {
                newText = newText.Substring(_signPrefix.Length);
            }
            else
            {
                return OperationResult.Fail;
            }
            if (newText.EndsWith(_signSuffix.Text))
            {
                newText = newText.Substring(0, newText.Length - _signSuffix.Length);
            }
            else
            {
                return OperationResult.Fail;
            }
            string tempText = this.GetValidInput(
                newText,
                /*includeSign*/ false,
                /*includeOneDecimalSeparator*/ true,
                /*includeGroupSeparator*/ true);
            // A second decimal separator or any other character is dropped by the filter, so any
            // difference means the text is rejected.
            if (tempText != newText)
            {
                return OperationResult.Fail;
            }

            tempText = this.GetValidInput(
                tempText,
                /*includeSign*/false,
                /*includeOneDecimalSeparator*/ true,
                /*includeGroupSeparator*/ false);

            OperationResult result = OperationResult.Success;

            // Splits at the first separator, so '12.5' sets integer '12', the separator and
            // decimals '5'; text without a separator fills only the integer part, leaving the
            // separator and decimal part as cleared.
            int index = tempText.IndexOf(_decimalSeparetor.DecimalSeparator);
            if (index != -1)
            {
                string integerText = tempText.Substring(0, index);
                string decimalSeparatrText = this.DecimalSeparetor.DecimalSeparator.ToString();
                string decimalPartText = tempText.Substring(index + 1);

                result |= _integerPart.SetText(ref integerText);
                result |= _decimalSeparetor.SetText(ref decimalSeparatrText);
                result |= _decimalPart.SetText(ref decimalPartText);
            }
            else
            {
                result |= _integerPart.SetText(ref tempText);
            }

            // Round-trip check: input that the parts would display differently is rejected, even
            // when each part accepted its digits.
            if (text != this.Text)
            {
                return OperationResult.Fail;
            }

            if (result == OperationResult.Success)
            {
                this.ResetDefaultSelection();
                return result;
            }
            else
            {
                return OperationResult.Fail;
            }
        }


        #endregion Methods

        #region Utility methods

        /// <summary>
        /// Routes unsigned text into the integer or decimal part and positions the caret; on
        /// completion the caller's text is set to empty. The decimal separator is kept only when
        /// decimals are allowed and the separator is hidden, lies inside the selection, or is
        /// inserted alone at a collapsed caret. Otherwise it is dropped, so typing '1.5' while the
        /// separator is shown and not selected inserts '15' and reports HasInvalid.
        /// </summary>
        protected override OperationResult InsertOrReplaceTextCore(ref string text, bool isReplace, bool includePrompt)
        {
            if (string.IsNullOrEmpty(text))
            {
                return OperationResult.Success;
            }

            OperationResult result = OperationResult.Success;
            string validInput = this.GetValidInput(
                text,
                /*includeSign*/false,
                /*includeOneDecimalSeparator*/this.DecimalPart.MaxDigits > 0
                    &&
                    (
                        !this.DecimalSeparetor.ShowDecimalSeparator
                        || this.DecimalSeparetor.SelectionStart != this.DecimalSeparetor.SelectionEnd
                        || (!isReplace && this.SelectionStart == this.SelectionEnd && text == this.DecimalSeparetor.DecimalSeparator.ToString()) /* 小数点を挿入 */
                    )
                ,
                /*includeGroupSeparator*/false);

            if (string.IsNullOrEmpty(validInput))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    return OperationResult.Fail | OperationResult.HasInvalid;
                }
                else
                {
                    return OperationResult.Fail;
                }
            }
            if (validInput != text)
            {
                result |= OperationResult.HasInvalid;
            }


            this.AdjustSelection();

            CharPosition newPosition = this.SelectionEnd;

            // ユーザー入力可能桁数
            int excludeLengthBeforeSelectEnd = (this._integerPart.Length - Math.Max(this._integerPart.SelectionStart, this._integerPart.SelectionEnd));
            // A non-empty selection is removed first, decimal part back to integer part, and the
            // caret moves to the selection start within its segment.
            if (SelectionStart != SelectionEnd)
            {
                result |= _decimalPart.RemoveCore( /*thisIsParsialRemove*/true);
                result |= _decimalSeparetor.Remove();
                result |= _integerPart.RemoveCore( /*thisIsParsialRemove*/true);

                newPosition = SelectionStart < SelectionEnd ? SelectionStart : SelectionEnd;
                newPosition.Offset = this.Children[newPosition.SegmentIndex].SelectionEnd;
            }

            int newInputSeparatorIndex = validInput.IndexOf(DecimalSeparetor.DecimalSeparator);

            // Input containing a separator splits the number: characters before it go to the
            // integer digits, those after it to the decimal digits.
            if (newInputSeparatorIndex != -1)
            {
                // Empty number: both parts are set directly. Integer digits beyond MaxDigits are
                // cut and flagged HasUnprocessedInput, as are decimal digits beyond the decimal
                // MaxDigits. The caret lands after the typed decimals, capped by the decimal
                // length, so '12.345' with 2 allowed decimals flags the overflow and uses min(3,
                // DecimalPart.Length).
                if (this.Value == null)
                {
                    string integerValidInput = validInput.Substring(0, newInputSeparatorIndex);
                    string decimalValidInput = validInput.Substring(newInputSeparatorIndex + 1);

                    OperationResult integerPartResult = OperationResult.Success;
                    if (integerValidInput.Length > _integerPart.MaxDigits)
                    {
                        integerValidInput = integerValidInput.Substring(0, _integerPart.MaxDigits);
                        integerPartResult |= OperationResult.HasUnprocessedInput;
                    }

                    integerPartResult |= _integerPart.SetText(ref integerValidInput);

                    this.DecimalSeparetor.ShowDecimalSeparator = true;

                    bool overflowDecimalInputCharacter = false;
                    if (decimalValidInput.Length > this.DecimalPart.MaxDigits)
                    {
                        overflowDecimalInputCharacter = true;
                    }

                    OperationResult decimalPartResult = this.DecimalPart.SetText(ref decimalValidInput);
                    if (overflowDecimalInputCharacter)
                    {
                        decimalPartResult |= OperationResult.HasUnprocessedInput;
                    }

                    result |= this.MergeInsertOrReplaceOperationResult(integerPartResult, decimalPartResult);

                    newPosition = new CharPosition(DecimalPartSegmentIndex, Math.Min(validInput.Length - newInputSeparatorIndex - 1, this.DecimalPart.Length));
                }
                else
                {
                    // Typing a separator into a number without one splits the existing integer
                    // text at the caret: characters before it stay integer digits and those after
                    // it become decimal digits, with group separators filtered out. Integer '1234'
                    // with the caret after '12' becomes 12 and decimals 34.
                    if (!this.DecimalSeparetor.ShowDecimalSeparator)
                    {
                        string integerReal = _integerPart.Text;
                        string validIntegerPrefix = GetValidInput(
                            integerReal.Substring(0, _integerPart.SelectionEnd),
                            /* includeSign*/false,
                            /* includeOneDecimalSeparator*/false,
                            /* includeGroupSeparator*/false
                            );
                        string validIntegerSufix = GetValidInput(
                            integerReal.Substring(_integerPart.SelectionEnd),
                            /* includeSign*/false,
                            /* includeOneDecimalSeparator*/false,
                            /* includeGroupSeparator*/false
                            );
                        result |= _integerPart.SetText(ref validIntegerPrefix);

                        this.DecimalSeparetor.ShowDecimalSeparator = true;

                        result |= _decimalPart.SetText(ref validIntegerSufix);
                    }

                    // The typed digits before and after the separator are then inserted at the
                    // current selections of the integer and decimal parts; with nothing after the
                    // separator, the decimal caret moves to its start.
                    string newIntegerText = validInput.Substring(0, newInputSeparatorIndex);
                    OperationResult insertIntegerResult = _integerPart.InsertOrReplaceTextCore(ref newIntegerText, isReplace);
                    if (validInput.Length > newInputSeparatorIndex + 1)
                    {
                        string newDecimalText = validInput.Substring(newInputSeparatorIndex + 1);
                        OperationResult insertDecimalResult = _decimalPart.InsertOrReplaceTextCore(ref newDecimalText, isReplace);
                        result |= this.MergeInsertOrReplaceOperationResult(insertIntegerResult, insertDecimalResult);
                    }
                    else
                    {
                        result |= insertIntegerResult;
                        _decimalPart.Select(0, 0);
                    }
                    newPosition = new CharPosition(DecimalPartSegmentIndex, _decimalPart.SelectionEnd);
                }
            }
            else if (newPosition.SegmentIndex <= 1 || (newPosition.SegmentIndex == 2 && newPosition.Offset == 0))
            {
                // Without a separator, input goes to the integer part when the caret is in the
                // sign prefix, in the integer part or just before the separator; otherwise it goes
                // to the decimal part.
                result |= this.IntegerPart.InsertOrReplaceTextCore(ref validInput, isReplace);
                newPosition = new CharPosition(IntegerPartSegmentIndex, IntegerPart.SelectionEnd);
            }
            else
            {
                result |= _decimalPart.InsertOrReplaceTextCore(ref validInput, isReplace);
                newPosition = new CharPosition(DecimalPartSegmentIndex, _decimalPart.SelectionEnd);
            }

            // Both parts normalize their digits after the edit, which can change the integer
            // length, so the caret is corrected below.
            _integerPart.NormalizeDigits();
            _decimalPart.NormalizeDigits();

            if (newPosition.SegmentIndex == IntegerPartSegmentIndex)
            {
                // Caret is kept at least as far from the end of the integer part as the selection
                // end was before the edit; a new length of 6 with 3 characters excluded puts it at
                // offset 3 or later.
                newPosition.Offset = Math.Max(newPosition.Offset, _integerPart.Length - excludeLengthBeforeSelectEnd);
            }
            Select(newPosition, newPosition);

            text = string.Empty;

            return result;
        }

        /// <summary>
        /// Combines the two part results. If both failed, all flags including Fail are kept; if
        /// only one failed, its other flags are kept but Fail is dropped, so a split input that one
        /// part accepted still succeeds; if neither failed, the flags are united.
        /// </summary>
        private OperationResult MergeInsertOrReplaceOperationResult(OperationResult integerPartResult, OperationResult decimalPartResult)
        {
            OperationResult result = OperationResult.Success;
            if ((integerPartResult & OperationResult.Fail) == OperationResult.Fail &&
                (decimalPartResult & OperationResult.Fail) == OperationResult.Fail)
            {
                result = integerPartResult | decimalPartResult;
            }
            else if ((integerPartResult & OperationResult.Fail) == OperationResult.Fail ||
                (decimalPartResult & OperationResult.Fail) == OperationResult.Fail)
            {
                result |= (integerPartResult | decimalPartResult) & ~OperationResult.Fail;
            }
            else
            {
                result = integerPartResult | decimalPartResult;
            }
            return result;
        }

        /// <summary>
        /// includePrompt is not used; this overload behaves like Replace(ref string).
        /// </summary>
        public override OperationResult Replace(ref string text, bool includePrompt)
        {
            return this.Replace(ref text);
        }

        /// <summary>
        /// Filters input one character at a time. ASCII digits are always kept, the integer part's
        /// group separator only with includeGroupSeparator, the first decimal separator only with
        /// includeOneDecimalSeparator, and '+' and '-' only with includeSign; all other characters
        /// are dropped. With ',' as group and '.' as decimal separator, signs and one separator
        /// allowed, '-1,234.5.6' becomes '-1234.56'. A group separator equal to the decimal
        /// separator is handled as a group separator.
        /// </summary>
        private string GetValidInput(string input, bool includeSign, bool includeOneDecimalSeparator, bool includeGroupSeparator)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder();
            string newString = input;
            for (int i = 0; i < newString.Length; i++)
            {
                var newChar = newString[i];

                if (newChar >= '0' && newChar <= '9')
                {
                    result.Append(newChar);
                }
                else if (newChar == _integerPart.GroupSeparator)
                {
                    if (includeGroupSeparator)
                    {
                        result.Append(newChar);
                    }
                }
                else if (newChar == _decimalSeparetor.DecimalSeparator)
                {
                    if (includeOneDecimalSeparator)
                    {
                        result.Append(newChar);
                        // Once one separator has been kept, later separators are dropped.
                        includeOneDecimalSeparator = false;
                    }
                }
                else if (newChar == '+')
                {
                    if (includeSign)
                    {
                        result.Append(newChar);
                    }
                }
                else if (newChar == '-')
                {
                    if (includeSign)
                    {
                        result.Append(newChar);
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Keeps both selection ends inside editable digits. An end in the sign prefix moves to the
        /// start of the integer part; an end in the sign suffix moves to the end of the decimal
        /// part when the separator is shown, else to the end of the integer part. An end on the
        /// separator moves to the end of the integer part at offset 0, otherwise to the start of
        /// the decimal part. Select is called only when an end moved, and nothing happens in simple
        /// mode.
        /// </summary>
        private void AdjustSelection()
        {
            if (this.IsSimpleMode)
            {
                return;
            }

            CharPosition start = this.SelectionStart;
            CharPosition end = this.SelectionEnd;

            if (start.SegmentIndex < 1)
            {
                start = new CharPosition(1, 0);
            }
            else if (start.SegmentIndex > 3)
            {
                if (this._decimalSeparetor.ShowDecimalSeparator)
                {
                    start = new CharPosition(3, this._decimalPart.Length);
                }
                else
                {
                    start = new CharPosition(1, this._integerPart.Length);
                }
            }
            else if (start.SegmentIndex == 2)
            {
                if (start.Offset == 0)
                {
                    start = new CharPosition(1, this._integerPart.Length);
                }
                else
                {
                    start = new CharPosition(3, 0);
                }
            }

            if (end.SegmentIndex < 1)
            {
                end = new CharPosition(1, 0);
            }
            else if (end.SegmentIndex > 3)
            {
                if (this._decimalSeparetor.ShowDecimalSeparator)
                {
                    end = new CharPosition(3, this._decimalPart.Length);
                }
                else
                {
                    end = new CharPosition(1, this._integerPart.Length);
                }
            }
            else if (end.SegmentIndex == 2)
            {
                if (end.Offset == 0)
                {
                    end = new CharPosition(1, this._integerPart.Length);
                }
                else
                {
                    end = new CharPosition(3, 0);
                }
            }

            if (start != this.SelectionStart || end != this.SelectionEnd)
            {
                this.Select(start, end);
            }
        }

        /// <summary>
        /// Removes every '+' and '-' from text, and the last sign character decides the new sign,
        /// so '-+5' gives Positive and text '5'. ValueSign then forces the sign, reporting
        /// HasInvalid when the typed or incoming sign conflicts. Returns true only when some sign
        /// character was removed; empty text returns false with signState unchanged.
        /// </summary>
        protected bool ProcessSign(ref string text, ref SignState signState, out OperationResult operationResult)
        {
            operationResult = OperationResult.Success;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '-')
                {
                    signState = SignState.Negative;
                }
                else if (c == '+')
                {
                    signState = SignState.Positive;
                }
                else
                {
                    sb.Append(c);
                }
            }
            // 符号状態制現在の状態で制限する
            if (ValueSign == ValueSignControl.Positive)
            {
                if (signState == SignState.Negative)
                {
                    operationResult = OperationResult.HasInvalid;
                }
                signState = SignState.Positive;
            }
            else if (ValueSign == ValueSignControl.Negative)
            {
                if (signState == SignState.Positive)
                {
                    operationResult = OperationResult.HasInvalid;
                }
                signState = SignState.Negative;
            }

            var newText = sb.ToString();
            if (newText != text)
            {
                text = newText;
                return true;
            }

            return false;
        }

        /// <summary>
        /// None always passes through and empties the sign. Any other request is honored only under
        /// NoControl, while Negative or Positive control forces that sign whatever was requested.
        /// </summary>
        public void AssignSignState(SignState signState)
        {
            if (signState == SignState.None)
            {
                this.SignState = SignState.None;
            }
            else if (this.ValueSign == ValueSignControl.NoControl)
            {
                this.SignState = signState;
            }
            else if (this.ValueSign == ValueSignControl.Negative)
            {
                this.SignState = SignState.Negative;
            }
            else if (this.ValueSign == ValueSignControl.Positive)
            {
                this.SignState = SignState.Positive;
            }
        }

        /// <summary>
        /// Sets a value from code. A positive value under Negative control or a negative value
        /// under Positive control fails without changing anything, while zero passes either. After
        /// a successful write the sign follows the value, with zero counted as positive, and null
        /// sets None.
        /// </summary>
        public OperationResult SetValue(decimal? value, bool holdIntegerPartZreo)
        {
            if (value != null)
            {
                if (value.Value > 0m && this.ValueSign == ValueSignControl.Negative)
                {
                    return OperationResult.Fail;
                }
                if (value.Value < 0m && this.ValueSign == ValueSignControl.Positive)
                {
                    return OperationResult.Fail;
                }
            }
            bool success = this.AssignValue(value, holdIntegerPartZreo);
            if (success)
            {
                if (value != null)
                {
                    if (value.Value >= 0m)
                    {
                        this.AssignSignState(SignState.Positive);
                    }
                    else
                    {
                        this.AssignSignState(SignState.Negative);
                    }
                }
                else
                {
                    this.AssignSignState(SignState.None);
                }
                return OperationResult.Success;
            }
            else
            {
                return OperationResult.Fail;
            }
        }

        /// <summary>
        /// Clears all three parts, then writes the rounded value into them; null leaves the number
        /// empty and returns true. The sign is not touched here, so callers set it afterwards, and
        /// the caret moves to the default position only on success.
        /// </summary>
        public bool AssignValue(decimal? value, bool holdIntegerPartZreo)
        {
            this._decimalPart.Clear();
            this._decimalSeparetor.Clear();
            this._integerPart.Clear();

            if (value == null)
            {
                return true;
            }

            OperationResult result = RoundValueAndSetTextForEachPart(value, holdIntegerPartZreo);
            if (result == OperationResult.Success)
            {
                this.ResetDefaultSelection();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rounds to DecimalPart.MaxDigits places with RoundPattern, formats the absolute value in
        /// the current culture, since the sign is kept in SignState, and splits it at the first
        /// character of that culture's decimal separator. Leading integer zeros are trimmed unless
        /// holdIntegerPartZreo is set and the integer part allows digits, so by default 0.5 gives
        /// integer text '' and decimals '5' when at least one decimal is allowed.
        /// </summary>
        private OperationResult RoundValueAndSetTextForEachPart(decimal? value, bool holdIntegerPartZreo)
        {
            OperationResult result = OperationResult.Success;
            decimal rounedValue = NumberEditor.RoundValue(value.Value, _decimalPart.MaxDigits, this.RoundPattern);
            int reservedDecimalCountPriorToAllocate = this.DecimalPart.MaxDigits;

            string valueString = Math.Abs(rounedValue).ToString(CultureInfo.CurrentCulture);
            int decimalSeparatorIndex = valueString.IndexOf(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
            if (decimalSeparatorIndex != -1)
            {
                string integerString = valueString.Substring(0, decimalSeparatorIndex);
                if (!holdIntegerPartZreo || this.IntegerPart.MaxDigits <= 0)
                {
                    integerString = integerString.TrimStart('0');
                }
                string decimalSeparatorString = this.DecimalSeparetor.DecimalSeparator.ToString();
                string decimalString = valueString.Substring(decimalSeparatorIndex + 1);
                result |= _integerPart.SetText(ref integerString);

                // fix number editor min/max range problem
                if (_decimalPart.MaxDigits < reservedDecimalCountPriorToAllocate)
                {
                    // Setting the integer text can lower the decimal part's MaxDigits. When it
                    // did, the value is rounded and split again with the smaller limit, rewriting
                    // the integer part too, instead of writing decimals rounded for the old limit.
                    result |= RoundValueAndSetTextForEachPart(value, holdIntegerPartZreo);
                }
                else
                {
                    result |= _decimalSeparetor.SetText(ref decimalSeparatorString);
                    result |= _decimalPart.SetText(ref decimalString);
                }
            }
            else
            {
                string integerString = valueString;
                if (!holdIntegerPartZreo || this.IntegerPart.MaxDigits <= 0)
                {
                    integerString = integerString.TrimStart('0');
                }
                result |= _integerPart.SetText(ref integerString);
            }

            return result;
        }

        /// <summary>
        /// A collapsed selection returns empty text. Without literals, the result is the integer
        /// part's selected text with group separators removed, plus the selected separator and
        /// decimal digits; sign literals are left out.
        /// </summary>
        public override string GetSelectedText(bool excludeLiterals)
        {
            if (this.SelectionStart == this.SelectionEnd)
            {
                return string.Empty;
            }

            if (this.IsSimpleMode || !excludeLiterals)
            {
                return base.GetSelectedText(excludeLiterals);
            }

            System.Text.StringBuilder result = new System.Text.StringBuilder();
            result.Append(_integerPart.SelectedText.Replace(_integerPart.GroupSeparator.ToString(), ""));
            result.Append(_decimalSeparetor.SelectedText);
            result.Append(_decimalPart.SelectedText);
            return result.ToString();
        }

        /// <summary>
        /// Builds a full-length pattern of fill characters: the prefix pattern for the given sign,
        /// MaxDigits integer fill characters grouped like the integer part, then a separator and
        /// decimal fill characters capped by the 28-digit budget, then the suffix pattern.
        /// SignState None adds no literals. With '9', 5 integer digits, group sizes {3} with ','
        /// and 2 decimals the digits read '99,999', the separator and '99'.
        /// </summary>
        public string GetFillingText(Char fillingCharacter, SignState signState)
        {
            System.Text.StringBuilder fillingString = new System.Text.StringBuilder();
            switch (signState)
            {
                case SignState.Positive:
                    fillingString.Append(this.SignPrefix.PositivePattern);
                    break;
                case SignState.Negative:
                    fillingString.Append(this.SignPrefix.NegativePattern);
                    break;
            }
            fillingString.Append(FillingGroupSeparator(new string(fillingCharacter, IntegerPart.MaxDigits), IntegerPart.GroupSizes, IntegerPart.GroupSeparator));
            int remainedDecimalDigitsAllowedToFill = Math.Min(DecimalPart.MaxDigits, DecimalMaxLength - IntegerPart.MaxDigits);
            if (remainedDecimalDigitsAllowedToFill > 0)
            {
                fillingString.Append(DecimalSeparetor.DecimalSeparator);
                fillingString.Append(new string(fillingCharacter, remainedDecimalDigitsAllowedToFill));
            }
            switch (signState)
            {
                case SignState.Positive:
                    fillingString.Append(SignSuffix.PositivePattern);
                    break;
                case SignState.Negative:
                    fillingString.Append(SignSuffix.NegativePattern);
                    break;
            }
            return fillingString.ToString();
        }

        /// <summary>
        /// Child collection changes are ignored; the five children are fixed after construction.
        /// </summary>
        protected override void Children_CollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // do nothing
        }

        #endregion //Utility method

        #region Static utility methods
        /// <summary>
        /// True when no character of testText occurs in excludeText; a null or empty argument also
        /// yields true. Exclude '-+' against test '12-' gives false.
        /// </summary>
        internal static bool VerifyExcludeText(string excludeText, string testText)
        {
            if (string.IsNullOrEmpty(excludeText) || string.IsNullOrEmpty(testText))
            {
                return true;
            }

            for (int i = 0; i < testText.Length; i++)
            {
                for (int j = 0; j < excludeText.Length; j++)
                {
                    if (testText[i] == excludeText[j])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only when every character of testText occurs in includeText; a null or empty
        /// argument yields false. Include '0123456789' against test '12a' gives false at 'a'.
        /// </summary>
        internal static bool VerifyIncludeText(string includeText, string testText)
        {
            if (string.IsNullOrEmpty(includeText) || string.IsNullOrEmpty(testText))
            {
                return false;
            }

            bool flag = false;
            for (int i = 0; i < testText.Length; i++)
            {
                flag = false;
                for (int j = 0; j < includeText.Length; j++)
                {
                    if (testText[i] == includeText[j])
                    {
                        flag = true;
                    }
                }
                if (!flag)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Inserts groupSeparator from the right: each size except the last is used once, and the
        /// last size repeats until the start is reached, while a last size of 0 stops grouping.
        /// '1234567' with {3} gives '1,234,567' and with {3,2} gives '12,34,567'. Null or empty
        /// sizes or a '\0' separator return the text unchanged.
        /// </summary>
        internal static string FillingGroupSeparator(string text, int[] groupSizes, char groupSeparator)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            if (groupSizes == null || groupSizes.Length == 0 || groupSeparator == '\0')
            {
                return text;
            }

            StringBuilder groupBuilder = new StringBuilder(text);
            if (groupSizes.Length != 0 && groupBuilder.Length > 0)
            {
                int position = groupBuilder.Length;
                for (int index = 0; index < groupSizes.Length - 1; ++index)
                {
                    position -= groupSizes[index];
                    if (position <= 0)
                        break;
                    groupBuilder.Insert(position, groupSeparator);
                }
                if (position > 0)
                {
                    int num = groupSizes[groupSizes.Length - 1];
                    if (num > 0)
                    {
                        position -= num;
                        while (position > 0)
                        {
                            groupBuilder.Insert(position, groupSeparator);
                            position -= num;
                        }
                    }
                }
            }
            return groupBuilder.ToString();
        }

        #endregion //Static methods

        #region SnapPackage
        /// <summary>
        /// Snapshot holds the base segment state plus the sign and ValueSign fields, so Insert and
        /// Replace can roll back a failed digit edit.
        /// </summary>
        public override object Snap()
        {
            return new NumberSegmentsSnapPackage(this);
        }

        /// <summary>
        /// Restores the base state, then writes the sign fields directly rather than through the
        /// setters, so no value reset or selection adjustment runs. A package of another type
        /// restores only the base state.
        /// </summary>
        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);
            NumberSegmentsSnapPackage package = snapPackage as NumberSegmentsSnapPackage;
            if (package != null)
            {
                this._valueSign = package._valueSign;
                this._signState = package._signState;
            }
        }

        /// <summary>
        /// Carries the two sign fields, captured at construction, alongside the base package.
        /// </summary>
        protected internal class NumberSegmentsSnapPackage : Segments.SegmentsSnapPackage
        {
            public SignState _signState;
            public ValueSignControl _valueSign;

            public NumberSegmentsSnapPackage(NumberSegments segments)
                : base(segments)
            {
                this._signState = segments._signState;
                this._valueSign = segments._valueSign;
            }
        }
        #endregion
        #region Validate

        /// <summary>
        /// Raised at the end of Insert, Replace and the main path of Remove; handlers may change
        /// ValidateResult, which is merged into that edit's result.
        /// </summary>
        public event EventHandler<BuildInValidateValueEventArgs> ValidateValue;

        /// <summary>
        /// OnValidateValue is called when built-in check is done @ NumberSegment#InputText.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnValidateValue(BuildInValidateValueEventArgs e)
        {
            if (this.ValidateValue != null)
            {
                this.ValidateValue(this, e);
            }
        }

        /// <summary>
        /// ValidateResult starts as Success, so with no subscribers validation adds no flags.
        /// </summary>
        private OperationResult ValidateAndUpdate()
        {
            BuildInValidateValueEventArgs e = new BuildInValidateValueEventArgs();
            e.ValidateResult = OperationResult.Success;
            this.OnValidateValue(e);
            return e.ValidateResult;
        }

        #endregion Validate
    }
}
