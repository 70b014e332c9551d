namespace GrapeCity.Win.Value.Date
{
	using System;
	using GrapeCity.Win.Text;

	/// <summary>
	/// Represents an entity of date and/or time value.
	/// </summary>
	internal abstract class DateTimeEntity : IDisposable, ISnapable
	{
		#region Field
		/// <summary>
		/// Sentinel for a part with no input; kept outside any valid range so it never collides
		/// with a real value.
		/// </summary>
		public static readonly int EmptyValue = -1;

		/// <summary>
		/// Sentinel for input that failed validation; Validate always accepts it so it can be
		/// stored without throwing.
		/// </summary>
		public static readonly int InvalidValue = -2;

		/// <summary>
		/// Value of DateTimeEntity.DefaultMaxValue.
		/// </summary>
		public const int _DefaultMaxValue = 99;

		/// <summary>
		/// Value of DateTimeEntity.DefaultMinValue.
		/// </summary>
		public const int _DefaultMinValue = 0;

		private DateTimeEntitySet _owner;

		protected int _value = EmptyValue;

		private GrapeCity.Win.Text.IValueHolder _valueHolder;

		/// <summary>
		/// Starts at int.MaxValue so the first MinValue assignment never fails the "greater than
		/// MaxValue" check.
		/// </summary>
		private int _maxValue = int.MaxValue;

		private int _minValue;

		private bool _isHide;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructs an instance of <see cref="DateTimeEntity"/> object.
		/// </summary>
		/// <param name="owner">An owner entity set.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is null.</exception>
		/// <exception cref="InvalidOperationException">Multiple singleton instances are not allowed.</exception>
		public DateTimeEntity(DateTimeEntitySet owner)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");

			_owner = owner;
			// Each entity type may be registered only once per owner set; a second instance of the
			// same TypeId throws here.
			if (!owner.RegisterSingletonEntity(this))
				throw new InvalidOperationException(SR.GetString("DateTimeEntity.DateTimeEntity"));

			// Carry is enabled both ways while the entity is attached; Dispose turns both off
			// again.
			this.EditDateTimeElement.CanCarryIn = true;
			this.EditDateTimeElement.CanCarryOut = true;
			this.EditDateTimeElement.NormalizingValue += OnEditElementNormalizingValue;
		}
		#endregion

		#region Dipose
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unregister only when this instance is the one the owner holds, so disposing a
				// rejected duplicate cannot remove the registered one.
				if (_owner != null && this.IsRegistered)
					_owner.UnregisterSingletonEntity(this);

				if (this.EditDateTimeElement != null)
				{
					this.EditDateTimeElement.CanCarryIn = false;
					this.EditDateTimeElement.CanCarryOut = false;
					this.EditDateTimeElement.NormalizingValue -= OnEditElementNormalizingValue;
				}
			}
		}
		#endregion

		#region Event
		public event EventHandler ValueChanged;
		protected virtual void OnValueChanged(EventArgs e)
		{
			if (this.ValueChanged != null)
				this.ValueChanged(this, EventArgs.Empty);
		}

		public event EventHandler RangeChanged;
		protected virtual void OnRangeChanged(EventArgs e)
		{
			if (this.RangeChanged != null)
				this.RangeChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Property
		public abstract int TypeId { get; }

		internal DateTimeEntitySet Owner { get { return _owner; } }

		internal abstract DateTimeEntity CarryEntity { get; }

		public IValueHolder ValueHolder
		{
			get
			{
				return _valueHolder;
			}
			set
			{
				// The old holder's validation callback is cleared first so it cannot keep writing
				// into this entity.
				if (value != _valueHolder)
				{
					if (_valueHolder != null)
						_valueHolder.ValidateValueAction = null;

					_valueHolder = value;

					if (_valueHolder != null)
					{
						// Limits are pushed before the value so the holder clamps against the
						// current range, not a stale one.
						_valueHolder.Limit(this.MinValue, this.MaxValue);

						if (this.Value == InvalidValue)
							this.UpdateValue(this.DefaultValue);
						else
							_valueHolder.Update(this.Value);

						// The callback is attached last so the initial Update above does not call
						// back into UpdateValue.
						_valueHolder.ValidateValueAction = UpdateValue;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of this instance of DateTimeEntity.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Invalid value. </exception>
		public int Value
		{
			get
			{
				// A hidden part still has to supply a usable number for conversions, so Empty and
				// Invalid read as the default instead.
				if (this.IsHide)
				{
					if (_value != EmptyValue && _value != InvalidValue)
						return _value;
					else
						return this.DefaultValue;
				}
				else
				{
					return _value;
				}
			}
			internal set
			{
				if (value != _value)
				{
					// Out-of-range input is stored as InvalidValue rather than rejected; the
					// setter never throws.
					if (!this.Validate(value))
						_value = InvalidValue;
					else
						_value = value;
				}
			}
		}

		/// <summary>
		/// Gets the value that is used to initialize when very first time <see cref="Value"/> reads.
		/// </summary>
		public virtual int DefaultValue
		{
			get
			{
				return this.ElementValueToValue(this.EditDateTimeElement.DefaultValue);
			}
		}

		/// <summary>
		/// Gets or sets the maximum value of this instance of DateTimeEntity.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"> value is less than <see cref="MinValue"/></exception>
		public int MaxValue
		{
			get { return _maxValue; }
			protected set
			{
				if (_maxValue != value)
				{
					if (value < this.MinValue)
					{
						throw new ArgumentOutOfRangeException("MaxValue", SR.GetString(
							"ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxValue", value.ToString(), this.MinValue));
					}

					_maxValue = value;

					// Shrinking the range clamps an existing real value to the new bound and
					// pushes it to the element without carry.
					if (_value != EmptyValue && _value != InvalidValue && _value > value)
					{
						_value = value;
						this.EditDateTimeElement.UpdateValue(this.ValueToElementValue(), false);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the minimum value of this instance of DateTimeEntity.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"> value is greater than <see cref="MaxValue"/></exception>
		public int MinValue
		{
			get { return _minValue; }
			protected set
			{
				if (_minValue != value)
				{
					if (value > this.MaxValue)
					{
						throw new ArgumentOutOfRangeException("MinValue", SR.GetString(
							"ArgumentOutOfRangeException.InvalidHighBoundArgument", "MinValue", value.ToString(), this.MaxValue));
					}

					_minValue = value;
					if (_value != EmptyValue && _value != InvalidValue && _value < value)
					{
						_value = value;
						this.EditDateTimeElement.UpdateValue(this.ValueToElementValue(), false);
					}
				}
			}
		}

		/// <summary>
		/// Gets the default maximum value of this entity.
		/// </summary>
		/// <remarks>
		/// The value overridden by derived classes will be returned in the accessor.
		/// </remarks>
		public virtual int DefaultMaxValue { get { return _DefaultMaxValue; } }

		/// <summary>
		/// Gets the default minimum value of this entity.
		/// </summary>
		/// <remarks>
		/// The value overridden by derived classes will be returned in the accessor.
		/// </remarks>
		public virtual int DefaultMinValue { get { return _DefaultMinValue; } }

		public virtual bool IsHide
		{
			get { return _isHide; }
			internal set { _isHide = value; }
		}

		public bool IsRegistered
		{
			get
			{
				return
					this.Owner != null &&
					this.Owner.GetSingletonEntity(this.TypeId) == this;
			}
		}

		public Spread.InputMan.CellType.ValidateModeEx ValidateMode { get { return this.Owner.ValidateMode; } }

		/// <summary>
		/// Gets the element's maximum value in the specified validation mode.
		/// </summary>
		/// <param name="validateMode">the specified validation mode.</param>
		/// <returns>the maximum value in the specified validation mode.</returns>
		public virtual int GetMaxValue(Spread.InputMan.CellType.ValidateModeEx validateMode)
		{
			// ValidateEx uses the element's live limits, Validate its default limits, and
			// ValidateNone this entity's own defaults.
			switch (validateMode)
			{
				case Spread.InputMan.CellType.ValidateModeEx.ValidateEx:
					return this.EditDateTimeElement.MaxValue;
				case Spread.InputMan.CellType.ValidateModeEx.Validate:
					return this.EditDateTimeElement.DefaultMaxValue;
				case Spread.InputMan.CellType.ValidateModeEx.ValidateNone:
					return this.DefaultMaxValue;
				default:
					throw new System.ComponentModel.InvalidEnumArgumentException(
						"validateMode", (int)validateMode, typeof(Spread.InputMan.CellType.ValidateModeEx));
			}
		}

		/// <summary>
		/// Gets the element's minimum value in the specified validation mode.
		/// </summary>
		/// <param name="validateMode">the specified validation mode.</param>
		/// <returns>the minimum value in the specified validation mode.</returns>
		public virtual int GetMinValue(Spread.InputMan.CellType.ValidateModeEx validateMode)
		{
			switch (validateMode)
			{
				case Spread.InputMan.CellType.ValidateModeEx.ValidateEx:
					return this.EditDateTimeElement.MinValue;
				case Spread.InputMan.CellType.ValidateModeEx.Validate:
					return this.EditDateTimeElement.DefaultMinValue;
				case Spread.InputMan.CellType.ValidateModeEx.ValidateNone:
					return this.DefaultMinValue;
				default:
					throw new System.ComponentModel.InvalidEnumArgumentException(
						"validateMode", (int)validateMode, typeof(Spread.InputMan.CellType.ValidateModeEx));
			}
		}
		#endregion

		#region Method
		protected virtual bool Validate(int value)
		{
			// Sentinels always pass, so Empty and Invalid can be assigned whatever the range is.
			return value == EmptyValue || value == InvalidValue || value >= this.MinValue && value <= this.MaxValue;
		}

		/// <summary>
		/// Validates and updates the current value of this instance of DateTimeEntity.
		/// </summary>
		/// <param name="value">A new value.</param>
		/// <param name="synchronizeDateTime">pass to EndTransition method.</param>
		/// <exception cref="ArgumentOutOfRangeException">Invalid argument value.</exception>
		public void UpdateValue(int value) { this.UpdateValue(value, true); }
		/// <summary>
		/// All changes go through a Begin/EndTransition pair on the owner so linked parts
		/// resynchronise once at the end.
		/// </summary>
		public virtual void UpdateValue(int value, bool synchronizeDateTime)
		{
			this.Owner.BeginTransition();

			if (value != this.Value)
			{
				if (!this.Validate(value))
					this.Value = InvalidValue;
				else
					this.Value = value;

				// The element is updated without carry; carrying is handled by SimpleAdd through
				// CarryEntity instead.
				this.EditDateTimeElement.UpdateValue(this.ValueToElementValue(), false);
			}

			this.Owner.EndTransition(synchronizeDateTime);
		}

		internal void FlushValue()
		{
			// The value is re-read from the element before the range is reapplied, so the range
			// setters clamp the fresh value.
			_value = this.ElementValueToValue();
			this.MaxValue = this.GetMaxValue(this.ValidateMode);
			this.MinValue = this.GetMinValue(this.ValidateMode);
		}

		abstract internal DateTimeElement EditDateTimeElement { get; }
		protected int ElementValueToValue() { return this.ElementValueToValue(this.EditDateTimeElement.Value); }
		abstract internal int ElementValueToValue(int elementValue);
		protected int ValueToElementValue() { return this.ValueToElementValue(this.Value); }
		abstract internal int ValueToElementValue(int value);

		/* event of edit entity */
		protected virtual void OnEditElementNormalizingValue(object sender, EventArgs e) { }

		protected virtual void OnEditElementNormalizedValue(object sender, EventArgs e) { }
		#endregion

		#region Transition
		internal virtual void BeginTransition()
		{
		}

		internal virtual void EndTransition()
		{
			this.FlushValue();

			if (this.ValueHolder != null)
			{
				this.ValueHolder.Limit(this.MinValue, this.MaxValue);

				if (this.Value != InvalidValue)
				{
					this.ValueHolder.Update(this.Value);
					return;
				}

				// When this part is Invalid but the holder has a real value, the holder's value is
				// taken back into the entity.
				if (this.ValueHolder.Value != InvalidValue)
					this.UpdateValue(this.ValueHolder.Value, false);
			}
		}
		#endregion

		#region Spin/Carry
		/// <summary>
		/// Increments or decrements the current value of this instance of DateTimeEntity.
		/// </summary>
		/// <param name="increment">The increment may be positive or negative.</param>
		/// <param name="wrap">
		/// <para><see langword="True"/> : wrap for a value out of range</para>
		/// <para><see langword="False"/> : not wrap for a value out of range</para>
		/// </param>
		protected virtual void SimpleValueSpin(int increment, bool wrap)
		{
			// When the whole date is empty, one spin fills every part with the minimum (up or
			// zero) or the maximum (down) and does nothing else.
			if (this.Owner.IsEmptyValue)
			{
				if (increment >= 0)
					this.Owner.CompleteToMinValue(true);
				else
					this.Owner.CompleteToMaxValue(true);
				return;
			}

			// An empty part consumes one step by jumping to its min or max; for example +3 on
			// empty gives min, then +2.
			if (this.Value == EmptyValue || this.Value == InvalidValue)
			{
				if (increment > 0)
				{
					this.CompleteToMinValue(true);
					increment--;
				}
				else
				{
					this.CompleteToMaxValue(true);
					increment++;
				}
			}

			if (increment != 0)
				this.SimpleAdd(increment, wrap);
		}

		internal virtual bool SimpleAdd(int increment, bool wrap)
		{
			int carry = 0;
			long value = this.Value;
			int maxvalue = this.MaxValue;
			int minvalue = this.MinValue;

			if (increment < 0)
			{
				// Wraps within [min, max] counting down from max. Example: min 1, max 12, value 2,
				// increment -3: (2-12-3)/12 = -1 carry, (-13)%12+12 = 11.
				carry = checked((int)((value - maxvalue + increment) / (maxvalue - minvalue + 1)));
				value = checked((value - maxvalue + increment) % (maxvalue - minvalue + 1) + maxvalue);
			}
			else
			{
				// Example: min 0, max 59, value 58, increment 5: (58+5)/60 = 1 carry, 63%60+0 = 3.
				carry = checked((int)((value - minvalue + increment) / (maxvalue - minvalue + 1)));
				value = checked((value - minvalue + increment) % (maxvalue - minvalue + 1) + minvalue);
			}

			// Without wrap and with nowhere to carry, the value stops at the bound it passed.
			if (carry != 0 && !wrap && !(CarryEntity != null && CarryEntity.Value != EmptyValue && CarryEntity.Value != InvalidValue && CarryEntity.IsHide == false))
			{
				this.UpdateValue(increment < 0 ? minvalue : maxvalue);
				return false;
			}

			// Carry goes only to a visible part that already has a real value; otherwise this part
			// wraps without carrying.
			if (carry != 0 && CarryEntity != null && CarryEntity.Value != EmptyValue && CarryEntity.Value != InvalidValue && CarryEntity.IsHide == false)
			{
				bool result = CarryEntity.SimpleAdd(carry, wrap);
				//If carry fails, there is no need to update the value.
				if (!result)
					return result;
			}
			this.UpdateValue((int)value);
			return true;
		}

		/// <summary>
		/// Used in ValidateEx mode; unlike SimpleValueSpin, a zero increment on an empty date
		/// completes to the maximum.
		/// </summary>
		protected virtual void ComplicatedValueSpin(int increment, bool wrap)
		{
			if (this.Owner.IsEmptyValue)
			{
				if (increment > 0)
					this.Owner.CompleteToMinValue(true);
				else
					this.Owner.CompleteToMaxValue(true);
				return;
			}

			if (this.Value == EmptyValue || this.Value == InvalidValue)
			{
				if (increment > 0)
				{
					this.CompleteToMinValue(true);
					increment--;
				}
				else
				{
					this.CompleteToMaxValue(true);
					increment++;
				}
			}

			if (increment != 0)
				this.ComplicatedAdd(increment, wrap);
		}

		internal virtual bool ComplicatedAdd(int increment, bool wrap)
		{
			// The element can only do its own add with a real value; otherwise fall back to the
			// range arithmetic.
			if (this.EditDateTimeElement.Value == DateTimeElement.EmptyValue || this.EditDateTimeElement.Value == DateTimeElement.InvalidValue)
			{
				this.SimpleAdd(increment, wrap);
			}
			else
			{
				this.EditDateTimeElement.Add(increment, wrap);
			}

			return true;
		}

		public virtual void PerformValueSpin(int increment, bool wrap)
		{
			if (increment == 0)
				return;

			this.Owner.BeginTransition();

			if (this.ValidateMode == Spread.InputMan.CellType.ValidateModeEx.ValidateEx)
				this.ComplicatedValueSpin(increment, wrap);
			else
				this.SimpleValueSpin(increment, wrap);

			this.Owner.EndTransition();
		}
		#endregion

		#region Convert Complete/Reset
		/// <summary>
		/// Updates the value with up limit of entity.
		/// </summary>
		/// <param name="synchronizeDateTime">synchronizeDateTime</param>
		public virtual void CompleteToMaxValue(bool synchronizeDateTime)
		{
			// The holder may complete partially typed input against the bound, so its resulting
			// value is used rather than the bound itself.
			if (this.ValueHolder != null)
			{
				this.ValueHolder.Complete(this.MaxValue);
				this.UpdateValue(this.ValueHolder.Value, synchronizeDateTime);
			}
			else
			{
				this.UpdateValue(this.MaxValue, synchronizeDateTime);
			}
		}

		/// <summary>
		/// Updates the value with low limit of entity.
		/// </summary>
		/// <param name="synchronizeDateTime">synchronizeDateTime</param>
		public virtual void CompleteToMinValue(bool synchronizeDateTime)
		{
			if (this.ValueHolder != null)
			{
				this.ValueHolder.Complete(this.MinValue);
				this.UpdateValue(this.ValueHolder.Value, synchronizeDateTime);
			}
			else
			{
				this.UpdateValue(this.MinValue, synchronizeDateTime);
			}
		}

		public virtual void ResetToMaxValue(bool synchronizeDateTime)
		{
			this.UpdateValue(this.MaxValue, synchronizeDateTime);
		}

		public virtual void ResetToMinValue(bool synchronizeDateTime)
		{
			this.UpdateValue(this.MinValue, synchronizeDateTime);
		}

		public virtual void ResetToEmptyValue(bool synchronizeDateTime)
		{
			this.UpdateValue(EmptyValue, synchronizeDateTime);
		}
		#endregion

		#region ISnapable members
		/// <summary>
		/// Only the value and range are captured; owner, holder and hidden state are not restored
		/// by Revert.
		/// </summary>
		[Serializable]
		protected class DateTimeEntitySnapPackage
		{
			public int _value;
			public int _maxValue;
			public int _minValue;

			public DateTimeEntitySnapPackage(DateTimeEntity entity)
			{
				_value = entity._value;
				_maxValue = entity._maxValue;
				_minValue = entity._minValue;
			}
		}

		public virtual object Snap()
		{
			return new DateTimeEntitySnapPackage(this);
		}

		public virtual void Revert(object snapPackage)
		{
			// A package of another type is silently ignored.
			DateTimeEntitySnapPackage package = snapPackage as DateTimeEntitySnapPackage;

			if (package != null)
			{
				_value = package._value;
				_maxValue = package._maxValue;
				_minValue = package._minValue;
			}
		}
		#endregion
	}

}
