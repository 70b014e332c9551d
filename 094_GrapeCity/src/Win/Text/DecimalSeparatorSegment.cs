/*
 * Represents the single decimal separator character between the integer and decimal parts of a
 * number owned by NumberSegments. Whether it shows decides whether the decimal part exposes its
 * digits, and that is itself decided by the decimal part's limits and the integer part's value as
 * well as by its own flag. Typed text is accepted only when it begins with the separator, which is
 * consumed so the remainder can flow on to the caller. Snap and Revert keep the separator
 * character and the stored flag.
 */
using GrapeCity.Win.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 数値セグメント内の少数点部を表すセグメントです。
    /// </summary>
    internal sealed class DecimalSeparatorSegment : AbstractSegment
    {
        private NumberSegments _owner;
        /// <summary>
        /// Defaults to the first character of the current culture's number decimal separator when
        /// the segment is created.
        /// </summary>
        private char _decimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        /// <summary>
        /// Stored request only; the ShowDecimalSeparator getter can override it.
        /// </summary>
        private bool _showDecimalSeparator;

        /// <summary>
        /// <see cref="GrapeCity.Win.Spread.InputMan.CellType.NumberCellType"/>が使用する<see cref="GrapeCity.Win.Text.DecimalSeparatorSegment"/>のインスタンスを初期化します。
        /// </summary>
        /// <param name="owner"><see cref="GrapeCity.Win.Spread.InputMan.CellType.NumberCellType"/>が使用する<see cref="GrapeCity.Win.Text.NumberSegments"/></param>
        public DecimalSeparatorSegment(NumberSegments owner)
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
                return 1;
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

                // Filled or empty follows the integer part's value.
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
                // Shows the one separator character only when ShowPromptChar is on and the
                // separator is to be displayed, matching a MaximumLength of 1.
                if (ShowPromptChar)
                {
                    if (ShowDecimalSeparator)
                    {
                        return DecimalSeparator.ToString();
                    }
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 小数点記号を取得または設定します
        /// </summary>
        public char DecimalSeparator
        {
            get
            {
                return this._decimalSeparator;
            }
            set
            {
                if (value != this._decimalSeparator)
                {
                    //整数記号か+-は使用不可
                    if (value == '\0' || !NumberSegments.VerifyExcludeText("0123456789+-", value.ToString()))
                    {
                        throw new ArgumentException("DecimalSeparator is invalid.");
                    }
                    this._decimalSeparator = value;
                    // A group separator equal to the new decimal separator is switched off by
                    // setting it to '\0', so the two never coincide.
                    if (value == Owner.IntegerPart.GroupSeparator)
                    {
                        Owner.IntegerPart.GroupSeparator = '\0';
                    }
                }
            }
        }

        /// <summary>
        /// 少数点記号部を表示するか取得または設定します。
        /// </summary>
        public bool ShowDecimalSeparator
        {
            get
            {
                // A decimal part that allows no digits hides the separator whatever the flag says.
                if (Owner.DecimalPart.MaxDigits <= 0)
                {
                    return false;
                }
                // An integer value combined with a required fraction forces it on; otherwise the
                // stored flag decides.
                if (Owner.IntegerPart.Value != null && Owner.DecimalPart.MinDigits > 0)
                {
                    return true;
                }
                return _showDecimalSeparator;
            }
            set
            {
                _showDecimalSeparator = value;
            }
        }
        #endregion

        #region IInputTextProcess members

        /// <inheritdoc/>
        public override OperationResult Insert(ref string text)
        {
            return InsertOrReplaceTextCore(ref text, false);
        }

        /// <inheritdoc/>
        public override OperationResult Replace(ref string text)
        {
            OperationResult returnValue = OperationResult.Success;
            // Remove runs only for a non-empty selection; the text is then offered to
            // InsertOrReplaceTextCore.
            if (SelectionStart != SelectionEnd) //選択範囲が空ではなく
            {
                returnValue |= this.Remove();
            }
            returnValue |= InsertOrReplaceTextCore(ref text, true);
            return returnValue;
        }

        /// <inheritdoc/>
        public override OperationResult Remove()
        {
            // The separator is hidden only when the decimal part has no text, so a separator in
            // front of digits stays; the caret goes to 0 either way.
            if (string.IsNullOrEmpty(this.Owner.DecimalPart.Text))
            {
                ShowDecimalSeparator = false;
            }
            this.Select(0, 0);
            return OperationResult.Success;
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            ShowDecimalSeparator = false;
            Select(0, 0);
        }

        /// <inheritdoc/>
        public override OperationResult SetText(ref string text)
        {
            // Only empty text or exactly the one separator character is accepted; anything else
            // fails with no change.
            if (string.IsNullOrEmpty(text))
            {
                ShowDecimalSeparator = false;
                Select(0, 0);
                return OperationResult.Success;
            }
            else if (text.Length == 1 && text[0] == this.DecimalSeparator)
            {
                ShowDecimalSeparator = true;
                text = string.Empty;
                Select(0, 0);
                return OperationResult.Success;
            }
            return OperationResult.Fail;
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
            if (string.IsNullOrEmpty(text))
            {
                return OperationResult.Success;
            }
            // A leading separator is consumed and the rest is returned through text, e.g. ".25"
            // shows the separator and leaves "25"; any other first character fails.
            if (text[0] == this.DecimalSeparator)
            {
                ShowDecimalSeparator = true;
                text = text.Substring(1);
                this.Select(0, 0);
                return OperationResult.Success;
            }
            return OperationResult.Fail;
        }

        #region タグ付け用
        /// <inheritdoc/>
        public override object Snap()
        {
            return new DecimalSeparatorSegmentSnapPackage(this);
        }

        /// <inheritdoc/>
        public override void Revert(object snapPackage)
        {
            // Base state first; a package of this type also restores the character and the stored
            // flag.
            base.Revert(snapPackage);
            DecimalSeparatorSegmentSnapPackage package = snapPackage as DecimalSeparatorSegmentSnapPackage;
            if (package != null)
            {
                this._decimalSeparator = package._decimalSeparator;
                this._showDecimalSeparator = package._showDecimalSeparator;
            }
        }
        #endregion

        #region メンバ型 DecimalSeparatorSegmentSnapPackage

        private class DecimalSeparatorSegmentSnapPackage : AbstractSegmentSnapPackage
        {
            public char _decimalSeparator;
            public bool _showDecimalSeparator;

            public DecimalSeparatorSegmentSnapPackage(DecimalSeparatorSegment segment)
                : base(segment)
            {
                this._decimalSeparator = segment._decimalSeparator;
                this._showDecimalSeparator = segment._showDecimalSeparator;
            }
        }
        #endregion
    }
}
