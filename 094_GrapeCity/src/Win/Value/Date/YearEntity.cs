/*
 * Maps the Gregorian year onto the set's Year element in either four-digit or two-digit form. On
 * construction it switches the owner to the Gregorian calendar with the calendar's full supported
 * range. Choosing two digits, or changing the window year while in two-digit mode, narrows the
 * owner's range to the 100 years ending at TwoDigitYearMax; disposal in two-digit mode widens it
 * again. Stepping does not carry anywhere: at the owner's boundary it wraps by resetting the whole
 * owner or stops. The digit mode, window and year limits are saved in snapshots and restored on
 * revert.
 */
using System;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan;
using CellType = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Value.Date
{
	using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;
	// Gregorian Calendar
	internal class YearEntity : DateEntity
	{
		public static int _TypeId = 12;
		private CellType.YearDigitType _yearDigit;
		/// <summary>
		/// The initial DateTime bounds are replaced in the constructor by the calendar's limits for
		/// the set's default value.
		/// </summary>
		private int _maxYear = DateTime.MaxValue.Year;
		private int _minYear = DateTime.MinValue.Year;
		/// <summary>
		/// Starts from the Gregorian calendar helper's window year and is changed only through
		/// TwoDigitYearMax or Revert.
		/// </summary>
		private int _twoDigitYearMax = Views.CalendarHelper.GregorianCalendar.TwoDigitYearMax;

		public YearEntity(DateTimeEntitySet owner)
			: base(owner)
		{
			// Set before any range or year limit is read, so the base state and the later
			// FlushValue see the Gregorian calendar and its full range.
			owner.CurrentCalenderType = typeof(GregorianCalendarEx);
			owner.MaxValue = Views.CalendarHelper.GregorianCalendar.MaxSupportedDateTime;
			owner.MinValue = Views.CalendarHelper.GregorianCalendar.MinSupportedDateTime;
			_maxYear = Views.CalendarHelper.GregorianCalendar.GetMaxYear(owner.DateTimeSet.DefaultValue);
			_minYear = Views.CalendarHelper.GregorianCalendar.GetMinYear(owner.DateTimeSet.DefaultValue);
			FlushValue();
		}
		protected override void Dispose(bool disposing)
		{
			// Only two-digit mode narrowed the owner's range, so only then is the full supported
			// range put back before base disposal.
			if (disposing && Owner != null && _yearDigit == CellType.YearDigitType.TwoDigitYear)
			{
				Owner.MaxValue = Views.CalendarHelper.GregorianCalendar.MaxSupportedDateTime;
				Owner.MinValue = Views.CalendarHelper.GregorianCalendar.MinSupportedDateTime;
			}
			base.Dispose(disposing);
		}
		public override int TypeId
		{
			get
			{
				return _TypeId;
			}
		}

		public CellType.YearDigitType YearDigit
		{
			get
			{
				return _yearDigit;
			}
			set
			{
				if (value != _yearDigit)
				{
					BeginTransition();
					_yearDigit = value;
					if (_yearDigit == CellType.YearDigitType.FourDigitYear)
					{
						Owner.MaxValue = Views.CalendarHelper.GregorianCalendar.MaxSupportedDateTime;
						Owner.MinValue = Views.CalendarHelper.GregorianCalendar.MinSupportedDateTime;
					}
					else
					{
						// In two-digit mode the window is the 100 years ending at TwoDigitYearMax.
						// For example, 2029 gives MinValue 1930-01-01 and MaxValue one tick before
						// 2030-01-01. A window of 9999 uses DateTime.MaxValue, and a window below
						// 100 uses DateTime.MinValue.
						Owner.MaxValue = TwoDigitYearMax < 9999 ? new DateTime(TwoDigitYearMax + 1, 1, 1).AddTicks(-1) : DateTime.MaxValue;
						Owner.MinValue = TwoDigitYearMax >= 100 ? new DateTime(TwoDigitYearMax - 99, 1, 1) : DateTime.MinValue;
					}
					EndTransition();
				}
			}
		}

		public int TwoDigitYearMax
		{
			get
			{
				return _twoDigitYearMax;
			}
			set
			{
				// Values outside 99..9999 throw before any state changes, so the DateTime
				// arithmetic in the window code never builds a year outside the range DateTime
				// accepts.
				if (value < 99 || value > 9999)
				{
					throw new System.ArgumentOutOfRangeException("TwoDigitYearMax", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "TwoDigitYearMax", value.ToString(), 99, 9999));
				}
				if (value != _twoDigitYearMax)
				{
					BeginTransition();
					_twoDigitYearMax = value;

					if (YearDigit == CellType.YearDigitType.TwoDigitYear)
					{
						// The owner is first given the full supported range and then the two-digit
						// window. The range is reapplied only in two-digit mode.
						Owner.MaxValue = Views.CalendarHelper.GregorianCalendar.MaxSupportedDateTime;
						Owner.MinValue = Views.CalendarHelper.GregorianCalendar.MinSupportedDateTime;
						Owner.MaxValue = TwoDigitYearMax < 9999 ? new DateTime(TwoDigitYearMax + 1, 1, 1).AddTicks(-1) : DateTime.MaxValue;
						Owner.MinValue = TwoDigitYearMax >= 100 ? new DateTime(TwoDigitYearMax - 99, 1, 1) : DateTime.MinValue;
					}
					EndTransition();
				}
			}
		}

		/// <summary>
		/// Two-digit mode allows 99 and four-digit mode 9999. These are used by ValidateNone and by
		/// the Validate fallbacks.
		/// </summary>
		public override int DefaultMaxValue
		{
			get
			{
				if (YearDigit == CellType.YearDigitType.TwoDigitYear)
				{
					return 99;
				}
				return 9999;
			}
		}

		internal override DateTimeElement EditDateTimeElement
		{
			get
			{
				return Owner.DateTimeSet.Year;
			}
		}

		/// <summary>
		/// The year has no carry target, so the owner does not step anything further when the year
		/// overflows.
		/// </summary>
		internal override DateTimeEntity CarryEntity
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// In two-digit mode only the last two digits are kept; for example, element 2024 becomes
		/// 24. An invalid element keeps the current Value.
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

			if (YearDigit == CellType.YearDigitType.FourDigitYear)
				return elementValue;
			return elementValue % 100;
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
			// The calendar helper rebuilds the full year from the two-digit value, using
			// TwoDigitYearMax as the window.
			if (YearDigit == CellType.YearDigitType.TwoDigitYear)
				return Views.CalendarHelper.GregorianCalendar.ToFourDigitYear(value, TwoDigitYearMax);
			return value;
		}


		/// <summary>
		/// In two-digit mode the bound is reduced to its last two digits. For example, a year limit
		/// of 9999 gives 99 under ValidateEx.
		/// </summary>
		public override int GetMaxValue(CellType.ValidateModeEx validateMode)
		{
			switch (validateMode)
			{
				case CellType.ValidateModeEx.ValidateEx:
					if (YearDigit != CellType.YearDigitType.TwoDigitYear)
						return _maxYear;
					return _maxYear % 100;

				case CellType.ValidateModeEx.Validate:
					if (YearDigit != CellType.YearDigitType.TwoDigitYear)
						return EditDateTimeElement.DefaultMaxValue;
					return EditDateTimeElement.DefaultMaxValue%100;

				case CellType.ValidateModeEx.ValidateNone:
					return DefaultMaxValue;

				default:
					throw new System.ComponentModel.InvalidEnumArgumentException("validateMode", (int)validateMode, typeof(CellType.ValidateModeEx));
			}
		}

		/// <summary>
		/// Every mode returns 0 in two-digit mode, since a two-digit value can be any of 00..99
		/// inside the window.
		/// </summary>
		public override int GetMinValue(CellType.ValidateModeEx validateMode)
		{
			switch (validateMode)
			{
				case CellType.ValidateModeEx.ValidateEx:
					if (YearDigit != CellType.YearDigitType.TwoDigitYear)
						return _minYear;
					return 0;

				case CellType.ValidateModeEx.Validate:
					if (YearDigit != CellType.YearDigitType.TwoDigitYear)
						return EditDateTimeElement.DefaultMinValue;
					return 0;

				case CellType.ValidateModeEx.ValidateNone:
					if (YearDigit != CellType.YearDigitType.TwoDigitYear)
						return DefaultMinValue;
					return 0;

				default:
					throw new System.ComponentModel.InvalidEnumArgumentException("validateMode", (int)validateMode, typeof(CellType.ValidateModeEx));
			}
		}

		/// <summary>
		/// At the owner's overall maximum or minimum, a step in that direction resets the whole
		/// owner to the opposite end when wrapping, and reports false either way. The sum is built
		/// as a long. A step that only overshoots this field's range, for example 9998 + 5 against
		/// a maximum of 9999, clamps the owner to that end and reports false; only an in-range
		/// result is stored and reports true.
		/// </summary>
		internal override bool SimpleAdd(int increment, bool wrap)
		{
			//if there's no room for moving, return false
			if (increment > 0 && Owner.IsMaxValue)
			{
				if (wrap)
				{
					Owner.ResetToMinValue(true);
				}
				return false;
			}
			else if (increment < 0 && Owner.IsMinValue)
			{
				if (wrap)
				{
					Owner.ResetToMaxValue(true);
				}
				return false;
			}

			long tempValue = Value + increment;

			if (tempValue > MaxValue)
			{
				Owner.ResetToMaxValue(true);
				return false;
			}
			else if (tempValue < MinValue)
			{
				Owner.ResetToMinValue(true);
				return false;
			}

			UpdateValue((int)tempValue);
			return true;

		}


		public override object Snap()
		{
			return new YearEntitySnapPackage(this);
		}

		/// <summary>
		/// Restores the year limits, the digit mode and the window year directly into the fields,
		/// after the base state.
		/// </summary>
		public override void Revert(object snapPackage)
		{
			base.Revert(snapPackage);
			if (snapPackage is YearEntitySnapPackage package)
			{
				_maxYear = package._maxYear;
				_minYear = package._minYear;
				_yearDigit = package._yearDigit;
				_twoDigitYearMax = package._twoDigitYearMax;
			}
		}

		private class YearEntitySnapPackage : DateTimeEntitySnapPackage
		{
			public int _maxYear;
			public int _minYear;
			public CellType.YearDigitType _yearDigit;
			public int _twoDigitYearMax;

			public YearEntitySnapPackage(YearEntity entity)
				: base(entity)
			{
				_maxYear = entity._maxYear;
				_minYear = entity._minYear;
				_yearDigit = entity._yearDigit;
				_twoDigitYearMax = entity._twoDigitYearMax;
			}
		}
	}
}
