/*
 * Represents the year counted within a Japanese era, stored on the shared Year element as a
 * Gregorian year and converted using the era entity's current era. When the set has no era entity,
 * the EraYearEntity property creates a hidden one. While the era is hidden, the Year element may
 * carry in but not carry out, and adding skips carrying into the era. Disposal either disposes
 * that hidden era or restores the element's carry flags. Range checks and conversions fall back to
 * defaults or to invalid markers when the era is empty or invalid, or when the calendar helper
 * throws ArgumentOutOfRangeException.
 */
using System;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan;
using CellType = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Value.Date
{
	using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;
	//Japanese Calendar
	internal class EraYearEntity : DateEntity
	{
        public static int _TypeId = 11;
        public static int _MinEraYear = 0;
		/// <summary>
		/// Largest era year that fits in MaxEraYearDigit digits; for example, with two digits it
		/// would be 10^2 - 1 = 99.
		/// </summary>
		public static int _MaxEraYear = (int) (Math.Pow(10, Views.CalendarHelper.MaxEraYearDigit) - 1);

		public EraYearEntity(DateTimeEntitySet owner)
			: base(owner)
		{
			// The EraEntity getter creates a hidden era entity when none exists, so this check and
			// the flag setup run against either the real era or that hidden one.
			if (EraEntity != null)
			{
				if (EraEntity.IsHide && EditDateTimeElement != null)
				{
					EditDateTimeElement.CanCarryIn = true;
					EditDateTimeElement.CanCarryOut = false;
				}
				FlushValue();
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// base.Dispose runs first. Owner is then checked for null before the era lookup. A
			// hidden era is disposed together with this entity and the method returns at once.
			// With a visible era, the Year element's carry flags go back to no carry-in and
			// carry-out allowed.
			if (disposing && Owner != null)
			{
				DateTimeEntity entity = Owner.GetSingletonEntity(EraEntity._TypeId);
				if (entity != null)
				{
					if (entity.IsHide)
					{
						entity.Dispose();
						return;
					}
					if (EditDateTimeElement != null)
					{
						EditDateTimeElement.CanCarryIn = false;
						EditDateTimeElement.CanCarryOut = true;
					}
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
				return Owner.DateTimeSet.Year;
			}
		}

		internal override DateTimeEntity CarryEntity
		{
			get
			{
				return Owner.GetSingletonEntity(EraEntity._TypeId);
			}
		}

		/// <summary>
		/// Each call where no era entity is found creates another hidden EraEntity on the owner.
		/// </summary>
		private EraEntity EraEntity
		{
			get
			{
				DateTimeEntity entity = Owner.GetSingletonEntity(EraEntity._TypeId);
				if (entity == null)
				{
					entity = new EraEntity(Owner);
					entity.IsHide = true;
				}
				return entity as EraEntity;
			}
		}
        public override int DefaultValue
        {
            get
            {
                // The default era year comes from the owner's default date through the Japanese
                // calendar helper.
                return GrapeCity.Win.Views.CalendarHelper.JapaneseCalendar.GetYear(Owner.DefaultValue);
            }
        }

        public override int DefaultMaxValue
		{
			get
			{
				return _MaxEraYear;
			}
		}
		public override int DefaultMinValue
		{
			get
			{
				return _MinEraYear;
			}
		}

		/// <summary>
		/// With a hidden era there is no visible field to carry into, so stepping uses SimpleAdd. A
		/// visible era uses the base carrying add.
		/// </summary>
		internal override bool ComplicatedAdd(int increment, bool wrap)
		{
			if (EraEntity.IsHide)
			{
				return SimpleAdd(increment, wrap);
			}
			return base.ComplicatedAdd(increment, wrap);
		}

		/// <summary>
		/// The update sits inside an owner transition, and EndTransition receives the synchronize
		/// flag. A value that fails Validate is stored as InvalidValue. Under ValidateEx the
		/// element is refreshed through the era entity using its current era value. Otherwise this
		/// entity writes its own element form directly.
		/// </summary>
		public override void UpdateValue(int value, bool synchronizeDateTime)
		{
			Owner.BeginTransition();
			if (value != Value)
			{
				Value = Validate(value) ? value : DateTimeEntity.InvalidValue;
				if (ValidateMode == CellType.ValidateModeEx.ValidateEx)
					EraEntity.UpdateElementValue(EraEntity.Value);
				else
					EditDateTimeElement.UpdateValue(ValueToElementValue(), false);
			}
			Owner.EndTransition(synchronizeDateTime);
		}

		/// <summary>
		/// Converts the Gregorian year on the element to a year within the current era. For
		/// example, an era that starts in 2019 turns an element value of 2021 into 2021 - 2019 + 1
		/// = 3. When the era is missing or invalid, the current value is kept. An unknown era, or a
		/// helper range error, yields empty.
		/// </summary>
		internal override int ElementValueToValue(int elementValue)
		{
			if (elementValue == DateTimeElement.EmptyValue)
			{
				return DateTimeEntity.EmptyValue;
			}
			if (elementValue == DateTimeElement.InvalidValue)
			{
				return Value;
			}
			EraEntity eraEntity = EraEntity;
			if (eraEntity.Value == DateTimeEntity.EmptyValue || eraEntity.Value == DateTimeEntity.InvalidValue)
			{
				return Value;
			}
			try
			{
				var jp = Views.CalendarHelper.JapaneseCalendar.GetEraInfo(eraEntity.Value);
				if (jp != null)
					return elementValue - jp.StartTime.Year + 1;
				return DateTimeEntity.EmptyValue;
			}
			catch (ArgumentOutOfRangeException)
			{
				return DateTimeEntity.EmptyValue;
			}
		}

		/// <summary>
		/// An empty marker is returned only when both the era and the value are empty; a single
		/// empty or invalid input gives an invalid element. Otherwise the calendar helper turns the
		/// era year back into a Gregorian year.
		/// </summary>
		internal override int ValueToElementValue(int value)
		{
			EraEntity eraEntity = EraEntity;
			if (eraEntity.Value == DateTimeEntity.EmptyValue && value == DateTimeEntity.EmptyValue)
			{
				return DateTimeElement.EmptyValue;
			}
			if (eraEntity.Value == DateTimeEntity.InvalidValue || eraEntity.Value == DateTimeEntity.EmptyValue || value == DateTimeEntity.InvalidValue || value == DateTimeEntity.EmptyValue)
			{
				return DateTimeElement.InvalidValue;
			}
			try
			{
				return Views.CalendarHelper.JapaneseCalendar.GetGregorianYear(value, eraEntity.Value, false);
			}
			catch (ArgumentOutOfRangeException)
			{
				return DateTimeElement.InvalidValue;
			}
		}

		/// <summary>
		/// Only ValidateEx asks the calendar for the current era's last year. Every other mode, and
		/// every failure, yields DefaultMaxValue, and unknown enum values do not throw.
		/// </summary>
		public override int GetMaxValue(CellType.ValidateModeEx validateMode)
		{
			switch (validateMode)
			{
				case CellType.ValidateModeEx.ValidateEx:
					try
					{
						EraEntity eraEntity = EraEntity;
						if (eraEntity.Value == DateTimeEntity.EmptyValue || eraEntity.Value == DateTimeEntity.InvalidValue)
						{
							return DefaultMaxValue;
						}
						return Views.CalendarHelper.JapaneseCalendar.GetMaxEraYear(eraEntity.Value);
					}
					catch (ArgumentOutOfRangeException)
					{
						return DefaultMaxValue;
					}

				default:
					return DefaultMaxValue;
			}
		}

		/// <summary>
		/// Fallbacks for ValidateEx and Validate use the element's DefaultMinValue. ValidateNone
		/// and any other value return this entity's DefaultMinValue, which is 0.
		/// </summary>
		public override int GetMinValue(CellType.ValidateModeEx validateMode)
		{
			switch (validateMode)
			{
				case CellType.ValidateModeEx.ValidateEx:
					try
					{
						EraEntity eraEntity = EraEntity;
						if (eraEntity.Value == DateTimeEntity.EmptyValue || eraEntity.Value == DateTimeEntity.InvalidValue)
						{
							return EditDateTimeElement.DefaultMinValue;
						}
						return Views.CalendarHelper.JapaneseCalendar.GetMinEraYear(eraEntity.Value);
					}
					catch (ArgumentOutOfRangeException)
					{
						return EditDateTimeElement.DefaultMinValue;
					}

				case CellType.ValidateModeEx.Validate:
					return EditDateTimeElement.DefaultMinValue;

				default:
					return DefaultMinValue;
			}
		}
	}
}
