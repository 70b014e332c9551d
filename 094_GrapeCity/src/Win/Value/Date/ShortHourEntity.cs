using System;
using System.ComponentModel;
using CellType = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Handle hour on 12-hour format.
	/// </summary>
	internal class ShortHourEntity : TimeEntity
	{
		#region Fields
		public static int _TypeId = 42;
		private CellType.Hour12Mode _hour12Mode = CellType.Hour12Mode.Hour0As12;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner entity set</param>
		public ShortHourEntity(DateTimeEntitySet owner)
			: base(owner)
		{
			// if AmPmEntity does not exist, it will be hided.
			if (AmPmEntity != null)
			{
				// With no visible AM/PM, the 12-hour part carries into the hour element but does
				// not carry out of it.
				if (AmPmEntity.IsHide && EditDateTimeElement != null)
				{
					EditDateTimeElement.CanCarryIn = true;
					EditDateTimeElement.CanCarryOut = false;
				}

				// Avoid value of AM/PM remains after disabled. It leads to inconsistent equals.
				FlushValue();
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Implementation of Dispose for ShortHourEntity
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// In order to enable long hour after disabled AM/PM, here is a roundabout to that end.
			if (disposing && Owner != null)
			{
				// A hidden AM/PM entity exists only for this entity and is disposed with it; a
				// visible one takes back the carry role.
				DateTimeEntity entity = Owner.GetSingletonEntity(AmPmEntity._TypeId);
				if (entity != null)
				{
					if (entity.IsHide)
					{
						entity.Dispose();
					}
					else if (EditDateTimeElement != null)
					{
						EditDateTimeElement.CanCarryIn = false;
						EditDateTimeElement.CanCarryOut = true;
					}
				}
			}
		}

		/// <summary>
		/// Override ElementValueToValue for ShortHourEntity
		/// </summary>
		/// <param name="elementValue"></param>
		/// <returns></returns>
		internal override int ElementValueToValue(int elementValue)
		{
			if (elementValue == DateTimeElement.InvalidValue)
			{
				return Value;
			}

			if (elementValue == DateTimeElement.EmptyValue)
			{
				return EmptyValue;
			}

			// Reduces the 0 to 23 hour to the 12-hour clock; in Hour0As12 mode 0 shows as 12, so
			// 12:xx and 0:xx both read 12.
			elementValue %= 12;
			if (elementValue == 0 && Hour12Mode == CellType.Hour12Mode.Hour0As12)
			{
				return 12;
			}

			return elementValue;
		}

		/// <summary>
		/// Override ValueToElementValue for ShortHourEntity
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal override int ValueToElementValue(int value)
		{
			AmPmEntity ampm = AmPmEntity;
			if (ampm.Value == EmptyValue && value == EmptyValue)
			{
				return DateTimeElement.EmptyValue;
			}

			if (ampm.Value == InvalidValue || ampm.Value == EmptyValue || value == InvalidValue || value == EmptyValue)
			{
				return DateTimeElement.InvalidValue;
			}

			// In Hour0As12 mode the valid range is 1 to 12, where 12 maps to 0 through value % 12;
			// otherwise it is 0 to 11. For example 12 PM gives 1 * 12 + 0 = 12.
			if (Hour12Mode == CellType.Hour12Mode.Hour0As12)
			{
				if (value > 0 && value <= 12)
				{
					return ampm.Value * 12 + value % 12;
				}
			}
			else
			{
				if (value >= 0 && value < 12)
				{
					return ampm.Value * 12 + value % 12;
				}
			}

			// A value outside the mode's range makes the element invalid instead of being wrapped.
			return DateTimeElement.InvalidValue;
		}

		/// <summary>
		/// Get maximum value
		/// </summary>
		/// <param name="validateMode">DateTime input mode</param>
		/// <returns></returns>
		public override int GetMaxValue(CellType.ValidateModeEx validateMode)
		{
			switch (validateMode)
			{
				case CellType.ValidateModeEx.ValidateEx:
					// Limits come from the hour element reduced to 12 hours, shifted by one in
					// Hour0As12 mode so 1 to 12 is the range.
					return (Hour12Mode != CellType.Hour12Mode.Hour0As12) ?
						EditDateTimeElement.MaxValue % 12 : EditDateTimeElement.MaxValue % 12 + 1;

				case CellType.ValidateModeEx.Validate:
					return (Hour12Mode != CellType.Hour12Mode.Hour0As12) ?
						EditDateTimeElement.DefaultMaxValue % 12 : EditDateTimeElement.DefaultMaxValue % 12 + 1;

				case CellType.ValidateModeEx.ValidateNone:
					return DefaultMaxValue;
			}

			throw new InvalidEnumArgumentException("validateMode", (int)validateMode, typeof(CellType.ValidateModeEx));
		}

		/// <summary>
		/// Get minimum value
		/// </summary>
		/// <param name="validateMode">DateTime input mode</param>
		/// <returns></returns>
		public override int GetMinValue(CellType.ValidateModeEx validateMode)
		{
			switch (validateMode)
			{
				case CellType.ValidateModeEx.ValidateEx:
					return (Hour12Mode != CellType.Hour12Mode.Hour0As12) ?
						EditDateTimeElement.MinValue : EditDateTimeElement.MinValue + 1;

				case CellType.ValidateModeEx.Validate:
					return (Hour12Mode != CellType.Hour12Mode.Hour0As12) ?
						EditDateTimeElement.DefaultMinValue : EditDateTimeElement.DefaultMinValue + 1;

				case CellType.ValidateModeEx.ValidateNone:
					return DefaultMinValue;
			}

			throw new InvalidEnumArgumentException("validateMode", (int)validateMode, typeof(CellType.ValidateModeEx));
		}

		/// <summary>
		/// Implementation of CompleteToMaxValue for ShortHourEntity.
		/// </summary>
		/// <param name="synchronizeDateTime"></param>
		public override void CompleteToMaxValue(bool synchronizeDateTime)
		{
			// In Hour0As12 mode, with the limits shifted, MaxValue - 1 is used as the upper fill
			// value, and MaxValue (12, meaning hour zero) is used as the lower one.
			if (Hour12Mode == CellType.Hour12Mode.Hour0As12 && (ValidateMode == CellType.ValidateModeEx.ValidateEx ||
				ValidateMode == CellType.ValidateModeEx.Validate))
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
		/// Implementation of CompleteToMinValue for ShortHourEntity.
		/// </summary>
		/// <param name="synchronizeDateTime"></param>
		public override void CompleteToMinValue(bool synchronizeDateTime)
		{
			if (Hour12Mode == CellType.Hour12Mode.Hour0As12 && (ValidateMode == CellType.ValidateModeEx.ValidateEx ||
				ValidateMode == CellType.ValidateModeEx.Validate))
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
		/// Implementation of ResetToMaxValue for ShortHourEntity.
		/// </summary>
		/// <param name="synchronizeDateTime"></param>
		public override void ResetToMaxValue(bool synchronizeDateTime)
		{
			if (Hour12Mode == CellType.Hour12Mode.Hour0As12 && (ValidateMode == CellType.ValidateModeEx.ValidateEx ||
				ValidateMode == CellType.ValidateModeEx.Validate))
			{
				UpdateValue(MaxValue - 1, synchronizeDateTime);
			}
			else
			{
				base.ResetToMaxValue(synchronizeDateTime);
			}
		}

		/// <summary>
		/// Implementation of ResetToMinValue for ShortHourEntity.
		/// </summary>
		/// <param name="synchronizeDateTime"></param>
		public override void ResetToMinValue(bool synchronizeDateTime)
		{
			if (Hour12Mode == CellType.Hour12Mode.Hour0As12 && (ValidateMode == CellType.ValidateModeEx.ValidateEx ||
				ValidateMode == CellType.ValidateModeEx.Validate))
			{
				UpdateValue(MaxValue, synchronizeDateTime);
			}
			else
			{
				base.ResetToMinValue(synchronizeDateTime);
			}
		}

		/// <summary>
		/// Perform add operation in complex cases
		/// </summary>
		/// <param name="increment">increment</param>
		/// <param name="wrap">enable rolling</param>
		/// <returns></returns>
		internal override bool ComplicatedAdd(int increment, bool wrap)
		{
			// Without a visible AM/PM the hour steps on its own, because there is no marker to
			// carry into.
			if (AmPmEntity.IsHide)
			{
				return SimpleAdd(increment, wrap);
			}

			return base.ComplicatedAdd(increment, wrap);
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
		/// It will be carried into other entity. AM/PM, for example.
		/// </summary>
		internal override DateTimeEntity CarryEntity
		{
			get { return Owner.GetSingletonEntity(AmPmEntity._TypeId); }
		}

		/// <summary>
		/// Get or set Hour12Mode, associated with the behavior of hour on 12-hour format.
		/// </summary>
		public CellType.Hour12Mode Hour12Mode
		{
			get
			{
				return _hour12Mode;
			}
			set
			{
				if (value != _hour12Mode)
				{
					// The mode change is wrapped in a transition so that values depending on the
					// 0/12 mapping are brought up to date.
					BeginTransition();

					_hour12Mode = value;

					EndTransition();
				}
			}
		}

		/// <summary>
		/// Get AmPmEntity associated with ShortHourEntity.
		/// </summary>
		/// <returns></returns>
		private AmPmEntity AmPmEntity
		{
			get
			{
				// Creates a hidden AM/PM partner when none exists, so this getter never returns
				// null.
				DateTimeEntity entity = Owner.GetSingletonEntity(AmPmEntity._TypeId);
				if (entity == null)
				{
					entity = new AmPmEntity(Owner);
					entity.IsHide = true;
				}

				return entity as AmPmEntity;
			}
		}
		#endregion

		#region Snap
		/// <summary>
		/// Override Snap. Get a package of entity
		/// </summary>
		/// <returns></returns>
		public override object Snap()
		{
			return new ShortHourEntitySnapPackage(this);
		}

		/// <summary>
		/// Override Revert. Recover to context of other entity.
		/// </summary>
		/// <param name="snapPackage"></param>
		public override void Revert(object snapPackage)
		{
			base.Revert(snapPackage);

			ShortHourEntitySnapPackage package = snapPackage as ShortHourEntitySnapPackage;
			if (package != null)
			{
				// The mode is restored directly rather than through the setter, so no transition
				// runs during a revert.
				_hour12Mode = package._hour12Mode;
			}
		}

		/// <summary>
		/// Snap package of ShortHourEntity
		/// </summary>
		private class ShortHourEntitySnapPackage : DateTimeEntitySnapPackage
		{
			/// <summary>
			/// _hour12Mode
			/// </summary>
			public CellType.Hour12Mode _hour12Mode = CellType.Hour12Mode.Hour0As12;

			/// <summary>
			/// constructor
			/// </summary>
			/// <param name="entity"></param>
			public ShortHourEntitySnapPackage(ShortHourEntity entity)
				: base(entity)
			{
				_hour12Mode = entity._hour12Mode;
			}
		}
		#endregion
	}
}
