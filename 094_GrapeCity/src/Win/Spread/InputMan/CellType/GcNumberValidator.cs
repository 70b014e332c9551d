/*
 * Validates numbers typed into a GcNumber control through validation items, each a nested class
 * deriving from ValidateItem. The outer validator saves the control's Text and Value before
 * validation so they can be written back later, and attaches a designer editor to its item
 * collections. CompareValue checks the value against a fixed number plus an optional difference.
 * CompareControl hands its check to a private CompareValue, feeding it another GcNumber's value
 * and revalidating its own target whenever that control validates. InvalidRange checks inclusive
 * bounds and InvalidValue checks for a missing value; both accept null only when the input is
 * empty and NullIsValid is set.
 */
using System;
using System.Text;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [ToolboxItem(true)]
    [SRDescription("ToolboxItemDescription.GcNumberValidator")]
    [ToolboxBitmap(typeof(GcNumberValidator), "GcNumberValidator.png")]
    internal class GcNumberValidator : Validator<GcNumber>
    {
        /// <summary>
        /// Shows the splash form as a modal dialog, so the call blocks until the user closes it.
        /// </summary>
        public void AboutBox()
        {
            SplashForm form = new SplashForm();
            form.ShowDialog();
        }

        public GcNumberValidator()
            : base()
        {
        }

        /// <summary>
        /// Behaviour comes entirely from the base class; the override only exists to attach the
        /// number-specific collection editor for the designer.
        /// </summary>
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcNumberValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        public override ValidateItemCollection GetValidateItems(Control control)
        {
            return base.GetValidateItems(control);
        }

        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcNumberValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        public override ValidateItemCollection DefaultValidateItems
        {
            get
            {
                return base.DefaultValidateItems;
            }
            set
            {
                base.DefaultValidateItems = value;
            }
        }

        /// <summary>
        /// Saves the control's current Text and Value into the context, so that RestroeOldData can
        /// later put the same pair back.
        /// </summary>
        internal override void SaveOldData(GcNumber edit, InternalValidateContext old)
        {
            if (edit == null) throw new ArgumentNullException("edit");
            old.Text = edit.Text;
            old.Value = edit.Value;
        }

        /// <summary>
        /// Text is written before Value, so the stored Value is the last thing applied to the
        /// control.
        /// </summary>
        internal override void RestroeOldData(GcNumber edit, InternalValidateContext old)
        {
            if (edit == null) throw new ArgumentNullException("edit");
            edit.Text = old.Text;
            edit.Value = (decimal?)old.Value;
        }

        /// <summary>
        /// Passes when the target value minus ComparedValue relates to DifferenceValue as
        /// ComparedOperator says; the default operator is GreaterThan.
        /// </summary>
        internal class CompareValue : ValidateItem
        {
            private ComparedOperator _comparedOperator = ComparedOperator.GreaterThan;
            private decimal? _comparedValue;
            private decimal? _differenceValue;

            [SRDescription("NumberCompareValue.ComparedValue")]
            [DefaultValue(null)]
            public decimal? ComparedValue
            {
                get { return _comparedValue; }
                set { _comparedValue = value; }
            }

            [SRDescription("NumberCompareValue.ComparedOperator")]
            [DefaultValue(ComparedOperator.GreaterThan)]
            public ComparedOperator ComparedOperator
            {
                get { return _comparedOperator; }
                set { _comparedOperator = value; }
            }

            [SRDescription("NumberCompareValue.DifferenceValue")]
            [DefaultValue(null)]
            public decimal? DifferenceValue
            {
                get { return _differenceValue; }
                set { _differenceValue = value; }
            }

            protected override bool Validate()
            {
                CheckTarget();
                // A missing target value or an unset ComparedValue counts as valid, so an
                // unconfigured item never rejects input.
                if (Target.Value == null || ComparedValue == null) return true;
                return this.Validate(Target.Value);
            }

            /// <summary>
            /// Unset operands fall back to defaultDecimal. Example: value 15, ComparedValue 10,
            /// DifferenceValue 3 with GreaterThan gives 15 - 10 = 5 &gt; 3, so it passes; with
            /// Equals it fails unless DifferenceValue is 5. The "or equals" cases are written as
            /// negations of the strict comparisons, and lifted nullable comparisons with null yield
            /// false, so a null value passes those cases but fails the strict ones.
            /// </summary>
            internal bool Validate(decimal? value)
            {
                decimal? selfValue = ComparedValue != null ? ComparedValue : defaultDecimal;
                decimal? diffValue = DifferenceValue != null ? DifferenceValue : defaultDecimal;
                switch (this.ComparedOperator)
                {
                    case ComparedOperator.Equals:
                        return (value - selfValue) == diffValue;
                    case ComparedOperator.GreaterThan:
                        return (value - selfValue) > diffValue;
                    case ComparedOperator.NotEquals:
                        return (value - selfValue) != diffValue;
                    case ComparedOperator.GreaterThanOrEquals:
                        return !((value - selfValue) < diffValue);
                    case ComparedOperator.SmallerThan:
                        return (value - selfValue) < diffValue;
                    case ComparedOperator.SmallerThanOrEquals:
                        return !((value - selfValue) > diffValue);
                }
                // Reached only for an operator value outside the six cases handled above.
                throw new ArgumentException("CompareOperator");
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcNumberValidator.CompareValue.DefaultInvalidMessage");
            }
        }

        /// <summary>
        /// Compares its target with another GcNumber's value by loading that value into a private
        /// CompareValue proxy, which does the arithmetic and reports the result.
        /// </summary>
        internal class CompareControl : ValidateItem, IDisposable
        {
            private CompareValue _compareProxy = new CompareValue();
            private GcNumber _comparedControl;

            [SRDescription("NumberCompareControl.DifferenceValue")]
            [DefaultValue(null)]
            [TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.ExcludeMeGcNumber))]
            public GcNumber ComparedControl
            {
                get
                {
                    // A disposed control is dropped here, so every reader of the property sees
                    // null instead of a dead control.
                    if (_comparedControl != null && _comparedControl.IsDisposed)
                    {
                        _comparedControl = null;
                    }
                    return _comparedControl;
                }
                set
                {
                    // Moves the Validating subscription from the old control to the new one, so at
                    // most one compared control triggers revalidation; setting the same control
                    // again changes nothing.
                    if (value != _comparedControl)
                    {
                        if (_comparedControl != null)
                        {
                            _comparedControl.Validating -= new CancelEventHandler(ComparedControlValidating);
                        }
                        if (value != null)
                        {
                            value.Validating += new CancelEventHandler(ComparedControlValidating);
                        }
                        _comparedControl = value;
                    }
                }
            }

            /// <summary>
            /// When the compared control validates, this item's own target is revalidated through
            /// the owning validator. Using |= keeps a cancel already set by other handlers and adds
            /// one when the result asks to keep focus.
            /// </summary>
            private void ComparedControlValidating(object sender, CancelEventArgs e)
            {
                if (!Enable) return;
                if (this.Owner == null || this.Owner.Owner == null) return;
                if (this.Target != null)
                {
                    InternalValidateContext context = this.Owner.Owner.InternalValidate(this.Target, true, false, true);
                    if (context != null)
                    {
                        e.Cancel |= context.NeedPreventFocus;
                    }
                }
            }

            [SRDescription("NumberCompareControl.DifferenceValue")]
            [DefaultValue(null)]
            public decimal? DifferenceValue
            {
                get { return this._compareProxy.DifferenceValue; }
                set { this._compareProxy.DifferenceValue = value; }
            }

            [SRDescription("NumberCompareControl.ComparedOperator")]
            [DefaultValue(ComparedOperator.GreaterThan)]
            public ComparedOperator ComparedOperator
            {
                get { return this._compareProxy.ComparedOperator; }
                set { this._compareProxy.ComparedOperator = value; }
            }

            protected override bool Validate()
            {
                // Passes when there is nothing to compare against. The getter call here also
                // clears a disposed control, so the field read below is non-null.
                if (this.ComparedControl == null || this.ComparedControl.Value == null) return true;
                // Target, Enable, InvalidMessage and the compared value are copied into the proxy
                // before every run, so the proxy always reflects this item's current settings.
                this._compareProxy.Target = this.Target;
                this._compareProxy.Enable = this.Enable;
                this._compareProxy.InvalidMessage = this.InvalidMessage;
                this._compareProxy.ComparedValue = this._comparedControl.Value;
                return this._compareProxy.InternalValidate(this.Context);
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcNumberValidator.CompareControl.DefaultInvalidMessage");
            }

            /// <summary>
            /// Unhooks the Validating handler so the compared control no longer calls back into
            /// this item.
            /// </summary>
            public void Dispose()
            {
                if (this._comparedControl != null)
                {
                    _comparedControl.Validating -= new CancelEventHandler(ComparedControlValidating);
                }
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Accepts a value inside the inclusive MinValue..MaxValue range, which by default spans
        /// the whole decimal range.
        /// </summary>
        internal class InvalidRange : ValidateItem
        {
            /// <summary>
            /// All 96 mantissa bits set with scale 0 is decimal.MaxValue; the negative form below
            /// is decimal.MinValue.
            /// </summary>
            private decimal _maxValue = new decimal(-1, -1, -1, false, 0);
            private decimal _minValue = new decimal(-1, -1, -1, true, 0);
            private bool _includeNull = true;

            [SRDescription("ValidateItem.NullIsValid")]
            [DefaultValue(true)]
            public bool NullIsValid
            {
                get { return this._includeNull; }
                set { this._includeNull = value; }
            }

            [SRDescription("InvalidNumberRange.MinValue")]
            public decimal MinValue
            {
                get { return _minValue; }
                set
                {
                    // Each setter checks against the other bound, so the order of assignment
                    // matters. With a range of 0..10, moving to 20..30 needs MaxValue = 30 first;
                    // setting MinValue = 20 first throws.
                    if (value > _maxValue)
                    {
                        throw new ArgumentException("Invalid value.");
                    }
                    _minValue = value;
                }
            }

            [SRDescription("InvalidNumberRange.MaxValue")]
            public decimal MaxValue
            {
                get { return _maxValue; }
                set
                {
                    if (value < _minValue)
                    {
                        throw new ArgumentException("Invalid value.");
                    }
                    _maxValue = value;
                }
            }


            protected override bool Validate()
            {
                CheckTarget();
                return Validate(Target.Value);
            }


            internal bool Validate(decimal? value)
            {
                if (value == null)
                {
                    // A null value passes only if nulls are allowed and the control reports empty
                    // input, so a null caused by incomplete text still fails.
                    return NullIsValid && Target.InputStatus == InputStatus.Empty;
                }
                decimal maxValue, minValue;
                GetMinMaxRangeLimit(out minValue, out maxValue);

                // Both bounds are inclusive: with MaxValue 10, a value of 10 passes and 10.01
                // fails.
                return value >= minValue && value <= maxValue;
            }

            /// <summary>
            /// The ShouldSerialize and Reset pairs follow the designer naming pattern: a bound is
            /// persisted only when it differs from its full-range default, and reset writes that
            /// default back.
            /// </summary>
            internal bool ShouldSerializeMaxValue()
            {
                return !this.MaxValue.Equals(new decimal(-1, -1, -1, false, 0));
            }

            internal bool ShouldSerializeMinValue()
            {
                return !this.MinValue.Equals(new decimal(-1, -1, -1, true, 0));
            }

            internal void ResetMaxValue()
            {
                // Goes through the property setter, which can never throw here because
                // decimal.MaxValue is never below any minimum.
                this.MaxValue = new decimal(-1, -1, -1, false, 0);
            }

            internal void ResetMinValue()
            {
                this.MinValue = new decimal(-1, -1, -1, true, 0);
            }

            private void GetMinMaxRangeLimit(out decimal minValue, out decimal maxValue)
            {
                minValue = this.MinValue;
                maxValue = this.MaxValue;
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcNumberValidator.InvalidRange.DefaultInvalidMessage");
            }
        }

        /// <summary>
        /// Flags a missing value: any non-null value passes, whatever it is.
        /// </summary>
        internal class InvalidValue : ValidateItem
        {
            private bool _includeNull = true;

            [SRDescription("ValidateItem.NullIsValid")]
            [DefaultValue(true)]
            public bool NullIsValid
            {
                get { return this._includeNull; }
                set { this._includeNull = value; }
            }

            protected override bool Validate()
            {
                CheckTarget();
                if (Target.Value != null) return true;
                // A null value is accepted only when the input status is Empty and NullIsValid is
                // true.
                return (Target.InputStatus == InputStatus.Empty && NullIsValid);
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcNumberValidator.InvalidValue.DefaultInvalidMessage");
            }
        }
    }
}
