/*
 * Maps the month field onto the set's Month element and keeps a display pattern that changes how
 * its range is chosen. Under ValidateEx with the Japanese calendar, the range is cut to the
 * owner's MaxValue or MinValue month when the edited year equals that boundary's year. Non-numeric
 * patterns use the edit element's default bounds, and numeric ones defer to the base class. Before
 * the element normalizes, its value is clamped into the element range, and it carries into the
 * Gregorian year entity or else the era-year entity.
 */
using System;
using GrapeCity.Win.Spread.InputMan;
using CellType = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Value.Date
{
    internal class MonthEntity : DateEntity
    {
        public static int _TypeId = 20;
        /// <summary>
        /// Set by the constructor before FlushValue runs, so the first flush already sees the
        /// chosen pattern.
        /// </summary>
        private CellType.MonthPattern _pattern = CellType.MonthPattern.Number;

        public MonthEntity(DateTimeEntitySet owner, CellType.MonthPattern pattern)
            : base(owner)
        {
            _pattern = pattern;
            FlushValue();
        }

        public CellType.MonthPattern Pattern
        {
            get
            {
                return _pattern;
            }
            set
            {
                if (_pattern != value)
                {
                    BeginTransition();
                    _pattern = value;
                    EndTransition();
                }
            }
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
                return Owner.DateTimeSet.Month;
            }
        }

        /// <summary>
        /// The Gregorian year entity wins when present; otherwise the era-year entity is used,
        /// which may be null.
        /// </summary>
        internal override DateTimeEntity CarryEntity
        {
            get
            {
                if (Owner.GetSingletonEntity(YearEntity._TypeId) != null)
                {
                    return Owner.GetSingletonEntity(YearEntity._TypeId);
                }
                return Owner.GetSingletonEntity(EraYearEntity._TypeId);
            }
        }

        /// <summary>
        /// An invalid element value keeps the entity's current Value, and the empty marker maps to
        /// empty. Month numbers pass through unchanged.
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
            return elementValue;
        }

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
            return value;
        }

        /// <summary>
        /// The Japanese-calendar cap tests the entity's ValidateMode property, not the parameter.
        /// For example, with an owner MaxValue in June of the edited year, the maximum is 6.
        /// </summary>
        public override int GetMaxValue(CellType.ValidateModeEx validateMode)
        {
            if (ValidateMode == CellType.ValidateModeEx.ValidateEx && Owner.CurrentCalenderType == typeof(JapaneseCalendarEx))
            {
                if (Owner.MaxValue.Year == Owner.DateTimeSet.Year.Value)
                {
                    return Owner.MaxValue.Month;
                }
            }
            // When the Japanese-calendar cap does not apply, a non-numeric pattern uses
            // EditDateElement's DefaultMaxValue and a numeric one uses the base implementation
            // with the given mode.
            return Pattern != CellType.MonthPattern.Number
                ? EditDateElement.DefaultMaxValue
                : base.GetMaxValue(validateMode);
        }

        /// <summary>
        /// Lower-bound mirror of GetMaxValue, using the owner's MinValue month when its year
        /// matches.
        /// </summary>
        public override int GetMinValue(CellType.ValidateModeEx validateMode)
        {
            if (ValidateMode == CellType.ValidateModeEx.ValidateEx && Owner.CurrentCalenderType == typeof(JapaneseCalendarEx))
            {
                if (Owner.MinValue.Year == Owner.DateTimeSet.Year.Value)
                {
                    return Owner.MinValue.Month;
                }
            }
            return Pattern != CellType.MonthPattern.Number
                ? EditDateElement.DefaultMinValue
                : base.GetMinValue(validateMode);
        }

        /// <summary>
        /// An invalid element value is first replaced by the element form of the current value.
        /// Under ValidateEx it is then clamped to the element's MinValue..MaxValue, and it is
        /// written back only if it changed.
        /// </summary>
        protected override void OnEditElementNormalizingValue(object sender, EventArgs e)
        {
            int value = EditDateTimeElement.Value;
            if (value == DateTimeElement.InvalidValue)
            {
                value = ValueToElementValue();
            }

            if (ValidateMode == CellType.ValidateModeEx.ValidateEx && value != DateTimeElement.EmptyValue && value != DateTimeElement.InvalidValue)
            {
                if (value > EditDateTimeElement.MaxValue)
                {
                    value = EditDateTimeElement.MaxValue;
                }
                else if (value < EditDateTimeElement.MinValue)
                {
                    value = EditDateTimeElement.MinValue;
                }
            }

            if (value != EditDateTimeElement.Value)
            {
                EditDateTimeElement.UpdateValue(value, false);
            }
        }
    }
}
