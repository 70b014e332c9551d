/*
 * Holds one value with an optional label, used for a parameter's current, valid, default or
 * select-all values. When tied to a Parameter, writes to Value are converted to that parameter's
 * data type, and a change reruns the parameter's Validate; values not tied to a parameter are
 * stored as given. Label falls back to the value's text, and equality compares only the stored
 * values.
 */
namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a label/value pair used in parameter valid values list.
    /// </summary>
    public sealed class ParameterValue
    {
        private object _value;

        /// <summary>
        /// Initializes an instance of ExpressionObjectModel.ParameterValue class.
        /// </summary>
        public ParameterValue()
        {
        }

        /// <summary>
        /// Initializes an instance of ExpressionObjectModel.ParameterValue class.
        /// </summary>
        /// <param name="p">ExpressionObjectModel.Parameter The parameter with a value and label.</param>
        public ParameterValue(ParameterValue p)
        {
            // The parent reference is copied before Value, so the value is converted and validated
            // through that parent; the label is not copied.
            _parameter = p._parameter;
            Value = p.Value;
        }

        /// <summary>
        /// Initializes an instance of ExpressionObjectModel.ParameterValue class.
        /// </summary>
        /// <param name="p">ExpressionObjectModel.Parameter The parameter with a value and label.</param>
        public ParameterValue(Parameter p)
        {
            // A single-valued parent holding exactly one value seeds this instance with that value
            // directly, with no conversion or validation; otherwise the value starts as null.
            if (p != null && !p.MultiValue && p.Values?.Count == 1)
            {
                _value = p.Values[0].Value;
            }
            _parameter = p;
        }

        /// <summary>
        /// Validate sets this so that later writes to the value convert and validate against the
        /// owning parameter.
        /// </summary>
        internal Parameter Parameter
        {
            set => _parameter = value;
        }

        /// <summary>
        /// Gets or sets the value for the parameter.
        /// </summary>
        public object Value
        {
            get => _value;
            set
            {
                // Changes are detected by reference comparison: reassigning the same object is no
                // change, while a conversion that produces a new object counts as a change even if
                // the two are equal. When conversion fails, the original value is stored as it
                // was.
                if (_parameter != null)
                {
                    var hasChanged = false;
                    if (value != null)
                    {
						var superValue = Parameter.ConvertValueToDataType(_parameter, value, out var errorOccured);
                        if (superValue != _value)
                            hasChanged = true;
                        _value = superValue;
                    }
                    else
                    {
                        // Setting null counts as a change only when a value was stored before.
                        if (_value != null)
                            hasChanged = true;
                        _value = null;
                    }

                    if (hasChanged)
                        _parameter.Validate();
                    return;
                }
                _value = value;
            }
        }

        /// <summary>
        /// Gets or sets the label for the parameter value.
        /// </summary>
        public string Label
        {
            get
            {
                // For example, with no label, a value of 42 gives "42", while null or DBNull gives
                // an empty string.
                if (string.IsNullOrEmpty(_label))
                {
                    if (_value != null && _value != DBNull.Value)
                        return _value.ToString();
                    return string.Empty;
                }
                return _label;
            }
            set => _label = value;
        }

        internal bool HasLabel => !string.IsNullOrEmpty(_label);

        private string _label;
        private Parameter _parameter;

        /// <summary>
        /// Compares by parameter type. Two nulls are equal and one null is not; Float compares as
        /// decimal and Integer as long, so 5 and 5L match. Other listed types use default equality,
        /// and an unknown type throws.
        /// </summary>
        private static bool ValueEqual(object value1, object value2, ParameterType paramType)
        {
            if (value1 != null)
                if (value2 != null)
                {
                    switch (paramType)
                    {
                        case ParameterType.Boolean:
                            return ((IEqualityComparer)EqualityComparer<bool>.Default).Equals(value1, value2);
                        case ParameterType.DateTime:
                            return ((IEqualityComparer)EqualityComparer<DateTime>.Default).Equals(value1, value2);
                        case ParameterType.Float:
                            var a1 = Convert.ToDecimal(value1);
                            var v2 = Convert.ToDecimal(value2);
                            return a1.Equals(v2);
                        case ParameterType.Integer:
                            var b1 = Convert.ToInt64(value1);
                            return b1.Equals(Convert.ToInt64(value2));
                        case ParameterType.String:
                            return ((IEqualityComparer)EqualityComparer<string>.Default).Equals(value1, value2);
                        default:
                            throw new ArgumentException();
                    }
                }
                else
                    return false;
            if (value2 != null)
                return false;
            return true;
        }

        /// <summary>
        /// Compares the stored values with object.Equals, so labels and parents are ignored and
        /// boxed values must match in type; for example, 5 and 5L differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ParameterValue)
                return Equals(Value, ((ParameterValue)obj).Value);
            return false;
        }

        /// <summary>
        /// Uses the value's hash when a value is set, so equal non-null values hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (_value != null)
                return _value.GetHashCode();
            return base.GetHashCode();
        }
    }
}
