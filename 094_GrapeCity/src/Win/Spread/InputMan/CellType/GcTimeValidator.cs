/*
 * Validates a time-span input control (GcTime) through four nested rule items that a
 * Validator<GcTime> owner runs against its Target control: CompareValue checks the value's offset
 * from a fixed time, CompareControl compares against another GcTime, InvalidRange bounds the
 * value, and InvalidValue rejects null. Each item's protected Validate reads Target.Value, and the
 * outer class saves and restores the control's Text and Value through an InternalValidateContext.
 * CompareControl does no arithmetic itself: it copies its settings and the other control's value
 * into a private CompareValue and delegates to it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    #region GcTimeValidator
    /// <summary>
    /// Validator specialised for GcTime; the overridden members only attach a design-time editor
    /// and reuse base behaviour, apart from the Text/Value snapshot handling.
    /// </summary>
    [
    ToolboxItem(true),
    ToolboxBitmapAttribute(typeof(GcTimeSpanValidator), "GcTimeValidator.png"),
    SRDescription("ToolboxItemDescription.GcTimeValidator")
    ]
    internal class GcTimeValidator : Validator<GcTime>
    {
        public void AboutBox()
        {
            // The splash form is shown modally, so the call returns only when the user closes it.
            SplashForm form = new SplashForm();
            form.ShowDialog();
        }

        #region .ctor

        public GcTimeValidator() { }

        #endregion

        #region override

        /// <summary>
        /// Result is exactly the base collection; the override exists to carry the editor attribute
        /// used when the collection is edited at design time.
        /// </summary>
        [EditorAttribute("GrapeCity.Win.Spread.InputMan.CellType.Design.GcTimeValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        public override ValidateItemCollection GetValidateItems(Control control)
        {
            return base.GetValidateItems(control);
        }

        /// <summary>
        /// Same pattern as GetValidateItems: the attribute selects the collection editor, and
        /// storage stays in the base class.
        /// </summary>
        [EditorAttribute("GrapeCity.Win.Spread.InputMan.CellType.Design.GcTimeValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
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

        internal override void SaveOldData(GcTime edit, InternalValidateContext old)
        {
            // The null check runs before the context is touched, so a null control never leaves a
            // half-filled snapshot.
            if (edit == null)
            {
                throw new ArgumentNullException("edit");
            }
            old.Text = edit.Text;
            old.Value = edit.Value;
        }

        internal override void RestroeOldData(GcTime edit, InternalValidateContext old)
        {
            if (edit == null)
            {
                throw new ArgumentNullException("edit");
            }
            edit.Text = old.Text;
            // The stored object is unboxed back to TimeSpan?, which works for null or a boxed
            // TimeSpan such as SaveOldData stores; any other type would throw
            // InvalidCastException.
            edit.Value = (TimeSpan?)old.Value;
        }

        #endregion

        #region classes
        #region Compare value validation item
        /// <summary>
        /// Rule that passes when (value − ComparedValue) stands in ComparedOperator's relation to
        /// DifferenceValue; for example, value 10:30, ComparedValue 10:00, DifferenceValue 00:20
        /// and GreaterThan gives 00:30 &gt; 00:20, so valid.
        /// </summary>
        public class CompareValue : ValidateItem
        {
            // Fields
            private TimeSpan? _comparedValue;
            /// <summary>
            /// With no operator set, the rule asks for a difference strictly greater than
            /// DifferenceValue.
            /// </summary>
            private ComparedOperator _comparedOperator = ComparedOperator.GreaterThan;
            private TimeSpan? _differenceValue;

            [
            SRDescription("GcTimeSpanValidator.CompareValue.ComparedValue"),
            DefaultValue((string)null),
            RefreshProperties(RefreshProperties.All),
            TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter))
            ]
            public TimeSpan? ComparedValue
            {
                get
                {
                    return _comparedValue;
                }
                set
                {
                    _comparedValue = value;
                }
            }

            [
            SRDescription("DateTimeCompareValue.ComparedOperator"),
            DefaultValue(ComparedOperator.GreaterThan)
            ]
            public ComparedOperator ComparedOperator
            {
                get
                {
                    return _comparedOperator;
                }
                set
                {
                    _comparedOperator = value;
                }
            }

            [
            SRDescription("DateTimeCompareValue.DifferenceValue"),
            DefaultValue((string)null),
            RefreshProperties(RefreshProperties.All),
            TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter))
            ]
            public TimeSpan? DifferenceValue
            {
                get
                {
                    return _differenceValue;
                }
                set
                {
                    _differenceValue = value;
                }
            }

            protected override bool Validate()
            {
                CheckTarget();
                // A missing input or an unset comparison point counts as valid, so this rule never
                // flags an empty field; null handling is left to InvalidValue or InvalidRange.
                if (!Target.Value.HasValue || !ComparedValue.HasValue)
                {
                    return true;
                }
                return this.Validate(Target.Value);
            }

            // Methods
            internal bool Validate(TimeSpan? value)
            {
                TimeSpan? nullable, c;
                // When ComparedValue or DifferenceValue is null, defaultTimespan stands in;
                // otherwise each value goes through
                // GcDateTimeValidator.CompareValue.IngnoreMillSecond before the arithmetic.
                nullable = ComparedValue == null ? defaultTimespan : GcDateTimeValidator.CompareValue.IngnoreMillSecond(ComparedValue);
                c = DifferenceValue == null ? defaultTimespan : GcDateTimeValidator.CompareValue.IngnoreMillSecond(DifferenceValue);
                switch (this.ComparedOperator)
                {
                    case ComparedOperator.Equals:
                        {
                            // Lifted subtraction yields null if value or the compared point is
                            // null, so this case reports equal when both sides are null and
                            // unequal when exactly one is.
                            TimeSpan? localNullableA = value - nullable, localNullableB = c;
                            if (localNullableA.HasValue != localNullableB.HasValue)
                            {
                                return false;
                            }
                            if (!localNullableA.HasValue)
                            {
                                return true;
                            }
                            return localNullableA.GetValueOrDefault() == localNullableB.GetValueOrDefault();
                        }
                    case ComparedOperator.NotEquals:
                        {
                            // Lifted == treats two nulls as equal, so NotEquals is false when both
                            // sides are null and true when only one is.
                            return !((value - nullable) == c);
                        }
                    case ComparedOperator.GreaterThan:
                        {
                            // Strict comparisons fail when either side is null, unlike the
                            // OrEquals cases below.
                            TimeSpan? localNullableA = value - nullable, localNullableB = c;
                            if (!localNullableA.HasValue || !localNullableB.HasValue)
                            {
                                return false;
                            }
                            return localNullableA.GetValueOrDefault() > localNullableB.GetValueOrDefault();
                        }
                    case ComparedOperator.SmallerThan:
                        {
                            TimeSpan? localNullableA = value - nullable, localNullableB = c;
                            if (!localNullableA.HasValue || !localNullableB.HasValue)
                            {
                                return false;
                            }
                            return localNullableA.GetValueOrDefault() < localNullableB.GetValueOrDefault();
                        }
                    case ComparedOperator.GreaterThanOrEquals:
                        {
                            TimeSpan? localNullableA = value - nullable, localNullableB = c;
                            // Written as "not less than", so a null on either side makes the
                            // conditional yield false and the rule pass: OrEquals cases are
                            // lenient about nulls.
                            return !(localNullableA.HasValue && localNullableB.HasValue ? localNullableA.GetValueOrDefault() < localNullableB.GetValueOrDefault() : false);
                        }
                    case ComparedOperator.SmallerThanOrEquals:
                        {
                            TimeSpan? localNullableA = value - nullable, localNullableB = c;
                            // Mirror of GreaterThanOrEquals: passes unless both sides exist and
                            // the difference exceeds c.
                            return !(localNullableA.HasValue && localNullableB.HasValue ? localNullableA.GetValueOrDefault() > localNullableB.GetValueOrDefault() : false);
                        }
                    default:
                        // Reached only for an operator value outside the handled six, for example
                        // an integer cast to the enum.
                        throw new ArgumentException("ComparedOperator");
                }
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcTimeSpanValidator.CompareValue.DefaultInvalidMessage");
            }
        }
        #endregion
        #region Compare control validation item
        /// <summary>
        /// Rule comparing Target with another GcTime; DifferenceValue and ComparedOperator live in
        /// a private CompareValue, which does the actual check.
        /// </summary>
        public class CompareControl : ValidateItem, IDisposable
        {
            // Fields
            private CompareValue _compareProxy = new CompareValue();
            private GcTime _comparedControl;

            [
            SRDescription("DateTimeCompareControl.ComparedControl"),
            DefaultValue((string)null),
            TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.ExcludeMeGcTime))
            ]
            public GcTime ComparedControl
            {
                get
                {
                    // A disposed compared control is forgotten on read, so callers see null and
                    // Validate treats the rule as passing.
                    if (_comparedControl != null && _comparedControl.IsDisposed)
                    {
                        _comparedControl = null;
                    }
                    return _comparedControl;
                }
                set
                {
                    // Skipping an identical assignment prevents subscribing the same handler
                    // twice; on change the old control is unhooked before the new one is hooked.
                    if (value != _comparedControl)
                    {
                        if (_comparedControl != null)
                        {
                            _comparedControl.Validating -= ComparedControlValidating;
                        }
                        if (value != null)
                        {
                            value.Validating += ComparedControlValidating;
                        }
                        _comparedControl = value;
                    }
                }
            }

            /// <summary>
            /// When the compared control validates, Target is revalidated too, because changing one
            /// side of the comparison can change the other side's result.
            /// </summary>
            private void ComparedControlValidating(object sender, System.ComponentModel.CancelEventArgs e)
            {
                if (!Enable)
                {
                    return;
                }
                // Owner.Owner is the validator that can run a validation pass; without the full
                // chain there is nothing to run.
                if (Owner == null || Owner.Owner == null)
                {
                    return;
                }
                if (Target != null)
                {
                    // The meaning of the three flags is defined by InternalValidate; only the
                    // returned context's NeedPreventFocus is used here.
                    InternalValidateContext context = Owner.Owner.InternalValidate(Target, true, false, true);
                    if (context != null)
                    {
                        // OR-assignment keeps a cancel already set by other handlers; this handler
                        // can only add a cancel, never clear one.
                        e.Cancel |= context.NeedPreventFocus;
                    }
                }
            }

            [
            SRDescription("DateTimeCompareControl.DifferenceValue"),
            DefaultValue((string)null),
            RefreshProperties(RefreshProperties.All),
            TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter))
            ]
            public TimeSpan? DifferenceValue
            {
                get
                {
                    return _compareProxy.DifferenceValue;
                }
                set
                {
                    _compareProxy.DifferenceValue = value;
                }
            }

            [
            SRDescription("DateTimeCompareControl.ComparedOperator"),
            DefaultValue(ComparedOperator.GreaterThan)
            ]
            public ComparedOperator ComparedOperator
            {
                get
                {
                    return _compareProxy.ComparedOperator;
                }
                set
                {
                    _compareProxy.ComparedOperator = value;
                }
            }

            protected override bool Validate()
            {
                // Reading ComparedControl first also clears a disposed reference, so the later
                // read of _comparedControl sees the same non-null control.
                if (ComparedControl == null || !ComparedControl.Value.HasValue)
                {
                    return true;
                }
                // State must be copied before delegating because the proxy's own Validate reads
                // Target and compares against ComparedValue; e.g. compared control 09:00 and
                // Target 09:45 give a difference of 00:45 for the proxy to test.
                _compareProxy.Target = Target;
                _compareProxy.Enable = Enable;
                _compareProxy.InvalidMessage = InvalidMessage;
                _compareProxy.ComparedValue = _comparedControl.Value;
                // Going through InternalValidate with this item's Context keeps the proxy's result
                // inside the same validation pass.
                return _compareProxy.InternalValidate(Context);
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcTimeSpanValidator.CompareControl.DefaultInvalidMessage");
            }

            // Methods
            public void Dispose()
            {
                // Unhooking stops the compared control from calling back into this item after
                // disposal.
                if (_comparedControl != null)
                {
                    _comparedControl.Validating -= ComparedControlValidating;
                }
                GC.SuppressFinalize(this);
            }
        }
        #endregion
        #region Invalid range validation item
        /// <summary>
        /// Rule that passes when the value lies inside [MinValue, MaxValue], both ends included; by
        /// default from zero to GcTime.DEFAULT_MAXVALUE.
        /// </summary>
        public class InvalidRange : ValidateItem
        {
            // Fields
            private TimeSpan _maxValue = GcTime.DEFAULT_MAXVALUE;
            /// <summary>
            /// Flag read by NullIsValid; with the default true, an empty field passes this rule.
            /// </summary>
            private TimeSpan _minValue = TimeSpan.Zero;
            private bool _includeNull = true;

            [
            SRDescription("ValidateItem.NullIsValid"),
            DefaultValue(true),
            ]
            public bool NullIsValid
            {
                get
                {
                    return this._includeNull;
                }
                set
                {
                    _includeNull = value;
                }
            }

            [
            SRDescription("GcTimeSpanValidator.InvalidRange.MinValue"),
            TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter)),
            RefreshProperties(RefreshProperties.All)
            ]
            public TimeSpan MinValue
            {
                get
                {
                    return _minValue;
                }
                set
                {
                    // Each setter checks only against the other bound's current value, so order
                    // matters: to move the range higher than the current maximum, set MaxValue
                    // before MinValue, or the MinValue setter throws.
                    if (value > _maxValue)
                        throw new ArgumentException("Invalid value for MinValue.");
                    _minValue = value;
                }
            }

            [
            SRDescription("GcTimeSpanValidator.InvalidRange.MaxValue"),
            RefreshProperties(RefreshProperties.All),
            TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter))
            ]
            public TimeSpan MaxValue
            {
                get
                {
                    return _maxValue;
                }
                set
                {
                    if (value < _minValue)
                        throw new ArgumentException("Invalid value for MaxValue.");
                    _maxValue = value;
                }
            }

            protected override bool Validate()
            {
                CheckTarget();
                // No early return for null here; null is handled in the overload below.
                return this.Validate(Target.Value);
            }

            // Methods
            internal bool Validate(TimeSpan? value)
            {
                if (value == null)
                {
                    // Null passes only when the control reports InputStatus.Empty; null with
                    // partial input, or with NullIsValid false, fails.
                    return (NullIsValid && Target.InputStatus == InputStatus.Empty);
                }
                TimeSpan minValue, maxValue;
                this.GetMinMaxRangeLimit(out minValue, out maxValue);
                // Inclusive on both ends: with range 01:00–02:00, both 01:00 and 02:00 pass and
                // 02:00:01 fails.
                if (value >= minValue && value <= maxValue)
                    return true;
                return false;
            }

            /// <summary>
            /// ShouldSerialize/Reset pairs tell design-time serialization to persist a bound only
            /// when it differs from its default.
            /// </summary>
            internal bool ShouldSerializeMaxValue()
            {
                return MaxValue != GcTime.DEFAULT_MAXVALUE;
            }

            internal void ResetMaxValue()
            {
                // Assignment goes through the property setter, so the min/max ordering check still
                // applies when resetting.
                MaxValue = GcTime.DEFAULT_MAXVALUE;
            }

            internal bool ShouldSerializeMinValue()
            {
                return MinValue != TimeSpan.Zero;
            }

            internal void ResetMinValue()
            {
                MinValue = TimeSpan.Zero;
            }

            private void GetMinMaxRangeLimit(out TimeSpan minValue, out TimeSpan maxValue)
            {
                minValue = MinValue;
                maxValue = MaxValue;
            }

            /// <summary>
            /// Resource key for the message used when no custom InvalidMessage is set.
            /// </summary>
            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcTimeSpanValidator.InvalidRange.DefaultInvalidMessage");
            }
        }
        #endregion
        #region Invalid value validation item
        /// <summary>
        /// Rule that fails only for a null value, that is, input that could not form a time or was
        /// left empty when empties are not allowed.
        /// </summary>
        public class InvalidValue : ValidateItem
        {
            // Fields
            private bool _includeNull = true;

            [
            SRDescription("ValidateItem.NullIsValid"),
            DefaultValue(true)
            ]
            public bool NullIsValid
            {
                get
                {
                    return this._includeNull;
                }
                set
                {
                    _includeNull = value;
                }
            }

            protected override bool Validate()
            {
                CheckTarget();
                // Any non-null value passes; the range itself is InvalidRange's concern.
                if (Target.Value != null)
                {
                    return true;
                }
                // Null passes only when the control is truly empty and NullIsValid is on, so text
                // that never formed a valid value still fails.
                return (Target.InputStatus == InputStatus.Empty && NullIsValid);
            }

            internal override string GetDefaultInvalidMessage()
            {
                return SR.GetString("GcTimeSpanValidator.InvalidValue.DefaultInvalidMessage");
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
