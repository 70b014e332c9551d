/*
 * Keeps the digits before the decimal point of a number owned by NumberSegments and displays them
 * with group separators inserted by NumberSegments.FillingGroupSeparator. The digit buffer is null
 * when no value is entered; otherwise it has leading zeros trimmed and is padded back to
 * MinDigits, so an empty but non-null buffer reads as the value zero. Selection positions refer to
 * the displayed text with separators, so editing converts the caret to a digit position, changes
 * the digits, and then maps the caret back into the new display text. MaxDigits shares
 * DecimalMaxLength with the decimal part, and Snap and Revert save the separator, group sizes,
 * limits and buffer.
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
    /// 数値セグメント内の整数部を表すセグメントです。
    /// <para>IntegerPartSegmentクラスのインスタンスは数値対応セグメントでのみ使用可能です。</para>
    /// <para>数値対応セグメントのいずれかのインスタンスが存在している必要があるため、
    /// IntegerPartSegmentクラスのコンストラクタではNumberSegmentsを渡す必要があります。</para>
    /// </summary>
    internal sealed class IntegerPartSegment : AbstractSegment
    {
        private NumberSegments _owner;
        private int _minDigits = 0;
        /// <summary>
        /// Defaults come from the current culture: the first character of its group separator and
        /// its group sizes.
        /// </summary>
        private char _groupSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
        private int[] _groupSize = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes;
        private int _maxDigits = NumberSegments.DecimalMaxLength;
        /// <summary>
        /// null means no value entered; string.Empty is a value of zero (see Value).
        /// </summary>
        private string _digitsBuffer = null;

        /// <summary>
        /// <see cref="GrapeCity.Win.Spread.InputMan.CellType.NumberCellType"/>が使用する<see cref="GrapeCity.Win.Text.IntegerPartSegment"/>のインスタンスを初期化します。
        /// </summary>
        /// <param name="owner"><see cref="GrapeCity.Win.Spread.InputMan.CellType.NumberCellType"/>が使用する<see cref="GrapeCity.Win.Text.NumberSegments"/></param>
        public IntegerPartSegment(NumberSegments owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this._owner = owner;
        }

        #region プロパティ
        /// <summary>
        /// 整数部セグメントのオーナーであるNumberSegmentsを取得します。
        /// </summary>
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
                // Filled whenever a value exists, including zero.
                if (Value != null)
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
                if (ShowPromptChar)
                {
                    // Display text is the digits with group separators inserted according to
                    // GroupSizes.
                    return NumberSegments.FillingGroupSeparator(Digits, GroupSizes, GroupSeparator);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 桁区切り記号を取得または設定します
        /// </summary>
        public char GroupSeparator
        {
            get
            {
                return this._groupSeparator;
            }
            set
            {
                if (value != this._groupSeparator)
                {
                    // Digits, signs and the current decimal separator cannot be used as the group
                    // separator.
                    if (!NumberSegments.VerifyExcludeText("0123456789+-" + Owner.DecimalSeparetor.DecimalSeparator, value.ToString()))
                    {
                        throw new ArgumentException(SR.GetString("NumberIntegerPartField.InvalidGroupSeparator"));
                    }
                    this._groupSeparator = value;
                }
            }
        }

        /// <summary>
        /// 桁区切り記号に区切られる数値の桁数を表す配列を取得します。
        /// </summary>
        public int[] GroupSizes
        {
            get
            {
                // A copy is returned, so changing that array does not change the segment.
                return (int[])this._groupSize.Clone();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Each size must be 1 to 9, except that the last may be 0; e.g. {3} and {3, 0}
                // pass, {0, 3} and {10} throw. The checked copy is what gets stored.
                int[] vs = (int[])value.Clone();
                for (int i = 0; i < vs.Length; i++)
                {
                    if (vs[i] < 1)
                    {
                        if (i != vs.Length - 1 || vs[i] != 0)
                        {
                            throw new ArgumentException(SR.GetString("IntegerPartEntry.GroupSizes"));
                        }
                    }
                    if (vs[i] > 9)
                    {
                        throw new ArgumentException(SR.GetString("IntegerPartEntry.GroupSizes"));
                    }
                }
                this._groupSize = vs;
            }
        }

        /// <summary>
        /// 整数部の最小桁数を取得または設定します。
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
                    //最小値と小数部の最小値の合計が上限を超える場合は例外発生。
                    if (value > NumberSegments.DecimalMaxLength - Owner.DecimalPart.MinDigits)
                    {
                        throw new ArgumentOutOfRangeException("MinDigits", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "MinDigits", value.ToString(), NumberSegments.DecimalMaxLength - Owner.DecimalPart.MinDigits));
                    }
                    // Checks passed: LimitMinMaxDigits stores the new minimum and re-pads the
                    // digits.
                    this.LimitMinMaxDigits(value, this._maxDigits);
                }
            }
        }

        /// <summary>
        /// 整数部の最大桁数を取得または設定します。
        /// </summary>
        public int MaxDigits
        {
            get
            {
                // Mirrors DecimalPartSegment.MaxDigits: the decimal part's actual digit count is
                // reserved when it holds a value, otherwise its MinDigits, and _maxDigits caps the
                // result.
                if (Owner.DecimalPart.Value.HasValue)
                {
                    return Math.Min(NumberSegments.DecimalMaxLength - Owner.DecimalPart.Digits.Length, this._maxDigits);
                }
                //少数以下部分の桁数を考慮する
                return Math.Min(NumberSegments.DecimalMaxLength - Owner.DecimalPart.MinDigits, this._maxDigits);
            }
            set
            {
                if (value != this._maxDigits)
                {
                    //最大値が最小値未満、もしくは上限より大きい場合は例外発生。
                    if (value < this.MinDigits || value > NumberSegments.DecimalMaxLength)
                    {
                        throw new ArgumentOutOfRangeException("MaxDigits", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxDigits", value.ToString(), MinDigits, NumberSegments.DecimalMaxLength));
                    }
                    // The two maximums together must reach NumberSegments.DecimalMinLength.
                    if (value + Owner.DecimalPart.MaxDigits < NumberSegments.DecimalMinLength)
                    {
                        throw new ArgumentOutOfRangeException("MaxDigits", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxDigits", value.ToString(), NumberSegments.DecimalMinLength - Owner.DecimalPart.MaxDigits));
                    }
                    this.LimitMinMaxDigits(this._minDigits, value);
                }
            }
        }

        /// <summary>
        /// マウスで入力したテキストを切り捨てないための最大桁数内部設定値を取得します。(settingで設定した値をそのまま取得する)
        /// </summary>
        internal int InnerMaxDigitsSetting
        {
            // Configured maximum, without the reduction for decimal digits that MaxDigits applies.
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
        /// 整数部の数字の文字出力を取得、設定します。
        /// </summary>
        public string Digits
        {
            get
            {
                // Reads as empty when no value is entered.
                if (this._digitsBuffer == null)
                {
                    return string.Empty;
                }
                return this._digitsBuffer;
            }
            private set
            {
                // null means no value; other input loses its leading zeros and is padded to
                // MinDigits, e.g. "007" stores "7" with MinDigits 0 and "0007" with MinDigits 4.
                if (value == null)
                {
                    this._digitsBuffer = null;
                }
                else
                {
                    this._digitsBuffer = value.TrimStart('0').PadLeft(this.MinDigits, '0');

                    // All zeros such as "000" with MinDigits 0 would trim to empty, so a single
                    // "0" is kept; an empty input stays empty.
                    if (this._digitsBuffer == string.Empty && value.Length > 0)
                    {
                        this._digitsBuffer = "0";
                    }
                }
            }
        }

        /// <summary>
        /// 整数部の値を取得します。
        /// <para>値が入力されていなければ、はnullを返す。値が入力されていれば、その数値を返す。</para>
        /// </summary>
        public decimal? Value
        {
            get
            {
                // No buffer means no value; an empty buffer does not parse and falls through to
                // zero.
                if (this._digitsBuffer == null)
                {
                    return null;
                }
                decimal dec;
                if (decimal.TryParse(this.Digits, out dec))
                {
                    return dec;
                }
                return decimal.Zero;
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

        #region IInputTextProcess/IInputTextProcess members
        /// <inheritdoc/>
        public override OperationResult Insert(ref string text)
        {
            return InsertOrReplaceTextCore(ref text, false);
        }

        /// <inheritdoc/>
        public override OperationResult Replace(ref string text)
        {
            OperationResult returnValue = this.RemoveCore(true);
            returnValue |= InsertOrReplaceTextCore(ref text, true);
            return returnValue;
        }

        /// <inheritdoc/>
        public override OperationResult Remove()
        {
            return RemoveCore(false);
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            Digits = null;
            Select(0, 0);
        }

        /// <inheritdoc/>
        public override OperationResult SetText(ref string text)
        {
            // Non-digits fail, and an over-long text also fails instead of being cut; null is
            // stored as empty, meaning zero. The text is consumed and the caret goes to the end of
            // the display text.
            if (!VerifyInput(text))
            {
                return OperationResult.Fail;
            }
            if (text != null && text.Length > MaxDigits)
            {
                return OperationResult.Fail;
            }
            Digits = text ?? String.Empty;
            text = string.Empty;
            int selPos = this.Text.Length;
            Select(selPos, selPos);
            return OperationResult.Success;
        }
        #endregion

        /// <summary>
        /// 削除処理
        /// </summary>
        /// <param name="isReplace">置換から呼ばれた場合は、<see langword="true"/>。それ以外は<see langword="false"/></param>
        /// <returns> 削除処理の結果を表す値を返す。 </returns>
        internal OperationResult RemoveCore(bool isReplace)
        {
            // An empty selection removes nothing.
            if (this.SelectionStart == this.SelectionEnd)
            {
                return OperationResult.Success;
            }

            string text = Text;

            int start = Math.Min(this.SelectionStart, this.SelectionEnd);
            int length = Math.Abs(this.SelectionEnd - this.SelectionStart);

            // The selection indexes the display text, so separators are cut together with the
            // digits and all remaining separators are then dropped; from a replace the digits go
            // straight into the buffer without trimming or padding.
            string newText = text.Remove(start, length).Replace(GroupSeparator.ToString(), "");
            if (isReplace)
            {
                _digitsBuffer = newText;
            }
            else
            {
                Digits = newText;
            }
            // The caret keeps the same number of display characters after it; e.g. "1,234" with
            // "2" (2 to 3) selected becomes "134", the tail "34" has length 2, so the caret goes
            // to 3 - 2 = 1.
            start = this.Text.Length - text.Substring(start + length).Length;
            Select(start, start);

            return OperationResult.Success;
        }

        /// <summary>
        /// Writes the digits back through the setter to trim leading zeros again and re-pad to
        /// MinDigits.
        /// </summary>
        internal void NormalizeDigits()
        {
            Digits = this.Digits;
        }

        /// <summary>
        /// 挿入と置換の処理
        /// </summary>
        /// <param name="text">挿入、または置換する文字等</param>
        /// <param name="isReplace">置換の場合は<see langword="true"/>。挿入だった場合は<see langword="false"/></param>
        /// <returns> 処理の結果を表す値を返す。 </returns>
        internal OperationResult InsertOrReplaceTextCore(ref string text, bool isReplace)
        {
            // Empty input succeeds with no change; non-digits fail with a beep.
            if (String.IsNullOrEmpty(text))
            {
                return OperationResult.Success;
            }
            else if (!VerifyInput(text))
            {
                return OperationResult.Fail | OperationResult.BeepAndCancel;
            }
            OperationResult returnValue = OperationResult.Success;

            string preText = this.Text;
            int newSelPos = this.SelectionEnd;
            // autualSelPos is the caret as a digit index, counting only the digits before it in
            // the display text.
            int autualSelPos = preText.Substring(0, newSelPos).Replace(GroupSeparator.ToString(), "").Length;
            // Room is MaxDigits minus the digits after the caret and the significant digits before
            // it, since leading zeros are trimmed anyway; e.g. MaxDigits 5, digits "1234", caret
            // at the end gives 5 - 0 - 4 = 1.
            int availableLength = this.MaxDigits - this.Digits.Substring(autualSelPos).Length - this.Digits.Substring(0, autualSelPos).TrimStart('0').Length;

            // Overwrite needs a single character, no replace, and a digit under the caret.
            bool isOverWrite = Owner.IsOverwrite && isReplace == false && text.Length == 1 && autualSelPos < this.Digits.Length;
            if (isOverWrite)
            {
                availableLength++;  //上書きの場合は一文字分の空きから1桁取ることが出来る
            }

            if (availableLength > 0)
            {
                // Continuing the example, text "56" inserts only "5" and hands "6" back with
                // HasUnprocessedInput set.
                string toInsertString = text;
                if (text.Length > availableLength)
                {
                    toInsertString = text.Substring(0, availableLength);
                    returnValue |= OperationResult.HasUnprocessedInput;
                    text = text.Substring(availableLength);
                }
                else
                {
                    text = string.Empty;
                }

                if (isOverWrite)
                {
                    // The digit under the caret is swapped and the result is normalized again
                    // through the setter.
                    string allDigits = Digits.Remove(autualSelPos, 1).Insert(autualSelPos, toInsertString);
                    this.Digits = allDigits;

                    //グループ桁区切りを跨いだ場合、多めにスキップしているので調整する
                    if (preText[newSelPos] == GroupSeparator) { newSelPos++; }
                    // The caret advances past the written digit only when normalization kept the
                    // digit count; e.g. overwriting the "1" of "10" with "0" gives "00", stored as
                    // "0", so the caret does not advance. Separators next to the caret are stepped
                    // over.
                    if (allDigits.Length == this.Digits.Length) { newSelPos++; }
                    if (newSelPos < preText.Length && preText[newSelPos] == GroupSeparator) { newSelPos++; }

                    Select(newSelPos, newSelPos);
                }
                else
                {
                    // The setter trims leading zeros, so zeros typed before the first non-zero
                    // digit can vanish.
                    this.Digits = this.Digits.Insert(autualSelPos, toInsertString);

                    // Display text unchanged with an empty owner selection means every typed digit
                    // was absorbed as a leading zero.
                    if (this.Text == preText && Owner.SelectionStart == Owner.SelectionEnd)
                    {
                        if (Owner.SelectionEnd.SegmentIndex == 1)
                        { //IntegerPartのセグメントが選択されているのに文字が入力されされなかった(ゼロのみ入力されているため、無視)場合
                            return OperationResult.Fail | OperationResult.BeepAndCancel;
                        }
                    }
                    // The caret keeps the same count of display characters after it while
                    // separators appear or disappear in front; e.g. "1,234" with the caret at 5,
                    // inserting "5" gives "12,345" and caret 6 - (5 - 5) = 6.
                    newSelPos = Math.Max(0, this.Text.Length - (preText.Length - newSelPos));
                    Select(newSelPos, newSelPos);
                }
            }
            else
            {
                // No room: success with a beep, and text is left whole for the caller.
                return OperationResult.Success | OperationResult.BeepAndCancel;
            }

            return returnValue;
        }

        /// <summary>
        /// 整数部の桁数を設定する
        /// </summary>
        /// <param name="minDigits">整数部の最小桁数</param>
        /// <param name="maxDigits">整数部の最大桁数</param>
        public void LimitMinMaxDigits(int minDigits, int maxDigits)
        {
            // The maximum is stored first; the significant digits, without leading zeros, are what
            // must fit in it.
            this._maxDigits = maxDigits;
            if (this._digitsBuffer != null)
            {
                if (this.Digits.TrimStart('0').Length > maxDigits) //先頭の0を除いた桁数が最大値を超えている場合は、Clear
                {
                    // Too many significant digits: the owner's Clear is called instead of cutting
                    // digits.
                    Owner.Clear();
                }
                else if (this.Digits.Length > maxDigits)
                {
                    Digits = this.Digits.TrimStart('0');    //制約が網羅されているか比較するので、ＤｉｇｉｔｓはTrimしておく。
                }
            }
            this._minDigits = minDigits;
            // A null buffer stays null, so a missing value is not turned into zeros by the
            // padding.
            if (this._digitsBuffer != null)
            {
                this._digitsBuffer = this.Digits.TrimStart('0').PadLeft(MinDigits, '0');    //以前に制約によりClearされていた場合に備え、制約を適用する
            }
        }

        #region タグ付け用
        /// <inheritdoc/>
        public override object Snap()
        {
            return new IntegerPartSegmentSnapPackage(this);
        }

        /// <inheritdoc/>
        public override void Revert(object snapPackage)
        {
            // Base state first; a package of this type also restores the separator, group sizes,
            // limits and buffer.
            base.Revert(snapPackage);
            IntegerPartSegmentSnapPackage package = snapPackage as IntegerPartSegmentSnapPackage;
            if (package != null)
            {
                this._groupSeparator = package._groupSeparator;
                this._groupSize = package._groupSize;
                this._minDigits = package._minDigits;
                this._maxDigits = package._maxDigits;
                this._digitsBuffer = package._digitsBuffer;
            }
        }
        #endregion

        #region メンバ型 IntegerPartSegmentSnapPackage
        /// <summary>
        /// Captures group settings, limits and the raw buffer, including null for no value.
        /// </summary>
        private class IntegerPartSegmentSnapPackage : AbstractSegmentSnapPackage
        {
            public char _groupSeparator;
            public int[] _groupSize;
            public int _minDigits;
            public int _maxDigits;
            public string _digitsBuffer;

            public IntegerPartSegmentSnapPackage(IntegerPartSegment segment)
                : base(segment)
            {
                this._groupSeparator = segment._groupSeparator;
                this._groupSize = segment._groupSize;
                this._minDigits = segment._minDigits;
                this._maxDigits = segment._maxDigits;
                this._digitsBuffer = segment._digitsBuffer;
            }
        }
        #endregion
    }
}
