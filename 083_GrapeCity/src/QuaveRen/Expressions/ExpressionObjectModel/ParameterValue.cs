/*
 * Holds one value of a report parameter with an optional display label and, optionally, the
 * Parameter that owns it. When an owner is set, assigning Value converts the input to the owner's
 * data type through Parameter.ConvertValueToDataType and then calls the owner's Validate, so every
 * assignment re-checks the parameter. The label falls back to the value's text when none was set.
 * Equality and hashing depend only on the stored value, not on the label or the owner.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
    /// <summary>
    ///  Parameter value keeps a label and a value.
    /// </summary>
    #region Public API
    public sealed class ParameterValue
    #endregion
    {
        /// <summary>
        /// With an owner present, this holds the converted result of the last assignment, even when
        /// the conversion reported failure.
        /// </summary>
        private object  _value;
        private string  _label;
        private Parameter _parameter;

        #region Public API
        public ParameterValue() {}
        #endregion

        /// <summary>
        /// Copy Constructor
        /// </summary>
        #region Public API
        public ParameterValue(ParameterValue p)
        #endregion
        {
            // The owner is copied before Value is set, so the copied value goes through conversion
            // and the owner's Validate again; the label is not copied.
            _parameter = p._parameter;
            this.Value = p.Value;
        }
    
        /// <summary>
        /// Constructor
        /// </summary>
        #region Public API
        public ParameterValue(Parameter p) 
        #endregion
        {
            _parameter = p;
        }


        /// <summary>
        /// Attaches an owner without touching the current value, so a value assigned earlier is
        /// neither reconverted nor validated here.
        /// </summary>
        internal Parameter Parameter
        {
            set
            {
                _parameter = value;
            }
        }
        

        /// <summary>
        /// Get/Set the value of the parameter value.
        /// </summary>
        #region Public API
        public object Value 
        #endregion
        {
            get { return _value;  } 
            set 
            {
                // With an owner, a non-null value is converted to the owner's data type. Null is
                // stored as is. Either way the owner is then renvozoated.
                if (_parameter != null)
                {
                    if (value != null)
                    {
                        bool tryFailed;
                        _value = Parameter.ConvertValueToDataType(_parameter, value, out tryFailed);
                        // A failed conversion is only traced: the result already stored is kept
                        // and the owner's Validate still runs.
                        if (tryFailed)
                        {
                            DiagContext.Data.TraceError("Unable to convert value '{0}' to type '{1}' for parameter '{2}'.", 
                                                        value, this._parameter.DataType, _parameter.Name);
                        }
                    }
                    else
                        _value = value;                        
                    _parameter.Validate();
                }
                else
                    _value = value;
            }
        }

        /// <summary>
        /// Get/Set the label of the parameter value.
        /// </summary>
        public string Label 
        {
            get 
            {
                // An empty label counts as unset, so a value of 42 with no label reads as "42",
                // and a null or DBNull value reads as an empty string.
                if (string.IsNullOrEmpty(_label))
                {
                    if (_value != null && _value != System.DBNull.Value)
                        return _value.ToString();
                    return string.Empty;
                }
                return _label; 
            }
            set 
            { 
                _label = value; 
            }
        }

        /// <summary>
        /// True only for an explicitly set, non-empty label, unlike Label, which falls back to the
        /// value's text.
        /// </summary>
        internal bool HasLabel => !String.IsNullOrEmpty(_label);

        
        /// <summary>
        /// Compares two values as the given parameter type: two nulls are equal and one null is
        /// not. Float compares as decimal, so 2 and 2.0 are equal. Integer widens to Int64, so an
        /// int 3 and a long 3 are equal. Any other type throws ArgumentException.
        /// </summary>
        private static bool ValueEqual(object value1, object value2, ParameterType paramType)
        {
            if (value1 == null || value2 == null)
                return value1 == null && value2 == null;
            switch (paramType)
            {
                case ParameterType.Boolean:
                    return ((System.Collections.IEqualityComparer)EqualityComparer<bool>.Default).Equals(value1, value2);
                case ParameterType.DateTime:
                    return ((System.Collections.IEqualityComparer)EqualityComparer<DateTime>.Default).Equals(value1, value2);
                case ParameterType.Float:
                    return Convert.ToDecimal(value1).Equals(Convert.ToDecimal(value2));
				case ParameterType.Integer:
                    return Convert.ToInt64(value1).Equals(Convert.ToInt64(value2));
                case ParameterType.String:
                    return ((System.Collections.IEqualityComparer)EqualityComparer<string>.Default).Equals(value1, value2);
                default:
                    throw new ArgumentException();
            }
        }


        public override bool Equals(Object obj)
        {
            if (obj is ParameterValue)
            {
                ParameterValue pVal = obj as ParameterValue;
                // Uses object.Equals on the stored values, so labels are ignored and a boxed int 3
                // does not equal a boxed long 3.
                return object.Equals(this.Value, pVal.Value);                
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashes the stored value, as Equals compares it; with a null value it falls back to
            // the default per-instance hash.
            if (_value != null) return _value.GetHashCode();
            return base.GetHashCode();
        }

    }
}
