/*
 * Adds a shared base for numeric time span fields, such as days or hours, that each hold one unit
 * of a span. AssignValue takes this field's whole units out of the span passed by reference and
 * leaves the remainder for the next field. Text shows the stored count padded to Digits, or prompt
 * characters when no value is stored. Subclasses only provide TicksPerUnit.
 */
namespace GrapeCity.Win.Views
{
	using GrapeCity.Win.Text;

	internal abstract class TimeSpanInputDisplayField : TimeSpanDisplayField
	{
		#region Constructors

		public TimeSpanInputDisplayField()
			: this(1)
		{
		}

		public TimeSpanInputDisplayField(int digits)
		{
			// Digits must lie within TimeSpanInputField.MinimumDigits through MaximumDigits; the
			// property setter checks the same range.
			if (digits < TimeSpanInputField.MinimumDigits || digits > TimeSpanInputField.MaximumDigits)
			{
				throw new System.ArgumentOutOfRangeException("Digits", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "Digits", digits.ToString(), TimeSpanInputField.MinimumDigits, TimeSpanInputField.MaximumDigits));
			}
			this._digits = digits;
		}

		#endregion Constructors

		#region Properties

		public override string Text
		{
			get
			{
				if (this._value.HasValue)
				{
					// The count is zero-padded to Digits, so a value of 5 with 2 digits shows
					// "05". A wider number is shown in full.
					return this._value.Value.ToString("D" + this.Digits.ToString());
				}
				// With no value, the field shows one PromptChar for each digit.
				return new string(this.PromptChar, this.Digits);
			}
		}

		internal override bool IsInputable
		{
			get
			{
				return true;
			}
		}

		internal abstract long TicksPerUnit
		{
			get;
		}

		internal virtual TimeSpanInputDisplayField CarryField
		{
			get { return this._carryField; }
			set { this._carryField = value; }
		}

		public int Digits
		{
			get { return this._digits; }
			set
			{
				if (value < TimeSpanInputField.MinimumDigits || value > TimeSpanInputField.MaximumDigits)
				{
					throw new System.ArgumentOutOfRangeException("Digits", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "Digits", value.ToString(), TimeSpanInputField.MinimumDigits, TimeSpanInputField.MaximumDigits));
				}
				// Re-layout of the owner happens only on a real change.
				if (value != this._digits)
				{
					this._digits = value;
					if (this.Owner != null)
					{
						this.Owner.PerformLayout();
					}
				}
			}
		}

		protected long? Value
		{
			get { return this._value; }
			set { this._value = value; }
		}

		#endregion Properties

		#region Methods

		internal System.TimeSpan ToTimeSpan(double value)
		{
			// Multiplies the unit size in ticks by the count and truncates the result to whole
			// ticks.
			return System.TimeSpan.FromTicks((long)(this.TicksPerUnit * value));
		}

		internal virtual double ToValue(System.TimeSpan timeSpan)
		{
			return timeSpan.Ticks / (double)this.TicksPerUnit;
		}

		internal virtual double? ToInnerValue(int? value)
		{
			if (value != null)
			{
				return (double)((int)value);
			}
			return null;
		}

		/// <summary>
		/// For an hour field, 2 h 30 min gives 2.5 units, truncated to 2. The span becomes 30 min,
		/// and Value becomes 2.
		/// </summary>
		internal virtual void AssignValue(ref System.TimeSpan? value)
		{
			if (value != null)
			{
				System.TimeSpan ts = (System.TimeSpan)value;
				double current = ToValue(ts);
				long currentValue = (long)current;
				if (currentValue != 0)
				{
					// A negative span is truncated toward zero. For example, −2.5 h gives −2;
					// adding back 2 h leaves −30 min, and the stored value is 2.
					value = ts.Add((-this.ToTimeSpan((long)currentValue)));
				}
				// Only the size of the count is stored; the sign is shown separately by the sign
				// field.
				this.Value = System.Math.Abs(currentValue);
			}
			else
			{
				this.Value = null;
			}
		}

		#endregion Methods

		#region Fields

		private TimeSpanInputDisplayField _carryField;

		private int _digits = 1;
		private long? _value;

		#endregion Fields
	}
}
