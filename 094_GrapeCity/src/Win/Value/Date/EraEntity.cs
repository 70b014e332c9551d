/*
 * Maps the Japanese era onto the Year element of the owner's date set. While the entity exists,
 * the owner uses the Japanese calendar and its supported date range; disposing it restores the
 * Gregorian calendar and range. Converting between the era and a Gregorian year relies on the
 * era-year entity, which is created hidden when none is registered. Spinning moves the era one
 * step at a time and clamps or wraps at the owner's limits.
 */
namespace GrapeCity.Win.Value.Date
{
	using System;
	using System.Collections.Generic;
	using static GrapeCity.Win.Views.CalendarHelper;

	using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;
	/// <summary>
	/// Represents an entity of DateTime object's era value.
	/// </summary>
	internal class EraEntity : DateEntity
	{
		#region Field
		/// <summary>
		/// Lowest era the calendar reports. GetMinValue returns it in every validation mode, so
		/// FlushValue copies it into MinValue.
		/// </summary>
		private int _minEra;

		/// <summary>
		/// Highest era the calendar reports. GetMaxValue returns it in every validation mode, so
		/// FlushValue copies it into MaxValue.
		/// </summary>
		private int _maxEra = int.MaxValue;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructs an instance of <see cref="EraEntity"/> object.
		/// </summary>
		public EraEntity(DateTimeEntitySet owner) : base(owner)
		{
			// The calendar type and range are switched before any value is read, so that
			// conversions use Japanese eras.
			owner.CurrentCalenderType = typeof(JapaneseCalendarEx);
			owner.MaxValue = GrapeCity.Win.Views.CalendarHelper.JapaneseCalendar.MaxSupportedDateTime;
			owner.MinValue = GrapeCity.Win.Views.CalendarHelper.JapaneseCalendar.MinSupportedDateTime;

			_maxEra = GrapeCity.Win.Views.CalendarHelper.JapaneseCalendar.GetMaxEra();
			_minEra = GrapeCity.Win.Views.CalendarHelper.JapaneseCalendar.GetMinEra();

			// Reading this property registers a hidden era-year entity when none exists yet.
			if (this.EraYearEntity != null)
			{
				// With a hidden era year, the Year element may carry out but cannot take a carry
				// in.
				if (this.EraYearEntity.IsHide && this.EditDateTimeElement != null)
				{
					this.EditDateTimeElement.CanCarryIn = false;
					this.EditDateTimeElement.CanCarryOut = true;
				}
				// Reads the era back from the Year element and takes the bounds from the era
				// fields.
				this.FlushValue();
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// The Gregorian calendar and range are restored before the base unregisters this entity.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.Owner != null)
			{
				this.Owner.CurrentCalenderType = typeof(GregorianCalendarEx);
				this.Owner.MaxValue = GrapeCity.Win.Views.CalendarHelper.GregorianCalendar.MaxSupportedDateTime;
				this.Owner.MinValue = GrapeCity.Win.Views.CalendarHelper.GregorianCalendar.MinSupportedDateTime;
			}

			base.Dispose(disposing);

			// A hidden era-year entity is disposed along with the era. A visible one stays, and
			// the Year element then takes a carry in but does not carry out.
			if (disposing && this.Owner != null)
			{
				DateTimeEntity entity = this.Owner.GetSingletonEntity(EraYearEntity._TypeId);
				if (entity != null)
				{
					if (entity.IsHide)
						entity.Dispose();
					else
					{
						if (this.EditDateTimeElement != null)
						{
							this.EditDateTimeElement.CanCarryIn = true;
							this.EditDateTimeElement.CanCarryOut = false;
						}
					}
				}
			}
		}
		#endregion

		#region Property
		public static int _TypeId = 10;

		public override int TypeId { get { return _TypeId; } }

		/// <summary>
		/// No separate element stores the era; it is derived from and written to the Year element.
		/// </summary>
		internal override DateTimeElement EditDateTimeElement { get { return this.Owner.DateTimeSet.Year; } }

		/// <summary>
		/// The era is the top unit, so nothing receives its carry.
		/// </summary>
		internal override DateTimeEntity CarryEntity { get { return null; } }

		/// <summary>
		/// Lookup with a side effect: a hidden era-year entity is constructed when the owner has
		/// none.
		/// </summary>
		private EraYearEntity EraYearEntity
		{
			get
			{
				DateTimeEntity entity = Owner.GetSingletonEntity(EraYearEntity._TypeId);
				if (entity == null)
				{
					entity = new EraYearEntity(Owner);
					entity.IsHide = true;
				}
				return entity as EraYearEntity;
			}
		}

		/// <summary>
		/// Derived from the owner's default date, not from the element's default.
		/// </summary>
		public override int DefaultValue { get { return GrapeCity.Win.Views.CalendarHelper.JapaneseCalendar.GetEra(this.Owner.DefaultValue); } }
		#endregion

		#region Method
		/// <summary>
		/// Unlike the base, an out-of-range value is first reset to EmptyValue. The Value setter
		/// then validates it, storing InvalidValue unless it is 0.
		/// </summary>
		public override void UpdateValue(int value, bool synchronizeDateTime)
		{
			this.Owner.BeginTransition();

			if (value != this.Value)
			{
				if (value > MaxValue || value < MinValue)
					this.Value = EmptyValue;

				this.Value = value;

				// In ValidateEx mode, month and day are also pulled inside the era's span.
				if (this.ValidateMode == Spread.InputMan.CellType.ValidateModeEx.ValidateEx)
					this.UpdateElementValue(this.Value);
				else
					this.EditDateTimeElement.UpdateValue(this.ValueToElementValue(), false);
			}

			this.Owner.EndTransition(synchronizeDateTime);
		}
		/// <summary>
		/// Writes the Gregorian year for the given era and the current era year. An unknown era
		/// leaves the year empty if the era year is empty, and invalid otherwise.
		/// </summary>
		internal virtual void UpdateElementValue(int era)
		{
			DateTimeSet set = this.Owner.DateTimeSet;
			int year = this.EraYearEntity.Value;

			EraInfo eraInfo = JapaneseCalendar.GetEraInfo(era);
			if (eraInfo == null)
			{
				set.Year.UpdateValue(year == EmptyValue ? DateTimeElement.EmptyValue : DateTimeElement.InvalidValue);
				return;
			}

			if (year == EmptyValue || year == InvalidValue)
			{
				set.Year.UpdateValue(DateTimeElement.InvalidValue);
				return;
			}

			// For example, an era starting in 1989 with era year 3 gives 1989 + 3 - 1 = 1991. A
			// result at or below the start year, or at or above the end year, is clamped to that
			// year, and month and day are moved to the era's boundary.
			int newValue = eraInfo.StartTime.Year + year - 1;
			if (newValue <= eraInfo.StartTime.Year)
			{
				newValue = eraInfo.StartTime.Year;
				set.Year.UpdateValue(newValue, false);
				if (set.Month.Value != DateTimeElement.EmptyValue)
				{
					if (set.Month.Value <= eraInfo.StartTime.Month)
					{
						set.Month.UpdateValue(eraInfo.StartTime.Month, false);
						if (set.Day.Value != DateTimeElement.EmptyValue)
						{
							if (set.Day.Value < eraInfo.StartTime.Day)
								set.Day.UpdateValue(eraInfo.StartTime.Day, false);
						}
					}
				}

			}
			else if (newValue >= eraInfo.EndTime.Year)
			{
				newValue = eraInfo.EndTime.Year;
				set.Year.UpdateValue(newValue, false);
				if (set.Month.Value != DateTimeElement.EmptyValue)
				{
					if (set.Month.Value >= eraInfo.EndTime.Month)
					{
						set.Month.UpdateValue(eraInfo.EndTime.Month, false);
						if (set.Day.Value != DateTimeElement.EmptyValue)
						{
							if (set.Day.Value > eraInfo.EndTime.Day)
								set.Day.UpdateValue(eraInfo.EndTime.Day, false);
						}
					}
				}
			}

			set.Year.UpdateValue(newValue);
		}

		/// <summary>
		/// Accepts EmptyValue and 0 besides the range. InvalidValue is rejected, unlike in the
		/// base.
		/// </summary>
		protected override bool Validate(int value)
		{
			return value == EmptyValue || value == 0 || value >= this.MinValue && value <= this.MaxValue;
		}

		/// <summary>
		/// An invalid element keeps the current era. When Flag1 is set, no era is preferred, so the
		/// era is chosen from the date alone. A range error yields EmptyValue.
		/// </summary>
		internal override int ElementValueToValue(int elementValue)
		{
			if (elementValue == DateTimeElement.EmptyValue)
				return EmptyValue;
			if (elementValue == DateTimeElement.InvalidValue)
				return this.Value;

			try
			{
				if (Owner.Attributes[Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag1])
				{
					return GetPreferredEra(elementValue, EditDateElement.Owner.Month.Value, EditDateElement.Owner.Day.Value, EmptyValue, ValidateMode);
				}
				else
				{
					return GetPreferredEra(elementValue, EditDateElement.Owner.Month.Value, EditDateElement.Owner.Day.Value, Value, ValidateMode);
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				return EmptyValue;
			}
		}

		/// <summary>
		/// Collects candidate eras for the year. In ValidateEx mode, or with no preference, these
		/// are eras whose span holds the year, narrowed by month and day when known. Validate mode
		/// also admits eras whose start year plus the era-year limits covers the year; ValidateNone
		/// lowers that bound by one.
		/// </summary>
		internal int GetPreferredEra(int year, int month, int day, int preferredEra, Spread.InputMan.CellType.ValidateModeEx validateMode)
		{
			if (year == EmptyValue || year == InvalidValue)
				return preferredEra;

			List<EraInfo> eras = new List<EraInfo>();
			foreach (EraInfo era in JapaneseCalendar.ErasInfo)
			{
				// Eras wholly outside the calendar's supported range are skipped.
				if (era.EndTime < JapaneseCalendar.MinSupportedDateTime || era.StartTime > JapaneseCalendar.MaxSupportedDateTime)
					continue;

				if (validateMode == Spread.InputMan.CellType.ValidateModeEx.ValidateEx || preferredEra == EmptyValue)
				{
					if (era.StartTime.Year <= year && era.EndTime.Year >= year)
					{
						if (month == EmptyValue || month == InvalidValue)
						{
							eras.Add(era);
							continue;
						}

						if (era.StartTime.Year == year && era.StartTime.Month > month)
							continue;
						if (era.EndTime.Year == year && era.EndTime.Month < month)
							continue;

						if (day == EmptyValue || day == InvalidValue)
						{
							eras.Add(era);
							continue;
						}

						if (era.StartTime.Year == year && era.StartTime.Month == month && era.StartTime.Day > day)
							continue;
						if (era.EndTime.Year == year && era.EndTime.Month == month && era.EndTime.Day < day)
							continue;

						eras.Add(era);
					}
				}

				if (validateMode == Spread.InputMan.CellType.ValidateModeEx.Validate)
				{
					if (era.StartTime.Year + GrapeCity.Win.Value.Date.EraYearEntity._MinEraYear <= year && era.StartTime.Year + GrapeCity.Win.Value.Date.EraYearEntity._MaxEraYear >= year)
						eras.Add(era);
				}
				else if (validateMode == Spread.InputMan.CellType.ValidateModeEx.ValidateNone)
				{
					if (era.StartTime.Year + GrapeCity.Win.Value.Date.EraYearEntity._MinEraYear - 1 <= year && era.StartTime.Year + GrapeCity.Win.Value.Date.EraYearEntity._MaxEraYear >= year)
						eras.Add(era);
				}
			}

			// No candidate keeps the preference and a single candidate wins. Otherwise the first
			// era spanning the year is taken when there is no preference, then the preferred era
			// if it is a candidate, else the first candidate.
			if (eras.Count <= 0)
				return preferredEra;
			else if (eras.Count == 1)
				return eras[0].Era;
			foreach (EraInfo era in eras)
			{
				if (preferredEra == EmptyValue)
				{
					if (era.StartTime.Year > year || era.EndTime.Year < year)
						continue;
					return era.Era;
				}

				if (preferredEra == era.Era)
					return preferredEra;
			}
			return eras[0].Era;
		}
		/// <summary>
		/// Both values empty gives an empty element. Either one empty or invalid, or a conversion
		/// range error, gives an invalid element.
		/// </summary>
		internal override int ValueToElementValue(int value)
		{
			EraYearEntity eraYear = this.EraYearEntity;

			if (eraYear.Value == EmptyValue && value == EmptyValue)
				return DateTimeElement.EmptyValue;
			if (eraYear.Value == InvalidValue || eraYear.Value == EmptyValue ||
				value == InvalidValue || value == EmptyValue)
				return DateTimeElement.InvalidValue;

			try
			{
				return JapaneseCalendar.GetGregorianYear(eraYear.Value, value, false);
			}
			catch (ArgumentOutOfRangeException)
			{
				return DateTimeElement.InvalidValue;
			}
		}

		/// <summary>
		/// The validation mode is ignored; the era bounds come from the calendar.
		/// </summary>
		public override int GetMaxValue(Spread.InputMan.CellType.ValidateModeEx validateMode)
		{
			return this._maxEra;
		}

		public override int GetMinValue(Spread.InputMan.CellType.ValidateModeEx validateMode)
		{
			return this._minEra;
		}
		#endregion

		#region Spin
		/// <summary>
		/// The step is always one era, whatever the increment's size. At the owner's overall limit
		/// it wraps only when wrap is set, and returns false either way. Passing an era bound
		/// clamps the owner's date to its limit.
		/// </summary>
		internal override bool SimpleAdd(int increment, bool wrap)
		{
			increment = increment > 0 ? 1 : -1;

			if (increment > 0 && this.Owner.IsMaxValue)
			{
				if (wrap)
					this.Owner.ResetToMinValue(true);
				return false;
			}
			else if (increment < 0 && this.Owner.IsMinValue)
			{
				if (wrap)
					this.Owner.ResetToMaxValue(true);
				return false;
			}

			long value = this.Value + increment;

			if (value > MaxValue)
			{
				this.Owner.ResetToMaxValue(true);
				return false;
			}
			else if (value < MinValue)
			{
				this.Owner.ResetToMinValue(true);
				return false;
			}

			this.UpdateValue((int)value);
			return true;
		}

		/// <summary>
		/// Forces a single-era step before the base handles empty values.
		/// </summary>
		protected override void ComplicatedValueSpin(int increment, bool wrap)
		{
			base.ComplicatedValueSpin(increment > 0 ? 1 : -1, wrap);
		}

		/// <summary>
		/// At the date set's limit it wraps only when wrap is set and returns false. Stepping past
		/// the era bounds clamps the set to its own limit but still returns true.
		/// </summary>
		internal override bool ComplicatedAdd(int increment, bool wrap)
		{
			DateTimeSet set = this.Owner.DateTimeSet;

			if (increment > 0)
			{
				if ((set.Value != null && this.Owner.IsMaxValue))
				{
					if (wrap)
						set.UpdateValue(set.MinValue);

					return false;
				}
			}
			if (increment < 0)
			{
				if (set.Value != null && this.Owner.IsMinValue)
				{
					if (wrap)
						set.UpdateValue(set.MaxValue);

					return false;
				}
			}

			long value = this.Value + increment;
			if (value > MaxValue)
			{
				set.UpdateValue(set.MaxValue);

				return true;
			}
			else if (value < MinValue)
			{
				set.UpdateValue(set.MinValue);

				return true;
			}

			this.UpdateValue((int)value);
			return true;
		}
		#endregion
	}
}
