/*
 * Keeps the digits after the decimal point of a number made of an integer part, a separator and a
 * decimal part, all reached through the owning NumberSegments. The digits live in one string
 * buffer that is padded on the right with zeros up to MinDigits and reads as empty whenever the
 * owner's separator is hidden, so typing here first switches that separator on. The maximum length
 * shrinks as the integer part grows, because both parts share NumberSegments.DecimalMaxLength, and
 * LimitMinMaxDigits rounds or cuts the stored value when the limits change. Insert, Replace and
 * Remove edit the buffer at the segment's selection, and Snap and Revert save and restore the
 * limits and the buffer.
 */
using GrapeCity.Win.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 数値セグメント内の小数部を表すセグメントです。
    /// </summary>
    internal sealed class DecimalPartSegment : AbstractSegment
    {
        private NumberSegments _owner;
        private int _minDigits = 0;
        private int _maxDigits = NumberSegments.DecimalMaxLength;
        /// <summary>
        /// Raw decimal digits; read through Digits, which hides them while the separator is not
        /// shown.
        /// </summary>
        private string _digitsBuffer = string.Empty;

        /// <summary>
        /// <see cref="GrapeCity.Win.Spread.InputMan.CellType.NumberCellType"/>が使用する<see cref="GrapeCity.Win.Text.DecimalPartSegment"/>のインスタンスを初期化します。
        /// </summary>
        /// <param name="owner"><see cref="GrapeCity.Win.Spread.InputMan.CellType.NumberCellType"/>が使用する<see cref="GrapeCity.Win.Text.NumberSegments"/></param>
        public DecimalPartSegment(NumberSegments owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this._owner = owner;
        }

        #region プロパティ

        /// <inheritdoc/>
        public NumberSegments Owner
        {
            get
            {
                return this._owner;
            }
        }

        /// <inheritdoc/>
        public override int MinimumLength
        {
            get
            {
                return 0;
            }
        }

        /// <inheritdoc/>
        public override int MaximumLength
        {
            get
            {
                return int.MaxValue;
            }
        }

        /// <inheritdoc/>
        public override int CurrentLength
        {
            get
            {
                return this.Text.Length;
            }
        }

        /// <inheritdoc/>
        public override SegmentStatus Status
        {
            get
            {

                // Filled or empty follows the integer part's value, not this segment's own digits.
                if (Owner.IntegerPart.Value != null)
                {
                    return SegmentStatus.Full;
                }
                return SegmentStatus.Empty;
            }
        }

        /// <inheritdoc/>
        public override string Text
        {
            get
            {
                // Contributes text only while ShowPromptChar is on.
                if (ShowPromptChar)
                {
                    return this.Digits;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 少数部の最小桁数を取得または設定します。
        /// </summary>
        public int MinDigits
        {
            get
            {
                return this._minDigits;
            }
            set
            {
                if (value != this._minDigits)
                {
                    //最小値が0未満、もしくは最大値より大きい場合は例外発生。
                    if (value < 0 || value > this.MaxDigits)
                    {
                        throw new ArgumentOutOfRangeException("MinDigits", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinDigits", value.ToString(), 0, this.MaxDigits));
                    }
                    //最小値と整数部の最小値の合計が上限を超える場合は例外発生。
                    if (value > NumberSegments.DecimalMaxLength - Owner.IntegerPart.MinDigits)
                    {
                        throw new ArgumentOutOfRangeException("MinDigits", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "MinDigits", value.ToString(), NumberSegments.DecimalMaxLength - Owner.IntegerPart.MinDigits));
                    }
                    // Checks passed: LimitMinMaxDigits stores the new minimum and re-pads the
                    // buffer, keeping the current maximum.
                    this.LimitMinMaxDigits(value, this._maxDigits);
                }
            }
        }

        /// <summary>
        /// 少数部の最大桁数を取得または設定します。
        /// </summary>
        public int MaxDigits
        {
            get
            {

                // Both parts share DecimalMaxLength digits: when the integer part holds a value
                // its actual digit count is taken off, e.g. integer "123" leaves at most
                // DecimalMaxLength - 3; otherwise its MinDigits is reserved. The configured
                // _maxDigits caps the result.
                if (Owner.IntegerPart.Value.HasValue)
                {
                    return Math.Min(NumberSegments.DecimalMaxLength - Owner.IntegerPart.Digits.Length, this._maxDigits);
                }
                return Math.Min(NumberSegments.DecimalMaxLength - Owner.IntegerPart.MinDigits, this._maxDigits);
            }
            set
            {
                // An equal value skips validation and LimitMinMaxDigits entirely.
                if (value != this._maxDigits)
                {
                    //最大値が最小値未満、もしくは上限より大きい場合は例外発生。
                    if (value < this.MinDigits || value > NumberSegments.DecimalMaxLength)
                    {
                        throw new ArgumentOutOfRangeException("MaxDigits", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxDigits", value.ToString(), MinDigits, NumberSegments.DecimalMaxLength));
                    }

                    // The current minimum is kept; LimitMinMaxDigits may round the owner's value
                    // to fit the new maximum.
                    this.LimitMinMaxDigits(this._minDigits, value);
                }
            }
        }

        /// <summary>
        /// マウスで入力したテキストを切り捨てないための最大桁数内部設定値を取得します。(settingで設定した値をそのまま取得する)
        /// </summary>
        internal int InnerMaxDigitsSetting
        {
            // Returns the configured maximum without the reduction for integer digits that
            // MaxDigits applies.
            get
            {
                return this._maxDigits;
            }
        }

        /// <summary>
        /// 入力したテキストを復元するための最小桁数内部設定値を取得します。(settingで設定した値をそのまま取得する)
        /// </summary>
        internal int InnerMinDigitsSetting
        {
            get
            {
                return this._minDigits;
            }
        }

        /// <summary>
        /// 少数部の数字の文字出力を取得、設定します。
        /// </summary>
        public string Digits
        {
            get
            {
                // While the separator is hidden the decimal part reads as empty even if the buffer
                // holds digits.
                if (!Owner.DecimalSeparetor.ShowDecimalSeparator)
                {
                    return string.Empty;
                }
                return _digitsBuffer;
            }
            private set
            {
                // null clears to empty, and the result is padded with '0' to MinDigits; e.g.
                // MinDigits 3 and "5" store "500".
                if (value == null)
                {
                    value = string.Empty;
                }
                this._digitsBuffer = value.PadRight(this.MinDigits, '0');
            }
        }

        /// <summary>
        /// 小数部の値を取得します。
        /// <para>値が入力されていなければ、はnullを返す。値が入力されていれば、その数値を返す。</para>
        /// </summary>
        public decimal? Value
        {
            get
            {
                decimal dec;
                // Parses the current culture's separator followed by the digits, e.g. "25" becomes
                // ".25" and 0.25 in a culture whose separator is '.'. With no digits the string is
                // the separator alone, which does not parse, so the fallback below applies.
                if (decimal.TryParse(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + this.Digits, out dec))
                {
                    return dec;
                }

                //少数が小数点とゼロだけの場合。整数にゼロがあれば値を、そうでなければ値はnull
                return Owner.IntegerPart.Value == null ? null : (decimal?)decimal.Zero;
            }
        }

        #endregion
        /// <summary>
        /// 値が0～9か確認する
        /// </summary>
        /// <param name="input">現在の文字列</param>
        /// <returns>数値の場合は<see langword="true"/>、それ以外は <see langword="false"/></returns>
        private bool VerifyInput(string input)
        {
            // Empty or null counts as valid; otherwise only the ASCII characters '0' to '9' pass.
            if (string.IsNullOrEmpty(input))
            {
                return true;
            }

            foreach (char ch in input)
            {
                if (ch < '0' || '9' < ch)
                {
                    return false;
                }
            }
            return true;
        }

        #region IInputTextProcess members
        /// <inheritdoc/>
        public override OperationResult Insert(ref string text)
        {
            return InsertOrReplaceTextCore(ref text, false);
        }

        /// <inheritdoc/>
        public override OperationResult Replace(ref string text)
        {
            // Replace removes the selection through Remove, which re-pads to MinDigits, then
            // inserts with isReplace set so overwrite mode never applies; the results of both
            // steps are OR-combined.
            OperationResult ret = this.Remove();
            ret |= InsertOrReplaceTextCore(ref text, true);
            return ret;
        }

        /// <inheritdoc/>
        public override OperationResult Remove()
        {
            return RemoveCore(false);
        }

        /// <summary>
        /// 削除を行います
        /// </summary>
        /// <param name="isReplace">置換から呼ばれた場合は<c>true</c>。それ以外は<c>false</c>を設定してください。</param>
        /// <returns>処理結果</returns>
        internal OperationResult RemoveCore(bool isReplace)
        {
            // An empty selection deletes nothing.
            if (this.SelectionStart == this.SelectionEnd)
            {
                return OperationResult.Success;
            }

            // Offsets index Text, which equals the digits while the prompt is shown.
            string text = Text;

            int start = Math.Min(this.SelectionStart, this.SelectionEnd);
            int length = Math.Abs(this.SelectionEnd - this.SelectionStart);

            string newText = text.Remove(start, length);
            // From a replace the remaining digits go straight into the buffer without MinDigits
            // padding; a plain remove pads them, e.g. MinDigits 2 with "50" fully selected leaves
            // "00".
            if (isReplace)
            {
                _digitsBuffer = newText;
            }
            else
            {
                Digits = newText;
            }
            this.Select(start, start);

            return OperationResult.Success;
        }

        /// <summary>
        /// Writes the digits back through the setter so the MinDigits padding is applied again.
        /// </summary>
        internal void NormalizeDigits()
        {
            Digits = this.Digits;
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            // Empties the digits (padded to MinDigits) and hides the separator; the
            // ShowDecimalSeparator getter can still force it on when the integer part has a value
            // and MinDigits is above zero.
            Digits = null;
            Owner.DecimalSeparetor.ShowDecimalSeparator = false;
            this.Select(0, 0);
        }

        /// <inheritdoc/>
        public override OperationResult SetText(ref string text)
        {
            // Non-digit input fails; accepted text is cut to MaxDigits instead of failing, is
            // fully consumed, and the caret goes to 0.
            if (!VerifyInput(text))
            {
                return OperationResult.Fail;
            }
            if (text == null)
            {
                text = string.Empty;
            }
            else
            {
                if (text.Length > MaxDigits)
                {
                    text = text.Substring(0, MaxDigits);
                }
            }
            Digits = text;
            text = string.Empty;
            this.Select(0, 0);
            return OperationResult.Success;
        }
        #endregion

        /// <summary>
        /// 挿入・置換の共通処理を実行する
        /// </summary>
        /// <param name="text">挿入、または置換する文字等</param>
        /// <param name="isReplace">置換なら<c>true</c>、挿入なら<c>false</c></param>
        /// <returns>処理結果</returns>
        internal OperationResult InsertOrReplaceTextCore(ref string text, bool isReplace)
        {
            // Empty input is a success with no change; any non-digit fails with a beep before
            // anything changes.
            if (String.IsNullOrEmpty(text))
            {
                return OperationResult.Success;
            }
            else if (!VerifyInput(text))
            {
                return OperationResult.Fail | OperationResult.BeepAndCancel;
            }
            OperationResult retValue = OperationResult.Success;

            int newSelPos = this.SelectionEnd;
            // The separator is turned on first, because Digits reads as empty while it is hidden.
            Owner.DecimalSeparetor.ShowDecimalSeparator = true;

            // Room is measured from the caret, not from the current length, so digits after the
            // caret can be pushed past MaxDigits and cut off below.
            int availableLength = this.MaxDigits - newSelPos;

            // Overwrite applies only to a single typed character inside the existing digits, and
            // never during Replace.
            bool isOverWrite = Owner.IsOverwrite && isReplace == false && text.Length == 1 && newSelPos < this.Digits.Length;

            if (isOverWrite)
            {
                availableLength++;  //上書きの場合は一文字分の空きから1桁取ることが出来る
            }

            if (availableLength > 0)
            {
                // Input that does not fit is split: the part that fits is inserted and the rest
                // stays in text for the caller with HasUnprocessedInput set.
                string toInsertString = text;
                if (text.Length > availableLength)
                {
                    toInsertString = text.Substring(0, availableLength);
                    retValue |= OperationResult.HasUnprocessedInput;
                    text = text.Substring(availableLength);
                }
                else
                {
                    text = string.Empty;
                }

                // Example: MaxDigits 2, digits "12", caret 1, overwrite "9": room is 2 - 1 + 1 =
                // 2, one digit is swapped to give "19", and the caret moves to 2.
                if (isOverWrite)
                {
                    this.Digits = this.Digits.Remove(newSelPos, 1).Insert(newSelPos, toInsertString);
                }
                else
                {
                    this.Digits = this.Digits.Insert(newSelPos, toInsertString);
                }

                // Example of an insert that overflows: MaxDigits 3, digits "12", caret 1, text
                // "45": room is 2, "1452" is cut to "145", and the caret lands at 3.
                if (this.Digits.Length > this.MaxDigits)
                {
                    this.Digits = this.Digits.Substring(0, this.MaxDigits);
                }
                newSelPos += toInsertString.Length;
                this.Select(newSelPos, newSelPos);
            }
            else
            {
                // No room at the caret: success with a beep, and text is left whole for the
                // caller.
                return OperationResult.Success | OperationResult.BeepAndCancel;
            }

            return retValue;
        }

        /// <summary>
        /// 少数部の桁数を設定する
        /// </summary>
        /// <param name="minDigits">少数部の最小桁数</param>
        /// <param name="maxDigits">少数部の最大桁数</param>
        public void LimitMinMaxDigits(int minDigits, int maxDigits)
        {
            // The owner's value is read before the new maximum is stored, so the branch for a
            // maximum of zero can still round the earlier value.
            decimal? value = Owner.Value;
            this._maxDigits = maxDigits;

            // Too many digits: with a value, the owner's number is rounded to maxDigits places
            // using RoundPattern; without one, the digits are simply cut.
            if (this.Digits.Length > maxDigits) //現在の桁数が変更される最大数より多い場合は、切り捨てる。少数部桁数は増加することは無い
            {
                if (Owner.Value.HasValue)
                {
                    Owner.SetValue(NumberEditor.RoundValue(Owner.Value.Value, maxDigits, Owner.RoundPattern), false);
                }
                else
                {
                    this.Digits = this.Digits.Substring(0, maxDigits);
                }
            }
            else if (maxDigits == 0 && value.HasValue && this._digitsBuffer.Length > maxDigits)  //値に制約が設けられ、且つ切り捨てて0になった場合
            {
                // Reached when maxDigits is 0 and Digits reads empty (separator hidden) while the
                // buffer still holds digits; the earlier value is rounded to a whole number and
                // passed to SetValue with true.
                Owner.SetValue(NumberEditor.RoundValue(value.Value, maxDigits, Owner.RoundPattern), true);
            }
            this._minDigits = minDigits;
            // Trailing zeros are dropped and padding to the new minimum is applied again, e.g.
            // "500" becomes "5" with MinDigits 1 and stays "500" with MinDigits 3.
            this._digitsBuffer = this.Digits.TrimEnd('0').PadRight(this.MinDigits, '0');    //以前に制約によりClearされていた場合に備え、制約を適用する

            // A value with a required fraction keeps the separator visible; an empty decimal part
            // hides it.
            if (minDigits > 0 && Owner.Value.HasValue)  //少数以下の部分の桁数が最小値を超える場合は少数点を表示する
            {
                Owner.DecimalSeparetor.ShowDecimalSeparator = true;
            }
            else if (this.Digits.Length <= 0)
            {
                //値が無い場合、表示のリセットを行う
                Owner.DecimalSeparetor.ShowDecimalSeparator = false;
            }
        }

        #region タグ付け用
        /// <inheritdoc/>
        public override object Snap()
        {
            return new DecimalPartSegmentSnapPackage(this);
        }

        /// <inheritdoc/>
        public override void Revert(object snapPackage)
        {
            // Base state is restored first; only a package of this type also restores the limits
            // and the buffer.
            base.Revert(snapPackage);
            DecimalPartSegmentSnapPackage package = snapPackage as DecimalPartSegmentSnapPackage;
            if (package != null)
            {
                this._minDigits = package._minDigits;
                this._maxDigits = package._maxDigits;
                this._digitsBuffer = package._digitsBuffer;
            }
        }
        #endregion

        #region メンバ型 DecimalPartSegmentSnapPackage
        /// <summary>
        /// Captures both limits and the digit buffer at snapshot time.
        /// </summary>
        private class DecimalPartSegmentSnapPackage : AbstractSegmentSnapPackage
        {
            public int _minDigits;
            public int _maxDigits;
            public string _digitsBuffer;

            public DecimalPartSegmentSnapPackage(DecimalPartSegment segment)
                : base(segment)
            {
                this._minDigits = segment._minDigits;
                this._maxDigits = segment._maxDigits;
                this._digitsBuffer = segment._digitsBuffer;
            }
        }
        #endregion
    }
}
