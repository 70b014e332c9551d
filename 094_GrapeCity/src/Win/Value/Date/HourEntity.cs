/*
 * Maps the hour field onto the set's Hour element and can present midnight as 24 instead of 0.
 * With MidnightAs24 set, entity values run from 1 to 24, and 24 is stored on the element as hour
 * 0; otherwise values run from 0 to 23 as on the element. The range getters and the complete/reset
 * overrides shift by one to match that scale. The flag is saved in snapshots and restored on
 * revert, and the carry target is the day entity.
 */
using GrapeCity.Win.Spread.InputMan;
using CellType = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Value.Date
{
    internal class HourEntity : TimeEntity
    {
        public static int _TypeId = 40;

        /// <summary>
        /// Backing flag for MidnightAs24. It is copied into HourEntitySnapPackage and restored by
        /// Revert, so it rolls back with the other snapshot state.
        /// </summary>
        private bool _midnightAs24;

        public HourEntity(DateTimeEntitySet owner)
            : base(owner)
        {
            FlushValue();
        }

        public override int TypeId
        {
            get
            {
                return _TypeId;
            }
        }

        internal override DateTimeElement EditDateTimeElement
        {
            get
            {
                return Owner.DateTimeSet.Hour;
            }
        }

        internal override DateTimeEntity CarryEntity
        {
            get
            {
                return Owner.GetSingletonEntity(DayEntity._TypeId);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether midnight is to be displayed as 24:00 or as 00:00 in a 24-hour time format.
        /// </summary>
        public bool MidnightAs24
        {
            get
            {
                return _midnightAs24;
            }
            // A change is made inside Begin/EndTransition, so dependent state is updated as one
            // step. Setting the same value does nothing.
            set
            {
                if (value != _midnightAs24)
                {
                    BeginTransition();
                    _midnightAs24 = value;
                    EndTransition();
                }
            }
        }

        /// <summary>
        /// Element hour 0 becomes 24 when MidnightAs24 is set; other hours pass through. An invalid
        /// element value keeps the current Value.
        /// </summary>
        internal override int ElementValueToValue(int elementValue)
        {
            if (elementValue == DateTimeElement.InvalidValue)
            {
                return Value;
            }
            if (elementValue == DateTimeElement.EmptyValue)
            {
                return DateTimeEntity.EmptyValue;
            }
            if (MidnightAs24 && elementValue == 0)
            {
                return 24;
            }
            return elementValue;
        }

        /// <summary>
        /// Checks the value against the active scale before mapping it. With MidnightAs24, 1..24
        /// are accepted and 24 % 24 gives element hour 0, while 0 is invalid. Without it, 0..23
        /// pass through unchanged and 24 is invalid.
        /// </summary>
        internal override int ValueToElementValue(int value)
        {
            if (value == DateTimeEntity.EmptyValue)
            {
                return DateTimeElement.EmptyValue;
            }
            if (value == DateTimeEntity.InvalidValue)
            {
                return DateTimeElement.InvalidValue;
            }
            
            if (MidnightAs24)
            {
                if (value <= 0 || value > 24)
                {
                    return DateTimeElement.InvalidValue;
                }
            }
            else
            {
                if (value < 0 || value >= 24)
                {
                    return DateTimeElement.InvalidValue;
                }
            }
            return value % 24;
        }

        /// <summary>
        /// With MidnightAs24 the upper bound moves up by one. For example, an element maximum of 23
        /// becomes 24. Validate adds the one to the element's DefaultMaxValue rather than its
        /// MaxValue.
        /// </summary>
        public override int GetMaxValue(CellType.ValidateModeEx validateMode)
        {
            switch (validateMode)
            {
                case CellType.ValidateModeEx.ValidateEx:
                    if (!MidnightAs24)
                    {
                        return EditDateTimeElement.MaxValue;
                    }
                    return EditDateTimeElement.MaxValue + 1;

                case CellType.ValidateModeEx.Validate:
                    if (!MidnightAs24)
                    {
                        return EditDateTimeElement.MaxValue;
                    }
                    return EditDateTimeElement.DefaultMaxValue + 1;

                case CellType.ValidateModeEx.ValidateNone:
                    return DefaultMaxValue;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("validateMode", (int)validateMode, typeof(CellType.ValidateModeEx));
            }
        }

        /// <summary>
        /// The lower bound moves up by one the same way, so 0 becomes 1. Validate uses the
        /// element's DefaultMinValue in both branches.
        /// </summary>
        public override int GetMinValue(CellType.ValidateModeEx validateMode)
        {
            switch (validateMode)
            {
                case CellType.ValidateModeEx.ValidateEx:
                    if (!MidnightAs24)
                    {
                        return EditDateTimeElement.MinValue;
                    }
                    return EditDateTimeElement.MinValue + 1;

                case CellType.ValidateModeEx.Validate:
                    if (!MidnightAs24)
                    {
                        return EditDateTimeElement.DefaultMinValue;
                    }
                    return EditDateTimeElement.DefaultMinValue + 1;

                case CellType.ValidateModeEx.ValidateNone:
                    return DefaultMinValue;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("validateMode", (int)validateMode, typeof(CellType.ValidateModeEx));
            }
        }

        /// <summary>
        /// On the 1..24 scale, MaxValue stands for midnight, which is the earliest time. The latest
        /// time is therefore MaxValue - 1; for example, with MaxValue 24 it is 23. When a
        /// ValueHolder exists it completes the typed input toward that target first, and its result
        /// is what gets stored.
        /// </summary>
        public override void CompleteToMaxValue(bool synchronizeDateTime)
        {
            if (MidnightAs24 &&
                (ValidateMode == CellType.ValidateModeEx.ValidateEx || ValidateMode == CellType.ValidateModeEx.Validate))
            {
                if (ValueHolder != null)
                {
                    ValueHolder.Complete(MaxValue - 1);
                    UpdateValue(ValueHolder.Value, synchronizeDateTime);
                }
                else
                {
                    UpdateValue(MaxValue - 1, synchronizeDateTime);
                }
            }
            else
            {
                base.CompleteToMaxValue(synchronizeDateTime);
            }
        }

        /// <summary>
        /// Completing toward the minimum targets MaxValue because on the 1..24 scale that value,
        /// for example 24, maps to element hour 0.
        /// </summary>
        public override void CompleteToMinValue(bool synchronizeDateTime)
        {
            if (MidnightAs24 &&
                (ValidateMode == CellType.ValidateModeEx.ValidateEx || ValidateMode == CellType.ValidateModeEx.Validate))
            {
                if (ValueHolder != null)
                {
                    ValueHolder.Complete(MaxValue);
                    UpdateValue(ValueHolder.Value, synchronizeDateTime);
                }
                else
                {
                    UpdateValue(MaxValue, synchronizeDateTime);
                }
            }
            else
            {
                base.CompleteToMinValue(synchronizeDateTime);
            }
        }

        /// <summary>
        /// Same mapping as CompleteToMaxValue, without completing any typed input: the latest hour
        /// is MaxValue - 1.
        /// </summary>
        public override void ResetToMaxValue(bool synchronizeDateTime)
        {
            if (MidnightAs24 &&
                (ValidateMode == CellType.ValidateModeEx.ValidateEx || ValidateMode == CellType.ValidateModeEx.Validate))
            {
                UpdateValue(MaxValue - 1, synchronizeDateTime);
            }
            else
            {
                base.ResetToMaxValue(synchronizeDateTime);
            }
        }

        /// <summary>
        /// Resetting to the earliest time stores MaxValue, which is the 24 that stands for hour 0.
        /// </summary>
        public override void ResetToMinValue(bool synchronizeDateTime)
        {
            if (MidnightAs24 &&
                (ValidateMode == CellType.ValidateModeEx.ValidateEx || ValidateMode == CellType.ValidateModeEx.Validate))
            {
                UpdateValue(MaxValue, synchronizeDateTime);
            }
            else
            {
                base.ResetToMinValue(synchronizeDateTime);
            }
        }

        public override object Snap()
        {
            return new HourEntitySnapPackage(this);
        }

        /// <summary>
        /// The base state is restored first. The midnight flag is copied back only when the package
        /// is an HourEntitySnapPackage, and the field is set directly, outside a transition.
        /// </summary>
        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);

            if (snapPackage is HourEntitySnapPackage package)
            {
                _midnightAs24 = package._midnightAs24;
            }
        }

        private class HourEntitySnapPackage : DateTimeEntitySnapPackage
        {
            public bool _midnightAs24;

            public HourEntitySnapPackage(HourEntity entity)
                : base(entity)
            {
                _midnightAs24 = entity._midnightAs24;
            }
        }
    }
}
