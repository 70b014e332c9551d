/*
 * Validates the date held by a GcDate control through nested check items: comparison with a fixed
 * date, comparison with another GcDate control's date, an inclusive range, and a presence check.
 * The outer validator copies the control's Text and Value into an InternalValidateContext before
 * validation and writes them back on restore. CompareControl reuses a private CompareValue
 * instance, copying its target, enable flag, message and the other control's date into it on every
 * run. It also hooks the other control's Validating event so that a change there triggers
 * validation of this item's target. Comparisons drop sub-second parts of the date difference
 * before testing it against the optional offset.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Binds the generic Validator to GcDate. Beyond the designer attributes, it adds only the
    /// Text/Value snapshot and the four nested item types.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(GcDateValidator), "GcDateValidator.png")]
    [SRDescription("ToolboxItemDescription.GcDateValidator")]
    internal class GcDateValidator : Validator<GcDate>
    {
        /// <summary>バージョン情報を表示します。</summary>
        public void AboutBox()
        {
            // ShowDialog blocks the caller until the splash form is closed.
            SplashForm form = new SplashForm();
            form.ShowDialog();
        }

        public GcDateValidator()
        {
        }

        /// <summary>
        /// Only delegates to the base. Its effect is to attach the date-specific collection editor
        /// at design time.
        /// </summary>
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(global::System.Drawing.Design.UITypeEditor))]
        public override ValidateItemCollection GetValidateItems(Control control)
        {
            return base.GetValidateItems(control);
        }

        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(global::System.Drawing.Design.UITypeEditor))]
        public override ValidateItemCollection DefaultValidateItems
        {
            get { return base.DefaultValidateItems; }
            set { base.DefaultValidateItems = value; }
        }

        #region Overrideメソッド

        /// <summary>
        /// Stores both Text and Value so that RestroeOldData can put back exactly what was shown.
        /// old is not checked for null, so callers must supply a context.
        /// </summary>
        internal override void SaveOldData(GcDate edit, InternalValidateContext old)
        {
            if (edit == null)
            {
                throw new ArgumentNullException("edit");
            }

            old.Text = edit.Text;
            old.Value = edit.Value;
        }
        internal override void RestroeOldData(GcDate edit, InternalValidateContext old)
        {
            if (edit == null)
            {
                throw new ArgumentNullException("edit");
            }

            // Restores Text first and Value last, mirroring the save. The cast expects old.Value
            // to hold a DateTime or null, which is what SaveOldData stored.
            edit.Text = old.Text;
            edit.Value = (DateTime?)old.Value;
        }
        #endregion

        #region Internal ValidateItemクラス
        /// <summary>
        /// Passes when (target date minus ComparedValue), truncated to whole seconds, relates to
        /// the offset by the chosen operator. For example, with target 10:00:30.700, ComparedValue
        /// 10:00:00 and DifferenceValue 30 s, the difference truncates to exactly 30 s. GreaterThan
        /// then fails, while GreaterThanOrEquals and Equals pass.
        /// </summary>
        internal class CompareValue : ValidateItem
        {
            #region Private field

            private ComparedOperator _comparedOperator = ComparedOperator.GreaterThan;
            private DateTime? _comparedValue;
            private TimeSpan? _differenceValue;

            #endregion

            #region Custom Properties

            [SRDescription("DateTimeCompareValue.ComparedValue")]
            [DefaultValue(null)]
            [TypeConverter(typeof(NullableDateConverter))]

            [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(global::System.Drawing.Design.UITypeEditor))]
            public DateTime? ComparedValue
            {
                get { return _comparedValue; }
                set { _comparedValue = value; }
            }

            [SRDescription("DateTimeCompareValue.ComparedOperator")]
            [DefaultValue(ComparedOperator.GreaterThan)]
            public ComparedOperator ComparedOperator
            {
                get { return _comparedOperator; }
                set { _comparedOperator = value; }
            }

            [SRDescription("DateTimeCompareValue.DifferenceValue")]
            [DefaultValue(null)]
            [TypeConverter(typeof(TimeSpanExConverter))]
            [RefreshProperties(RefreshProperties.All)]
            public TimeSpan? DifferenceValue
            {
                get { return _differenceValue; }
                set { _differenceValue = value; }
            }

            #endregion

            protected override bool Validate()
            {
                CheckTarget();
                // A missing value on either side counts as valid, so an empty control or an unset
                // ComparedValue never fails this item.
                if (this.Target.Value == null || this.ComparedValue == null)
                {
                    return true;
                }
                return this.Validate(this.Target.Value);
            }

            /// <summary>
            /// Callable directly with any value. The difference is always on the left of the
            /// operator and the offset on the right, so SmallerThan with a 0 s offset means the
            /// value lies before ComparedValue.
            /// </summary>
            internal bool Validate(DateTime? value)
            {
                DateTime? compareValue = this.ComparedValue;
                // The offset is truncated as well, so a DifferenceValue of 30.9 s acts as 30 s.
                TimeSpan? diffValue = this.DifferenceValue.HasValue ? IngnoreMillSecond(this.DifferenceValue) : defaultTimespan;

                switch (this.ComparedOperator)
                {
                    case ComparedOperator.Equals:
                        TimeSpan ret = IngnoreMillSecond(value - compareValue);
                        return ret == diffValue;
                    case ComparedOperator.GreaterThan:
                        return IngnoreMillSecond(value - compareValue) > diffValue;
                    case ComparedOperator.GreaterThanOrEquals:
                        // The "or equals" operators are written as negations: not-less-than here
                        // and not-greater-than for SmallerThanOrEquals.
                        return !(IngnoreMillSecond(value - compareValue) < diffValue);
                    case ComparedOperator.NotEquals:
                        return !(IngnoreMillSecond(value - compareValue) == diffValue);
                    case ComparedOperator.SmallerThan:
                        return IngnoreMillSecond(value - compareValue) < diffValue;
                    case ComparedOperator.SmallerThanOrEquals:
                        return !(IngnoreMillSecond(value - compareValue) > diffValue);
                    default:
                        // Any operator value other than the six handled cases throws.
                        throw new ArgumentException("CompareOperator");
                }
            }

            /// <summary>
            /// Rebuilds the span from its days, hours, minutes and seconds, dropping the sub-second
            /// ticks. For negative spans every component is negative, so truncation is toward zero.
            /// For example, -1.5 s becomes -1 s.
            /// </summary>
            internal static TimeSpan IngnoreMillSecond(TimeSpan? value)
            {
                if (value != null)
                {
                    return new TimeSpan(value.Value.Days, value.Value.Hours, value.Value.Minutes, value.Value.Seconds);
                }
                return value.Value;
            }
            /// <summary>
            /// Each item class has its own key here, so the four item kinds report distinct default
            /// messages.
            /// </summary>
            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcDateTimeValidator.CompareValue.DefaultInvalidMessage");
            }
        }
        /// <summary>
        /// Compares the target date with the current date of another GcDate control, using the same
        /// operator and offset rules as CompareValue.
        /// </summary>
        internal class CompareControl : ValidateItem, IDisposable
        {
            /// <summary>
            /// The proxy permanently holds the operator and offset. Target, enable flag, message
            /// and compared date are pushed into it on each Validate.
            /// </summary>
            private CompareValue _compareProxy;
            private GcDate _comparedControl;
            public CompareControl()
            {
                this._compareProxy = new CompareValue();
            }

            #region Custom Properties

            [SRDescription("DateTimeCompareControl.ComparedOperator")]
            [DefaultValue(ComparedOperator.GreaterThan)]
            public ComparedOperator ComparedOperator
            {
                get { return this._compareProxy.ComparedOperator; }
                set { this._compareProxy.ComparedOperator = value; }
            }

            [SRDescription("DateTimeCompareControl.DifferenceValue")]
            [DefaultValue(null)]
            [TypeConverter(typeof(TimeSpanExConverter))]
            [RefreshProperties(RefreshProperties.All)]
            public TimeSpan? DifferenceValue
            {
                get { return this._compareProxy.DifferenceValue; }
                set { this._compareProxy.DifferenceValue = value; }
            }

            [SRDescription("DateTimeCompareControl.ComparedControl")]
            [DefaultValue(null)]
            [TypeConverter(typeof(ExcludeMeGcDate))]
            public GcDate ComparedControl
            {
                get
                {
                    // A disposed compared control is dropped on read, so this property then
                    // reports null and Validate passes.
                    if (this._comparedControl != null && this._comparedControl.IsDisposed)
                    {
                        this._comparedControl = null;
                    }
                    return this._comparedControl;
                }
                set
                {
                    // Skipping an identical reference avoids subscribing twice. Unsubscribing the
                    // old control first leaves at most one control hooked.
                    if (!object.ReferenceEquals(value, this._comparedControl))
                    {
                        if (this._comparedControl != null)
                        {
                            this._comparedControl.Validating -= new CancelEventHandler(ComparedControlValidating);
                        }
                        if (value != null)
                        {
                            value.Validating += new CancelEventHandler(ComparedControlValidating);
                        }
                        this._comparedControl = value;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Runs when the compared control validates, so editing that control rechecks this
            /// item's Target too.
            /// </summary>
            private void ComparedControlValidating(object sender, CancelEventArgs e)
            {
                if (!this.Enable)
                {
                    return;
                }
                if (this.Owner == null || this.Owner.Owner == null)
                {
                    return;
                }
                if (base.Target != null)
                {
                    // If the result asks to prevent focus moving, the compared control's own
                    // validation is cancelled. The |= keeps any cancel already set by other
                    // handlers.
                    var ret = Owner.Owner.InternalValidate(Target, true, false, true);
                    if (ret != null)
                    {
                        e.Cancel |= ret.NeedPreventFocus;
                    }
                }
            }

            protected override bool Validate()
            {
                // No compared control, or one with no date, counts as valid.
                if (this.ComparedControl == null || this.ComparedControl.Value == null)
                {
                    return true;
                }
                // These values are copied on every run because the other control's date and this
                // item's settings can change between validations.
                this._compareProxy.Target = base.Target;
                this._compareProxy.Enable = Enable;
                this._compareProxy.InvalidMessage = InvalidMessage;
                this._compareProxy.ComparedValue = this.ComparedControl.Value;
                // Runs the proxy with this item's Context. CompareValue.Validate then applies its
                // own null checks on the target before comparing.
                return this._compareProxy.InternalValidate(this.Context);
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcDateTimeValidator.CompareControl.DefaultInvalidMessage");
            }


            #region IDisposable メンバ

            /// <summary>
            /// IDisposable.Dispose メソッド
            /// </summary>
            public void Dispose()
            {
                // Uses the field rather than the property, so the handler is removed even when the
                // compared control has already been disposed.
                if (this._comparedControl != null)
                {
                    this._comparedControl.Validating -= new CancelEventHandler(this.ComparedControlValidating);
                }
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        /// <summary>
        /// Passes when the date lies within MinValue and MaxValue, both inclusive. A null date
        /// passes only under the NullIsValid rule.
        /// </summary>
        internal class InvalidRange : ValidateItem
        {
            private DateTime _minValue = DateTime.MinValue;
            private DateTime _maxValue = DateTime.MaxValue;
            private bool _includeNull = true;

            #region Custom Properties
            [SRDescription("InvalidDateTimeRange.MinValue")]
            [TypeConverter(typeof(DateConverter))]

            [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(global::System.Drawing.Design.UITypeEditor))]
            public DateTime MinValue
            {
                get { return _minValue; }
                set
                {
                    // Raising MinValue above the current MaxValue throws. To move the whole range
                    // upward, set MaxValue first; to move it downward, set MinValue first.
                    if (value > _maxValue)
                    {
                        throw new ArgumentException("Invalid value.");
                    }
                    // The range check uses the raw value, but what is stored is the result of
                    // GcDate.ProcessTimePartOfDateTime, called with false for the minimum and true
                    // for the maximum.
                    _minValue = GcDate.ProcessTimePartOfDateTime(value, false);
                }
            }

            [SRDescription("InvalidDateTimeRange.MaxValue")]
            [TypeConverter(typeof(DateConverter))]

            [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(global::System.Drawing.Design.UITypeEditor))]
            public DateTime MaxValue
            {
                get { return _maxValue; }
                set
                {
                    if (value < _minValue)
                    {
                        throw new ArgumentException("Invalid value.");
                    }
                    _maxValue = GcDate.ProcessTimePartOfDateTime(value, true);
                }
            }

            [SRDescription("ValidateItem.NullIsValid")]
            [DefaultValue(true)]
            public bool NullIsValid
            {
                get { return _includeNull; }
                set { _includeNull = value; }
            }

            #endregion

            protected override bool Validate()
            {
                CheckTarget();
                return Validate(Target.Value);
            }

            internal bool Validate(DateTime? value)
            {
                if (value == null)
                {
                    // A null date is valid only when NullIsValid is set and the control's
                    // InputStatus is Empty. A null with any other InputStatus fails.
                    return NullIsValid && this.Target.InputStatus == InputStatus.Empty;
                }

                DateTime minLimit;
                DateTime maxLimit;
                GetMinMaxRangeLimit(out minLimit, out maxLimit);
                if (value >= minLimit &&
                    value <= maxLimit)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The ShouldSerializeX and ResetX pairs follow the component-model naming convention,
            /// so bounds left at their DateTime defaults are not written by the designer.
            /// </summary>
            internal bool ShouldSerializeMaxValue()
            {
                return !this._maxValue.Equals(DateTime.MaxValue);
            }

            internal bool ShouldSerializeMinValue()
            {
                return !this._minValue.Equals(DateTime.MinValue);
            }

            internal void ResetMaxValue()
            {
                // Goes through the setter, so the ordering check and time-part processing apply to
                // the reset value too.
                this.MaxValue = DateTime.MaxValue;
            }

            internal void ResetMinValue()
            {
                this.MinValue = DateTime.MinValue;
            }

            #region private method
            private void GetMinMaxRangeLimit(out DateTime minValue, out DateTime maxValue)
            {
                minValue = this.MinValue;
                maxValue = this.MaxValue;
            }
            #endregion

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcDateTimeValidator.InvalidRange.DefaultInvalidMessage");
            }
        }
        /// <summary>
        /// Passes whenever the control holds a date. Without one, it applies the same rule as
        /// InvalidRange: NullIsValid must be set and InputStatus must be Empty.
        /// </summary>
        internal class InvalidValue : ValidateItem
        {
            private bool _includeNull = true;

            #region Custom Properties
            [SRDescription("ValidateItem.NullIsValid")]
            [DefaultValue(true)]
            public bool NullIsValid
            {
                get { return _includeNull; }
                set { _includeNull = value; }
            }
            #endregion

            protected override bool Validate()
            {
                CheckTarget();
                if (this.Target.Value.HasValue)
                {
                    return true;
                }
                else
                {
                    return (this.Target.InputStatus == InputStatus.Empty && this.NullIsValid);
                }
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcDateTimeValidator.InvalidValue.DefaultInvalidMessage");
            }
        }
        #endregion
    }
}
