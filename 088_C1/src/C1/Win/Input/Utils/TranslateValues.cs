/*
 * Maps bound data values to and from CheckState using three configurable values, one per state,
 * plus a flag that ties the indeterminate state to DBNull. ToCheckState picks its comparison by
 * the runtime type of the incoming value: DBNull or null, string, bool, or a signed integer.
 * FromCheckState converts the configured value for a state into the requested target type, and
 * falls back to built-in values when that configured value is null. Changing any setting raises
 * PropertyChanged with the property's name.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

using C1.Util.Win;

using C1.Win.Input.Utils;
using C1.Win.Input.Base;

namespace C1.Win.Input.Utils
{
    /// <summary>
    /// Represents an object responsible for translation values between strongly typed ones and CheckState.
    /// </summary>
    [TypeConverter(typeof(TranslateValuesConverter))]
    internal class TranslateValues : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Defaults: Checked is true, Unchecked is false, Indeterminate is true and
        /// IndeterminateIsDbNull is true.
        /// </summary>
        private object _checkedObj = true;
        private object _uncheckedObj = false;
        private object _indeterminateObj = true;
        private bool _indeterminateIsDbNullObj = true;
        #endregion

        #region Public
        /// <summary>
        /// Gets or sets the value that corresponds to the checked state.
        /// </summary>
        [DefaultValue(true), TypeConverter(typeof(StringConverter))]
        public object Checked
        {
            get
            {
                return _checkedObj;
            }
            set
            {
                // Assigning an equal value raises no PropertyChanged.
                if (!object.Equals(_checkedObj, value))
                {
                    _checkedObj = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value that corresponds to the unchecked state.
        /// </summary>
        [DefaultValue(false), TypeConverter(typeof(StringConverter))]
        public object Unchecked
        {
            get
            {
                return _uncheckedObj;
            }
            set
            {
                if (!object.Equals(_uncheckedObj, value))
                {
                    _uncheckedObj = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value that corresponds to the indeterminate state.
        /// </summary>
        [DefaultValue(true), TypeConverter(typeof(StringConverter))]
        public object Indeterminate
        {
            get
            {
                return _indeterminateObj;
            }
            set
            {
                if (!object.Equals(_indeterminateObj, value))
                {
                    _indeterminateObj = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [indeterminate is DbNull].
        /// </summary>
        [DefaultValue(true)]
        public bool IndeterminateIsDbNull
        {
            get
            {
                return _indeterminateIsDbNullObj;
            }
            set
            {
                if (!object.Equals(_indeterminateIsDbNullObj, value))
                {
                    _indeterminateIsDbNullObj = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        #region Translate methods
        internal CheckState ToCheckState(object value, bool allowIndeterminate)
        {
            CheckState returnValue = CheckState.Indeterminate;

            try
            {
                // Null is treated like DBNull, so both follow the same rules.
                Type valueType = value == null || Convert.IsDBNull(value) ? typeof(DBNull) : value.GetType();

                if (valueType == typeof(DBNull))
                {
                    // With IndeterminateIsDbNull on, DBNull always means Indeterminate. Otherwise
                    // the state whose configured value is DBNull is chosen, and if none is, the
                    // result stays Indeterminate.
                    if (IndeterminateIsDbNull)
                    {
                        returnValue = CheckState.Indeterminate;
                    }
                    else if (Convert.IsDBNull(this.Indeterminate))
                    {
                        returnValue = CheckState.Indeterminate;
                    }
                    else if (Convert.IsDBNull(this.Checked))
                    {
                        returnValue = CheckState.Checked;
                    }
                    else if (Convert.IsDBNull(this.Unchecked))
                    {
                        returnValue = CheckState.Unchecked;
                    }
                }
                else if (valueType == typeof(String))
                {
                    // Both checks run in turn and ignore case, so if Checked and Unchecked have
                    // the same text, Unchecked wins. With the defaults, "TRUE" gives Checked,
                    // "false" gives Unchecked and "yes" stays Indeterminate.
                    if (Convert.ToString(value).Equals(Convert.ToString(this.Checked), StringComparison.InvariantCultureIgnoreCase))
                    {
                        returnValue = CheckState.Checked;
                    }
                    if (Convert.ToString(value).Equals(Convert.ToString(this.Unchecked), StringComparison.InvariantCultureIgnoreCase))
                    {
                        returnValue = CheckState.Unchecked;
                    }
                }
                else if (valueType == typeof(Boolean))
                {
                    bool boolValue = Convert.ToBoolean(value);
                    bool parsed;
                    // When Checked is a bool, or a string that bool.TryParse accepts, the value
                    // must equal it; otherwise true alone counts as checked. For example, with
                    // Checked set to "yes", a value of true is Checked, and false falls through to
                    // the Unchecked test below, which follows the same rule.
                    if ((this.Checked is bool ||
                         (this.Checked is string && bool.TryParse((string)this.Checked, out parsed)))
                        ? Convert.ToBoolean(this.Checked) == boolValue
                        : boolValue)
                    {
                        returnValue = CheckState.Checked;
                    }
                    else if ((this.Unchecked is bool ||
                              (this.Unchecked is string && bool.TryParse((string)this.Unchecked, out parsed)))
                             ? Convert.ToBoolean(this.Unchecked) == boolValue
                             : !boolValue)
                    {
                        returnValue = CheckState.Unchecked;
                    }
                }
                else if (valueType == typeof(SByte) || valueType == typeof(Int32) ||
                         valueType == typeof(Int16) || valueType == typeof(Int64))
                {
                    // Signed integer types are narrowed to int. An Int64 outside the int range
                    // throws OverflowException, which the catch absorbs, leaving Indeterminate.
                    // Unsigned and other numeric types match no branch and stay Indeterminate.
                    int intValue = Convert.ToInt32(value);

                    // Only when all three settings are null does 0 mean Unchecked and 1 mean
                    // Checked. Otherwise the settings are converted to int: with the defaults,
                    // true gives 1 and false gives 0, so a value of 5 stays Indeterminate.
                    if (this.Checked == null && this.Unchecked == null && this.Indeterminate == null)
                    {
                        if (intValue == 0)
                        {
                            returnValue = CheckState.Unchecked;
                        }
                        else if (intValue == 1)
                        {
                            returnValue = CheckState.Checked;
                        }
                    }
                    else if (Convert.ToInt32(this.Checked).Equals(intValue))
                    {
                        returnValue = CheckState.Checked;
                    }
                    else if (Convert.ToInt32(this.Unchecked).Equals(intValue))
                    {
                        returnValue = CheckState.Unchecked;
                    }
                }
            }
            catch {}

            // A conversion that throws inside the try block leaves the result at Indeterminate;
            // when indeterminate is not allowed, it becomes Unchecked here.
            if (returnValue == CheckState.Indeterminate && !allowIndeterminate)
            {
                returnValue = CheckState.Unchecked;
            }

            return returnValue;
        }

        /// <summary>
        /// Converts the configured value to the target type, or returns the built-in fallback for
        /// that type when the value is null. Only bool, string and signed integer types are
        /// handled, and any other type yields DBNull. Conversion errors, such as text that is not a
        /// bool requested as bool, are not caught here.
        /// </summary>
        private static Object GetBoolObjectValue(object value, bool checkedValue, string checkedObjectValue, int checkedIntValue, Type type)
        {
            if (value == null)
            {
                if (type == typeof(Boolean))
                {
                    return checkedValue;
                }
                else if (type == typeof(String))
                {
                    return checkedObjectValue;
                }
                else if (type == typeof(SByte) || type == typeof(Int32) || type == typeof(Int16) || type == typeof(Int64))
                {
                    return checkedIntValue;
                }

                return DBNull.Value;
            }
            else if (type == typeof(bool))
            {
                return Convert.ToBoolean(value);
            }
            else if (type == typeof(String))
            {
                return Convert.ToString(value);
            }
            else if (type == typeof(SByte) || type == typeof(Int32) || type == typeof(Int16) || type == typeof(Int64))
            {
                return Convert.ToInt32(value);
            }

            return DBNull.Value;
        }

        internal object FromCheckState(CheckState state, Type type)
        {
            // This check comes first, so the configured Indeterminate value is ignored while the
            // flag is on.
            if (IndeterminateIsDbNull && state == CheckState.Indeterminate)
            {
                return DBNull.Value;
            }

            object checkedObj = state == CheckState.Checked ? Checked :
                                state == CheckState.Unchecked ? Unchecked :
                                Indeterminate;

            // Fallbacks for a null configured value: Checked gives true, "True" or 1; Unchecked
            // gives false, "False" or 0; Indeterminate gives true, an empty string or -1.
            bool checkedBool = state != CheckState.Unchecked;
            string checkedString = state == CheckState.Checked ? bool.TrueString :
                                   state == CheckState.Unchecked ? bool.FalseString :
                                   string.Empty;
            int intValue = state == CheckState.Checked ? 1 :
                           state == CheckState.Unchecked ? 0 :
                           -1;

            // For example, Checked with its default of true and type int returns
            // Convert.ToInt32(true), which is 1.
            return GetBoolObjectValue(checkedObj, checkedBool, checkedString, intValue, type);
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender argument is not forwarded; the event is always raised with this instance
            // as the sender.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters call this without
        /// arguments.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
