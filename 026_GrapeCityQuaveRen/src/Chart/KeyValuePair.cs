using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents key-value pair. Designed for using on design time via XmlSerializer to provide 
	/// initial settings for the chart.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Converter))]
	public sealed class KeyValuePair
	{
		private readonly string _key;
		private readonly object _value;
        private readonly ICustomPropertyValueValidator _validator = null;
        private readonly bool _isPointOverridable = true;

		private KeyValuePair()
		{
		}

		/// <summary>
		/// Inits new instance of <see cref="T:GrapeCity.QuaveRen.Chart.KeyValuePair"/> structure.
		/// </summary>
		/// <param name="key">Property name.</param>
		/// <param name="value">Property value.</param>
		public KeyValuePair(string key, object value)
            : this(key, value, true)
        {
        }
        /// <summary>
        /// Inits new instance of <see cref="T:GrapeCity.QuaveRen.Chart.KeyValuePair"/> structure.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <param name="value">Property value.</param>
        /// <param name="isPointOverridable">if set to <c>true</c> then pair can be overrided.</param>
        public KeyValuePair(string key, object value, bool isPointOverridable)
        {
            this._key = key;
            this._value = value;
            this._isPointOverridable = isPointOverridable;
        }

        /// <summary>
        /// Creates new instance of KeyValuePair using sperified key, value pair and validator 
        /// for value.
        /// </summary>
        /// <param name="key">Key for this pair.</param>
        /// <param name="value">Value for this pair.</param>
        /// <param name="validator"><see cref="ICustomPropertyValueValidator"/> for this poperty.</param>
        public KeyValuePair(string key, object value, ICustomPropertyValueValidator validator)
            : this(key, value, validator, true)
        {
        }

        /// <summary>
        /// Creates new instance of KeyValuePair using sperified key, value pair and validator 
        /// for value.
        /// </summary>
        /// <param name="key">Key for this pair.</param>
        /// <param name="value">Value for this pair.</param>
        /// <param name="validator"><see cref="ICustomPropertyValueValidator"/> for this poperty.</param>
        /// <param name="isPointOverridable">if set to <c>true</c> then pair can be overrided.</param>
        public KeyValuePair(string key, object value, ICustomPropertyValueValidator validator, bool isPointOverridable)
        {
            this._key = key;
            this._value = value;
            this._validator = validator;
            this._isPointOverridable = isPointOverridable;
        }

        /// <summary>
        /// Gets value of this key/value pair.
        /// </summary>
        public object Value
        {
            get { return this._value; }
        }

        /// <summary>
        /// Gets key of this key/value pair.
        /// </summary>
        public string Key
        {
            get { return this._key; }
        }

        /// <summary>
        /// Gets <see cref="ICustomPropertyValueValidator"/> of this key/value pair.
        /// </summary>
        public ICustomPropertyValueValidator Validator
        {
            get { return this._validator; }
        }

        /// <summary>
        /// Shows if this key/value pair can be overrided using <see cref="ContextualChartCustomProperties"/> or not.
        /// </summary>
        public bool IsPointOverridable
        {
            get { return _isPointOverridable; }
        }

		internal sealed class Converter : TypeConverter
		{
			/// <summary>
			/// Support converting to <see cref="System.ComponentModel.Design.Serialization.InstanceDescriptor"/> for code generation
			/// </summary>
			/// <param name="context">Context to use</param>
			/// <param name="destinationType">Destination type</param>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// Converts object to <see cref="InstanceDescriptor"/> for code generation.
			/// </summary>
			/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
			/// <param name="culture">The culture into which the value will be converted.</param>
			/// <param name="value">The value to convert.</param>
			/// <param name="destinationType">Destination type.</param>
			/// <returns>Converted object.</returns>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					// The wrapper reads Key and Value through the expression-based accessors of
					// WrapperBase.
					KeyValuePairWrapper w = new KeyValuePairWrapper(value);
					// Only the (key, value) constructor is emitted, so the validator and
					// isPointOverridable do not reach generated code.
					return new InstanceDescriptor(
						typeof(KeyValuePair).GetConstructor(new Type[] {
							typeof(string), typeof(object) }), 
						new object[] {w.Key, w.Value});
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			private class KeyValuePairWrapper : WrapperBase
			{
				private readonly object _wrapper;

				public KeyValuePairWrapper(object wrapper)
				{
					_wrapper = wrapper;
				}

				public string Key
				{
					get
					{
                        KeyValuePair pair = null;
						// pair is only a null placeholder naming the member inside the expression;
						// it is never dereferenced.
						return GetPropertyValue<KeyValuePair, string>(_wrapper, _ => pair.Key);
					}
				}

				public object Value
				{
					get
					{
                        KeyValuePair pair = null;
						return GetPropertyValue<KeyValuePair, object>(_wrapper, _ => pair.Value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Type converter for <see cref="NumericRangeValidator"/>
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Converter))]
	public sealed class NumericRangeValidator : ICustomPropertyValueValidator
	{
		private readonly double _min;
		private readonly double _max;
		private double _delta;

		/// <summary>
		/// Inits new instance of <see cref="T:NumericRangeValidator"/> class.
		/// </summary>
		/// <param name="min">Min value in the range</param>
		/// <param name="isInclusive">Inclusive flag</param>
		public NumericRangeValidator(double min, bool isInclusive)
		{
			_min = min;
			// With a single bound, Double.MaxValue marks "no upper limit"; the converter tests for
			// it to pick the two-argument constructor.
			_max = Double.MaxValue;
			SetupInclusion(isInclusive);
		}

		/// <summary>
		/// Inits new instance of <see cref="T:NumericRangeValidator"/> class.
		/// </summary>
		/// <param name="min">Min value in the range</param>
		/// <param name="max">Max value in the range</param>
        /// <param name="isInclusive">Inclusive flag</param>
        public NumericRangeValidator(double min, double max, bool isInclusive)
        {
            _min = min;
            _max = max;
            SetupInclusion(isInclusive);
        }

        /// <summary>
        /// Gets minimal allowed value.
        /// </summary>
        public double Min
        {
            get { return _min; }
        }

        /// <summary>
        /// Gets maximal alowed value.
        /// </summary>
        public double Max
        {
            get { return _max; }
        }

        /// <summary>
        /// Gets delta value. It is used for inclusion/exclusion modification. For inclusion flag it is 
        /// equal to 0, and to double.Epsilon for exclusion.
        /// </summary>
        public double Delta
        {
            get { return _delta; }
        }

		private void SetupInclusion(bool isInclusive)
		{
			if (isInclusive)
				_delta = 0;
			else
				_delta = Double.Epsilon;
		}

        /// <summary>
        /// Checks whether value is suitable for range or not. 
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <exception cref="System.ArgumentException">If value is out or range.</exception>
        public void Validate(object value)
        {
            double v = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            if (v < _min || (_delta != 0 && v == _min))
                throw new ArgumentException("Value should be more " + (_delta == 0 ? "or equal " : "") + "then " + _min.ToString());
            if (v > _max || (_delta != 0 && v == _max))
                throw new ArgumentException("Value should be less " + (_delta == 0 ? "or equal " : "") + "then " + _max.ToString());
        }

        /// <summary>
		/// Returns some allowed value.
        /// </summary>
        /// <returns>Any allowed value in the range.</returns>
        public object GetAnyValidValue()
        {
            try
            {
                // Zero is preferred when it is in range.
                Validate(0);
                return 0;   // try to return 0 as convenient default value.
            }
            catch (ArgumentException)
            {
            }
            if (_delta == 0)
            {
                if (_min != Double.MinValue)
                    return _min;
                if (_max != Double.MaxValue)
                    return _max;
                return 0;
            }
            else
            {
                if (_min != Double.MinValue)
                {
                    // For an exclusive range, a value 1 inside a bound is tried; for example, min
                    // 0 exclusive gives 1.
                    double v = _min + 1;
                    try
                    {
                        Validate(v);
                        return v;
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                if (_max != Double.MaxValue)
                {
                    double v = _max - 1;
                    try
                    {
                        Validate(v);
                        return v;
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                // Midpoint as a last resort; for open ranges with limits at the double extremes
                // this comes to 0.
                return (_min + _max) / 2;
            }
        }

        /// <summary>
        /// This converter converts <see cref="NumericRangeValidator"/> to <see cref="InstanceDescriptor"/>.
        /// </summary>
        internal sealed class Converter : TypeConverter
        {
            /// <summary>
            /// Support converting to <see cref="System.ComponentModel.Design.Serialization.InstanceDescriptor"/> for code generation
            /// </summary>
            /// <param name="context">Context to use</param>
            /// <param name="destinationType">Destination type</param>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// Converts the validator to <see cref="InstanceDescriptor"/> for code generation.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <param name="culture">The culture into which the value will be converted.</param>
            /// <param name="value">The value to convert.</param>
            /// <param name="destinationType">The type to convert the value to.</param>
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor) && value != null)
                {
                    NumericRangeValidatorWrapper w = new NumericRangeValidatorWrapper(value);
                    if (w.Max == Double.MaxValue)
                    {
                        return new InstanceDescriptor(
                            typeof(NumericRangeValidator).GetConstructor(new Type[] {
                                typeof(double), typeof(bool) }),
                            new object[] { w.Min, (w.Delta == 0) });
                    }
                    return new InstanceDescriptor(
                        typeof(NumericRangeValidator).GetConstructor(new Type[] {
                            typeof(double), typeof(double), typeof(bool) }),
                        new object[] { w.Min, w.Max, (w.Delta == 0) });
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            private class NumericRangeValidatorWrapper : WrapperBase
            {
                private readonly object _wrapper;

                public NumericRangeValidatorWrapper(object wrapper)
                {
                    _wrapper = wrapper;
                }

                public double Min
                {
                    get
                    {
                        NumericRangeValidator validator = null;
                        return GetPropertyValue<NumericRangeValidator, double>(
                            _wrapper, _ => validator.Min);
                    }
                }

                public double Max
                {
                    get
                    {
                        NumericRangeValidator validator = null;
                        return GetPropertyValue<NumericRangeValidator, double>(
                            _wrapper, _ => validator.Max);
                    }
                }

                public double Delta
                {
                    get
                    {
                        NumericRangeValidator validator = null;
                        return GetPropertyValue<NumericRangeValidator, double>(
                            _wrapper, _ => validator.Delta);
                    }
                }
            }
        }
    }

}
