/*
 * Models one field of a date and time held by a DateTimeSet owner. The field is stored as an int,
 * where -1 means empty and -2 means invalid. An element becomes active when the first
 * NormalizingValue handler is attached, and at that point it reads its value from the owner's
 * date. Removing the last handler deactivates it and restores the default if the value is empty or
 * invalid. UpdateValue and Add call the owner's NormalizeValue afterwards. PerformAdd wraps the
 * value inside the default range and passes any carry on to CarryElement.
 */
using System;
using System.Linq;

namespace GrapeCity.Win.Value.Date
{
	internal abstract class DateTimeElement
	{
		#region Fields

		public static readonly int EmptyValue = -1;

		public static readonly int InvalidValue = -2;

		private DateTimeSet _owner;

		private bool _isActived;

		/// <summary>
		/// Gets or sets the _value of the element.
		/// </summary>
		private int _value = EmptyValue;

		private bool _canCarryIn = false;

		private bool _canCarryOut = false;
		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the DateTimeElement class.
		/// </summary>
		/// <param name="owner"></param>
		public DateTimeElement(DateTimeSet owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this._owner = owner;
			// DefaultValue and MaxValue are virtual, so subclass overrides run here before the
			// subclass constructor body does. The starting value is the owner's default, capped at
			// MaxValue.
			this._value = Math.Min(this.DefaultValue, this.MaxValue);
		}

		#endregion Constructors

		#region Events

		private event EventHandler _normalizingValue;

		public event EventHandler NormalizingValue
		{
			add
			{
				this._normalizingValue += value;

				// Only the first subscriber activates the element. The value is then taken from
				// the owner's current date, which may be empty or invalid.
				if (!_isActived && this._normalizingValue != null)
				{
					this._isActived = true;
					this.Value = this.GetElementValue(this.Owner.Value);
				}
			}
			remove
			{
				this._normalizingValue -= value;
				if (this._isActived && this._normalizingValue == null)
				{
					this._isActived = false;
					if (this.Value == EmptyValue || this.Value == InvalidValue)
					{
						Value = Math.Min(this.DefaultValue, this.MaxValue);
					}
				}
			}
		}

		internal void OnNormalizingValue(EventArgs e)
		{
			if (this._normalizingValue != null)
			{
				this._normalizingValue(this, e);
			}
		}

		public event EventHandler NormalizedValue;

		internal void OnNormalizedValue(EventArgs e)
		{
			if (this.NormalizedValue != null)
			{
				this.NormalizedValue(this, e);
			}
		}

		#endregion Events

		#region Properties

		internal DateTimeSet Owner
		{
			get
			{
				return this._owner;
			}
		}

		/// <summary>
		/// Gets or sets the _value of the element.
		/// </summary>
		public virtual int Value
		{
			get
			{
				return this._value;
			}
			set
			{
				if (value != this._value)
				{
					this._value = value;
				}
			}
		}

		public abstract DateTimeElement CarryElement
		{
			get;
		}

		public virtual int DefaultValue
		{
			get
			{
				return this.GetElementValue(this.Owner.DefaultValue);
			}
		}

		public virtual int MaxValue
		{
			get
			{
				return this.DefaultMaxValue;
			}
		}

		public abstract int DefaultMaxValue
		{
			get;
		}

		public virtual int MinValue
		{
			get
			{
				return this.DefaultMinValue;
			}
		}

		public abstract int DefaultMinValue
		{
			get;
		}

		public bool IsActived
		{
			get
			{
				return this._isActived;
			}
		}

		public bool CanCarryIn
		{
			get
			{
				return this._canCarryIn;
			}
			set
			{
				this._canCarryIn = value;
			}
		}

		public bool CanCarryOut
		{
			get
			{
				return this._canCarryOut;
			}
			set
			{
				this._canCarryOut = value;
			}
		}

		#endregion Properties

		#region Methods

		public abstract int GetElementValue(DateTime? dateTime);

		public abstract DateTime AddElementValue(DateTime dateTime, int elementValue);

		public void UpdateValue(int value)
		{
			this.UpdateValue(value, true);
		}

		public void UpdateValue(int value, bool synchronizeDateTime)
		{
			// The value is checked against the default range rather than MinValue and MaxValue. An
			// out-of-range entry is stored as InvalidValue instead of being rejected.
			if (!Validate(value))
			{
				Value = InvalidValue;
			}
			else
			{
				Value = value;
			}

			if (synchronizeDateTime)
			{
				Owner.NormalizeValue();
			}
		}

		public bool Validate(int value)
		{
			return (value == EmptyValue || value == InvalidValue || (value >= this.DefaultMinValue && value <= DefaultMaxValue));
		}

		public void UpdateValue(DateTime? ownerValue, bool force)
		{
			if (this.IsActived)
			{
				int newValue = this.GetElementValue(ownerValue);
				if (force)
				{
					this.Value = newValue;
				}
				else
				{
					// A non-forced update replaces the value only when both the old and the new
					// values are real, so an empty or invalid entry is kept.
					if (this.Value != EmptyValue && this.Value != InvalidValue
						&& newValue != EmptyValue && newValue != InvalidValue)
					{
						this.Value = newValue;
					}
				}
			}
		}

		public void SetValue(DateTime? ownerValue)
		{
			int newValue = this.GetElementValue(ownerValue);
			// An inactive element never holds an empty or invalid value; it falls back to its
			// capped default instead.
			if (newValue == EmptyValue || newValue == InvalidValue)
			{
				if (!this.IsActived)
				{
					this.Value = Math.Min(this.DefaultValue, this.MaxValue);
					return;
				}
			}
			Value = newValue;
		}

		public void Add(int increment, bool wrap)
		{
			PerformAdd(increment, wrap);
			Owner.NormalizeValue();
		}

		internal virtual bool PerformAdd(int increment, bool wrap)
		{
			int carry = 0;
			long newValue = this.Value;
			int max = this.DefaultMaxValue;
			int min = this.DefaultMinValue;
			if (increment < 0)
			{
				// Worked example with min 1, max 12, value 2 and increment -3. First 2-12-3 = -13.
				// Then -13/12 gives a carry of -1, because division truncates toward zero. Finally
				// -13%12 is -1, and adding 12 gives 11. Checked arithmetic throws on overflow.
				carry = checked((int)((newValue - max + increment) /
					(max - min + 1)));
				newValue = checked(((newValue - max + increment)
					% (max - min + 1)) + max);
			}
			else
			{
				// Worked example with min 1, max 12, value 11 and increment 3. First 11-1+3 = 13.
				// The carry is 13/12 = 1, and 13%12+1 gives the new value 2.
				carry = checked((int)((newValue - min + increment) /
					(max - min + 1)));
				newValue = checked(((newValue - min + increment)
					% (max - min + 1)) + min);
			}

			// A carry is passed on only when this element may carry out and the carry element is
			// active, accepts carry in and holds a real value. If the carry element's add returns
			// false, this element keeps its old value.
			if (carry != 0 && this.CanCarryOut)
			{
				if (CarryElement != null
					&& CarryElement.CanCarryIn
					&& CarryElement.Value != EmptyValue
					&& CarryElement.Value != InvalidValue
					&& CarryElement.IsActived)
				{
					var carryResult = CarryElement.PerformAdd(carry, wrap);
					if (!carryResult)
					{
						return carryResult;
					}
				}
			}

			// The wrapped value stays inside the default range, and it is then clamped to MinValue
			// and MaxValue, which subclasses may narrow.
			if (newValue > this.MaxValue)
			{
				newValue = this.MaxValue;
			}
			else if (newValue < MinValue)
			{
				newValue = this.MinValue;
			}

			Value = (int)newValue;

			return true;
		}

		#endregion Methods
	}

	internal abstract class DateElement : DateTimeElement
	{
		public DateElement(DateTimeSet owner)
			: base(owner)
		{
		}
	}

	internal abstract class TimeElement : DateTimeElement
	{
		public TimeElement(DateTimeSet owner)
			: base(owner)
		{
		}
	}
}
