/*
 * Maps the day-of-month field of a date/time entity set onto the set's Day element, translating
 * empty and invalid markers between the entity and the element in both directions. The allowed
 * range depends on the validate mode. In the strictest mode under the Japanese calendar, the range
 * is cut to the owner's MaxValue or MinValue day when the edited year and month equal that
 * boundary's year and month. Before the element normalizes, its value is clamped into the element
 * range, and it is written back only if it changed. Its carry target is the month entity.
 */
using System;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan;
using CellType = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Value.Date
{
    internal class DayEntity : DateEntity
    {
        /// <summary>
        /// Type id the owner uses to look up the single day entity, for example when the hour
        /// entity finds its carry target.
        /// </summary>
        public static int _TypeId = 30;

        public DayEntity(DateTimeEntitySet owner)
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
                return Owner.DateTimeSet.Day;
            }
        }

        /// <summary>
        /// Looked up by the month type id; the lookup can yield null when the set holds no month
        /// entity.
        /// </summary>
        internal override DateTimeEntity CarryEntity
        {
            get
            {
                return Owner.GetSingletonEntity(MonthEntity._TypeId);
            }
        }

        /// <summary>
        /// Under ValidateEx with the Japanese calendar, the owner's MaxValue day is used only when
        /// both year and month match. For example, with MaxValue on the 15th of the edited year and
        /// month, the cap is 15; in any other month the element's own MaxValue applies. Validate
        /// uses DateTime.MaxValue.Day (31), and ValidateNone uses the entity default; any other
        /// enum value throws.
        /// </summary>
        public override int GetMaxValue(CellType.ValidateModeEx validateMode)
        {
            switch (validateMode)
            {
                case CellType.ValidateModeEx.ValidateEx:
                    if (Owner.CurrentCalenderType == typeof(JapaneseCalendarEx))
                    {
                        if (Owner.MaxValue.Year == Owner.DateTimeSet.Year.Value)
                        {
                            if (Owner.MaxValue.Month == Owner.DateTimeSet.Month.Value)
                            {
                                return Owner.MaxValue.Day;
                            }
                        }
                    }
                    return EditDateTimeElement.MaxValue;

                case CellType.ValidateModeEx.Validate:
                    return DateTime.MaxValue.Day;

                case CellType.ValidateModeEx.ValidateNone:
                    return DefaultMaxValue;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("validateMode", (int)validateMode, typeof(CellType.ValidateModeEx));
            }
        }

        /// <summary>
        /// Mirror of GetMaxValue. The owner's MinValue day applies only in its own year and month,
        /// and Validate yields DateTime.MinValue.Day, which is 1.
        /// </summary>
        public override int GetMinValue(CellType.ValidateModeEx validateMode)
        {
            switch (validateMode)
            {
                case CellType.ValidateModeEx.ValidateEx:
                    if (Owner.CurrentCalenderType == typeof(JapaneseCalendarEx))
                    {
                        if (Owner.MinValue.Year == Owner.DateTimeSet.Year.Value)
                        {
                            if (Owner.MinValue.Month == Owner.DateTimeSet.Month.Value)
                            {
                                return Owner.MinValue.Day;
                            }
                        }
                    }
                    return EditDateTimeElement.MinValue;

                case CellType.ValidateModeEx.Validate:
                    return DateTime.MinValue.Day;

                case CellType.ValidateModeEx.ValidateNone:
                    return DefaultMinValue;

                default:
                    throw new InvalidEnumArgumentException("validateMode", (int)validateMode, typeof(CellType.ValidateModeEx));
            }
        }

        /// <summary>
        /// An invalid element value leaves the entity's current Value unchanged instead of clearing
        /// it. Only the element's empty marker becomes the entity's empty marker.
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
        /// Runs before the Day element normalizes its value. An invalid element value is replaced
        /// by the element form of the entity's current value. Under ValidateEx, a real value is
        /// then clamped to the element's range, for example 31 with an element maximum of 30
        /// becomes 30.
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

            // Writing only on change avoids a redundant update. The false argument matches the
            // other element updates in this code that do not synchronize the date/time.
            if (value != EditDateTimeElement.Value)
            {
                EditDateTimeElement.UpdateValue(value, false);
            }
        }
    }
}
