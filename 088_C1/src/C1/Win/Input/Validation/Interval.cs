using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
	#region ** class ValueInterval
	/// <summary>
	/// Represents a portion of the set of real numbers.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ValueIntervalConverter))]
	internal class ValueInterval : ICloneable, ISerializable
	{
		#region Private Data

		/// <summary>
		/// Owner that supplies the culture for bound conversion; it must be set through SetContext
		/// before DataType, MinValue or MaxValue is assigned, since those setters read its
		/// CultureInfo.
		/// </summary>
		IPatternSource _control;
		Type _type;
		
		// We use two private fields to save the upper and lower bounds, instead of public properties,
		// because this prevents VS.NET from generating localizable strings.
		object _minValue, _maxValue;
		
		#endregion

		#region Configurations - public

		/// <summary>
		/// Indicates whether to include the lower bound.
		/// </summary>
		[C1Description("ValueInterval.IncludeMin", "Indicates whether the lower bound is included.")]
		[DefaultValue(true)]
		public bool IncludeMin { get; set; } = true;
		/// <summary>
		/// Indicates whether to include the upper bound.
		/// </summary>
		[C1Description("ValueInterval.IncludeMax", "Indicates whether the upper bound is included.")]
		[DefaultValue(true)]
		public bool IncludeMax { get; set; } = true;

		/// <summary>
		/// Creates a new, unbounded, closed interval.
		/// </summary>
		public ValueInterval()
		{
		}
		/// <summary>
		/// Creates an instanace of the <see cref="ValueInterval"/> class from upper
		/// and lower bounds and a specification if they are closed or open.
		/// </summary>
		/// <param name="minValue">The lower bound</param>
		/// <param name="maxValue">The upper bound</param>
		/// <param name="includeMin">true if the lower bound is closed</param>
		/// <param name="includeMax">true if the upper bound is closed</param>
		public ValueInterval(object minValue, object maxValue, bool includeMin, bool includeMax)
		{
			// Bounds are stored as given, with no conversion and no swap, so a reversed pair stays
			// reversed until MinValue or MaxValue is next set.
			_minValue = minValue;
			_maxValue = maxValue;
			IncludeMin = includeMin;
			IncludeMax = includeMax;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueInterval"/> class 
		/// with serialized data. 
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Streaming context.</param>
		protected ValueInterval(SerializationInfo info, StreamingContext context) //#24432
		{
			// Entries are matched by name, so absent names leave the defaults: null bounds and
			// closed ends.
			SerializationInfoEnumerator snr = info.GetEnumerator();
			while (snr.MoveNext())
			{
				SerializationEntry entry = snr.Current;
				switch(entry.Name)
				{
					case "MinValue": _minValue = entry.Value; break;
					case "MaxValue": _maxValue = entry.Value; break;
					case "IncludeMin": IncludeMin = (bool)entry.Value; break;
					case "IncludeMax": IncludeMax = (bool)entry.Value; break;
				}
			}
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("MinValue", _minValue);
			info.AddValue("MaxValue", _maxValue);
			info.AddValue("IncludeMin", IncludeMin);
			info.AddValue("IncludeMax", IncludeMax);
		}

		#endregion

		#region ** ICloneable implementation
		object ICloneable.Clone()
		{
			// The owner reference and type are carried over so the copy can convert and compare
			// bounds without being added to a collection first.
			return new ValueInterval(_minValue, _maxValue, IncludeMin, IncludeMax)
			{
				_type = this._type,
				_control = _control
			};
		}
		#endregion

		#region ** interval properties

		/// <summary>
		/// Gets or sets the type of the lower and upper bounds (taken from <see cref="C1MaskedTextBox.DataType"/> property of the owner control)
		/// </summary>
		[C1Description("ValueInterval.DataType", "The type of lower and upper bounds (taken from the control’s DataType).")]
		[Browsable(false)]
		public Type DataType
		{
			get { return _type; }
			set
			{
				// Existing bounds are converted before the new type is stored; a null or DBNull
				// bound stays null, and switching to object keeps the values as they are.
				if (value != _type)
				{
					// This dereferences the owner even when both bounds are null, so the owner
					// must be set first.
					var culture = _control.CultureInfo;

					// convert current values to a new type
					if (!ValueHelper.IsNullOrDBNull(_minValue) && !value.Equals(typeof(object)))
					{
						_minValue = ObjectExtensions.ConvertValue(_minValue, value, culture);
					}

					if (!ValueHelper.IsNullOrDBNull(_maxValue) && !value.Equals(typeof(object)))
					{
						_maxValue = ObjectExtensions.ConvertValue(_maxValue, value, culture);
					}

					_type = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the lower bound.
		/// </summary>
		[C1Description("ValueInterval.MinValue", "The lower bound.")]
        [TypeConverter(typeof(MultitypeValueConverter))]
        [Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
		public object MinValue
		{
			get { return _minValue; }
			set 
			{ 
				// This is a reference comparison, so a boxed value equal to the current bound
				// still goes through conversion and sorting.
				if (value != _minValue)
				{
					if (!ValueHelper.IsNullOrDBNull(value))
					{
						// A value of exactly the interval's type, or any value when the type is
						// object, is stored as is; anything else is converted with the owner's
						// culture, for example the string "5" becoming 5 for an Int32 field.
						if (value.GetType().Equals(_type) || _type.Equals(typeof(object)))
						{
							_minValue = value;
						}
						else
						{							
							_minValue = ObjectExtensions.ConvertValue(value, _type, _control.CultureInfo);
						}

						// Setting a lower bound above the upper one swaps them, so after MinValue
						// = 10 with MaxValue = 5, MinValue reads 5 and MaxValue reads 10.
						SortBounds(); //#19741
					}
					else
					{
						// DBNull is stored as null, so UseMinValue reads false either way.
						_minValue = null;
					}
				}
			}
		}
		/// <summary>
		/// Determines whether the <see cref="MinValue"/> property should be persisted at design time.
		/// </summary>
		/// <returns><c>true</c> if the <see cref="MinValue"/> property should be persisted at design time, <c>false</c> otherwise.</returns>
		protected bool ShouldSerializeMinValue()
		{
			// Only a set bound is persisted; a null bound means negative infinity.
			return UseMinValue;
		}
		/// <summary>
		/// Resets the <see cref="MinValue"/> property at design time.
		/// </summary>
		protected void ResetMinValue()
		{
			this.MinValue = null;
		}
        /// <summary>
        /// Gets or sets the upper bound.
        /// </summary>
        [C1Description("ValueInterval.MaxValue", "The upper bound.")]
        [TypeConverter(typeof(MultitypeValueConverter))]
        [Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
		public object MaxValue
		{
			get { return _maxValue; }
			set 
			{
				if (value != _maxValue)
				{
					// Same rules as MinValue: unchanged type or object type is stored directly,
					// anything else is converted with the owner's culture, then the bounds are
					// sorted.
					if (!ValueHelper.IsNullOrDBNull(value))
					{
						if (value.GetType().Equals(_type) || _type.Equals(typeof(object)))
						{
							_maxValue = value;
						}
						else
						{
							_maxValue = ObjectExtensions.ConvertValue(value, _type, _control.CultureInfo);
						}

						SortBounds(); //#19741
					}
					else
					{
						_maxValue = null;
					}
				}
			}
		}
		/// <summary>
		/// Determines whether the <see cref="MaxValue"/> property should be persisted at design time.
		/// </summary>
		/// <returns><c>true</c> if the <see cref="MaxValue"/> property should be persisted at design time, <c>false</c> otherwise.</returns>
		protected bool ShouldSerializeMaxValue()
		{
			return UseMaxValue;
		}
		/// <summary>
		/// Resets the <see cref="MaxValue"/> property at design time.
		/// </summary>
		protected void ResetMaxValue()
		{
			this._maxValue = null;
		}

		/// <summary>
		/// Indicates whether to use the <see cref="MinValue"/> property or whether the lower bound is negative infinity.
		/// </summary>
		[C1Description("ValueInterval.UseMinValue", "Indicates whether to use the MinValue property or whether the lower bound is negative infinity.")]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseMinValue
		{
			// The flag has no storage of its own; it is true exactly when a non-null, non-DBNull
			// lower bound exists.
			get	{ return !ValueHelper.IsNullOrDBNull(_minValue); }
			set	
			{ 
				// Setting true has no effect; a bound becomes active only when MinValue is
				// assigned.
				if (!value)
				{
					_minValue = null;
				}
			}
		}
		/// <summary>
		/// Indicates whether to use the <see cref="MaxValue"/> property or whether the upper bound is positive infinity.
		/// </summary>
		[C1Description("ValueInterval.UseMaxValue", "Indicates whether to use the MaxValue property or whether the upper bound is positive infinity.")]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseMaxValue
		{
			get	{ return !ValueHelper.IsNullOrDBNull(_maxValue); }
			set	
			{ 
				// Setting true has no effect; the upper bound becomes active only when MaxValue is
				// assigned.
				if (!value)
				{
					_maxValue = null;
				}
			}
		}

		#endregion

		#region ** private methods

		/// <summary>
		/// Swaps only when both bounds exist and the lower one is IComparable and greater; equal
		/// bounds and non-comparable values are left in place.
		/// </summary>
		void SortBounds()
		{
			//#19741
			if (UseMinValue && UseMaxValue && _minValue is IComparable && ((IComparable)_minValue).CompareTo(_maxValue) > 0)
			{
				object s = _minValue;
				_minValue = _maxValue;
				_maxValue = s;
			}
		}

		internal void SetContext(IPatternSource control)
		{
			_control = control;
		}

		#endregion
	}
	#endregion

	#region ** class ValueIntervalCollection class

	/// <summary>
	/// Represents a collection of <see cref="ValueInterval"/> objects.
	/// </summary>
	[ListBindable(false)]
    [Editor("C1.Win.Input.Design.GenericCollectionEditor", typeof(UITypeEditor))]
    internal class ValueIntervalCollection : Collection<ValueInterval>
	{
		readonly IPatternSource _owner;
		Type _type;

		#region Construction & Serialization


		internal ValueIntervalCollection(IPatternSource owner, Type type)
		{
			_owner = owner;
			_type = type;
		}

		#endregion

		#region Override members

		/// <summary>
		/// Every item added gets the owner and the collection's type, which converts its bounds to
		/// that type before it is stored.
		/// </summary>
		protected override void InsertItem(int index, ValueInterval item)
		{
			item.SetContext(_owner);
			item.DataType = _type;
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, ValueInterval item)
		{
			item.SetContext(_owner);
			item.DataType = _type;
			base.SetItem(index, item);
		}

		#endregion

		/// <summary>
		/// Adds straight to Items, bypassing InsertItem, so context and type are applied here by
		/// hand in the same order.
		/// </summary>
		public void AddRange(ValueInterval[] items)
		{
			foreach (ValueInterval item in items)
			{
				item.SetContext(_owner);
				item.DataType = _type;
				Items.Add(item);
			}
		}

		/// <summary>
		/// Converts every existing item's bounds when the field's data type changes.
		/// </summary>
		internal void SetDataType(Type type)
		{
			_type = type;

			foreach (ValueInterval item in Items)
			{
				item.DataType = type;
			}
		}
	}
	#endregion
}
