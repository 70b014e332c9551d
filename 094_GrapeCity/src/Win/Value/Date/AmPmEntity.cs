using System;
using CellType = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Handle AM/PM
	/// </summary>
	internal class AmPmEntity : TimeEntity
	{
		#region Fields
		public static int _TypeId = 41;
		#endregion

		#region Constructors
		public AmPmEntity(DateTimeEntitySet owner)
			: base(owner)
		{
			// if ShortHourEntity does not exist, it will be hided.
			if (ShortHourEntity != null)
			{
				// With no visible 12-hour field, the AM/PM part takes carries from the hour
				// element but passes none on itself.
				if (ShortHourEntity.IsHide && EditDateTimeElement != null)
				{
					EditDateTimeElement.CanCarryIn = false;
					EditDateTimeElement.CanCarryOut = true;
				}

				// Avoid value of hour remains after disabled. It leads to inconsistent equals.
				FlushValue();
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Implementation of Dispose for AmPmEntity
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// In order to enable short hour after disabled AM/PM, here is a roundabout to that end.
			if (disposing && Owner != null)
			{
				// The hidden 12-hour entity exists only to serve AM/PM, so it goes with it; a
				// visible one takes back the carry role.
				DateTimeEntity entity = Owner.GetSingletonEntity(ShortHourEntity._TypeId);
				if (entity != null)
				{
					if (entity.IsHide)
					{
						entity.Dispose();
					}
					else if (EditDateTimeElement != null)
					{
						EditDateTimeElement.CanCarryIn = true;
						EditDateTimeElement.CanCarryOut = false;
					}
				}
			}
		}

		/// <summary>
		/// Override ElementValueToValue for AmPmEntity
		/// </summary>
		/// <param name="elementValue"></param>
		/// <returns></returns>
		internal override int ElementValueToValue(int elementValue)
		{
			// An unparsable element keeps the current value rather than changing the half-day.
			if (elementValue == DateTimeElement.InvalidValue)
			{
				return Value;
			}

			if (elementValue == DateTimeElement.EmptyValue)
			{
				return EmptyValue;
			}

			// The element holds a 0 to 23 hour, so 0 to 11 maps to 0 (AM) and 12 to 23 maps to 1
			// (PM); for example 15 / 12 = 1.
			return elementValue / 12;
		}

		/// <summary>
		/// Override ValueToElementValue for AmPmEntity
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal override int ValueToElementValue(int value)
		{
			ShortHourEntity hour = ShortHourEntity;
			// Only when both halves are empty is the element empty; one empty half makes the pair
			// incomplete.
			if (hour.Value == EmptyValue && value == EmptyValue)
			{
				return DateTimeElement.EmptyValue;
			}

			if (hour.Value == InvalidValue || hour.Value == EmptyValue || value == InvalidValue || value == EmptyValue)
			{
				return DateTimeElement.InvalidValue;
			}

			int h = hour.Value;
			// In Hour0As12 mode the display shows 12 for hour zero, so 12 AM becomes 0 and 12 PM
			// becomes 12.
			if (hour.Hour12Mode == CellType.Hour12Mode.Hour0As12 && hour.Value == 12)
			{
				h = 0;
			}

			// For example 3 PM gives 3 + 12 * 1 = 15.
			return h + 12 * value;
		}

		/// <summary>
		/// Get maximum value
		/// </summary>
		/// <param name="validateMode">DateTime input mode</param>
		/// <returns></returns>
		public override int GetMaxValue(CellType.ValidateModeEx validateMode)
		{
			return 1;
		}

		/// <summary>
		/// Get minimum value
		/// </summary>
		/// <param name="validateMode">DateTime input mode</param>
		/// <returns></returns>
		public override int GetMinValue(CellType.ValidateModeEx validateMode)
		{
			return 0;
		}

		/// <summary>
		/// Implementation of PerformValueSpin for AmPmEntity.
		/// </summary>
		/// <param name="increment">increment, 1 or -1</param>
		/// <param name="wrap">enable rolling</param>
		public override void PerformValueSpin(int increment, bool wrap)
		{
			// The marker has only two states, so any spin distance is reduced to a single step.
			base.PerformValueSpin((increment > 0) ? 1 : -1, wrap);
		}

		/// <summary>
		/// Perform add operation in complex cases
		/// </summary>
		/// <param name="increment">increment</param>
		/// <param name="wrap">enable rolling</param>
		/// <returns></returns>
		internal override bool ComplicatedAdd(int increment, bool wrap)
		{
			// Without a full hour to shift, or outside ValidateEx, the marker steps on its own;
			// otherwise the hour moves by 12 so carry and limits apply to the whole hour.
			if (EditDateTimeElement.Value == DateTimeElement.EmptyValue ||
				EditDateTimeElement.Value == DateTimeElement.InvalidValue ||
				ValidateMode != CellType.ValidateModeEx.ValidateEx)
			{
				SimpleAdd(increment, wrap);
			}
			else
			{
				EditDateTimeElement.Add(increment * 12, wrap);
			}

			return true;
		}
		#endregion

		#region Properties
		/// <summary>
		/// type id of entity
		/// </summary>
		public override int TypeId
		{
			get { return _TypeId; }
		}

		/// <summary>
		/// Associated with specific DateTimeElement
		/// </summary>
		internal override DateTimeElement EditDateTimeElement
		{
			get { return Owner.DateTimeSet.Hour; }
		}

		/// <summary>
		/// It will be carried into other entity, day, for example.
		/// </summary>
		internal override DateTimeEntity CarryEntity
		{
			get { return Owner.GetSingletonEntity(DayEntity._TypeId); }
		}

		/// <summary>
		/// Get ShortHourEntity associated with AmPmEntity.
		/// </summary>
		/// <returns></returns>
		private ShortHourEntity ShortHourEntity
		{
			get
			{
				// A missing 12-hour entity is created hidden, so this getter never returns null
				// and ValueToElementValue can use it at once.
				DateTimeEntity entity = Owner.GetSingletonEntity(ShortHourEntity._TypeId);
				if (entity == null)
				{
					entity = new ShortHourEntity(Owner);
					entity.IsHide = true;
				}

				return entity as ShortHourEntity;
			}
		}
		#endregion
	}
}
