/*
 * Checks a report parameter's current value, or each of its values, against its list of valid
 * values. The outcome is kept in three fields that IsValid, ValidationState and ErrorMessage
 * expose. Validate handles single values and hands multi-value parameters to MultiValueValidate.
 * Both compare by DataType with a type-specific conversion and, on a match, copy the valid value's
 * label onto the parameter or value. The fields reflect only the most recent Validate call, and
 * IsValid is false before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Properties;
using System.Globalization;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
    internal class SimpleParameterValidator : IParameterValidator
    {
        private bool _valid;
        /// <summary>
        /// Keeps the not-validated message until a Validate call gets past the state check.
        /// </summary>
        private string _errorMessage = Resources.ParameterNotValidated;
        private ParameterValidationError _validationState;
        public void Validate(ValidateParameterContext ctx)
        {
            // For these states only _valid is forced false; the message and error state keep
            // whatever the previous call left.
            switch (ctx.Parameter.State)
            {
                case ParameterState.HasOutputValues:
                case ParameterState.MissingValidValue:
                    _valid = false;
                    return;
            }

            _errorMessage = string.Empty;
            _validationState = ParameterValidationError.NoErrors;

            // Without a valid-values list any value, including null, passes.
            if (ctx.Parameter.ValidValues == null || ctx.Parameter.ValidValues.Count == 0)
            {
                _valid = true;
                return;
            }

            if (ctx.Parameter.MultiValue)
            {
                MultiValueValidate(ctx.Parameter);
                return;
            }

            // Despite its name, this is the parameter itself.
            var currentValue = ctx.Parameter;
            if (currentValue.CurrentValue == null || currentValue.CurrentValue is DBNull)
            {
                // A null value on a non-nullable parameter is not rejected here; it continues to
                // the loop, where only a null entry in ValidValues can accept it.
                if (ctx.Parameter.Nullable)
                {
                    _valid = true;
                    return;
                }
            }

            var paramType = ctx.Parameter.DataType;
            foreach (var paramValue in ctx.Parameter.ValidValues)
            {
                // A null entry accepts only a null current value and is skipped for any other
                // value.
                if (paramValue == null || paramValue.Value == null || paramValue.Value is DBNull)
                {
                    if (currentValue.CurrentValue != null && !(currentValue.CurrentValue is DBNull))
                        continue;
                    _valid = true;
                    return;
                }

                if (currentValue.CurrentValue != null && !(currentValue.CurrentValue is DBNull))
                {
                    // A FormatException marks this entry as no match and moves on to the next
                    // entry; other conversion exceptions reach the caller.
                    try
                    {
                        switch (paramType)
                        {
                            case ParameterType.String:
                                // Strings are compared through ToString; on a match the valid
                                // value's label replaces the parameter's label when the two differ
                                // case-sensitively.
                                if (paramValue.Value.ToString() == currentValue.CurrentValue.ToString())
                                {
                                    if (string.Compare(paramValue.Label, currentValue.Label, false, CultureInfo.InvariantCulture) != 0)
                                    {
                                        currentValue.Label = paramValue.Label;
                                    }
                                    _valid = true;
                                    return;
                                }
                                break;

                            case ParameterType.DateTime:
                                if (Convert.ToDateTime(paramValue.Value) == Convert.ToDateTime(currentValue.CurrentValue))
                                {
                                    if (string.Compare(paramValue.Label, currentValue.Label, false, CultureInfo.InvariantCulture) != 0)
                                    {
                                        currentValue.Label = paramValue.Label;
                                    }
                                    _valid = true;
                                    return;
                                }
                                break;

                            case ParameterType.Boolean:
                                if (Convert.ToBoolean(paramValue.Value) == Convert.ToBoolean(currentValue.CurrentValue))
                                {
                                    if (string.Compare(paramValue.Label, currentValue.Label, false, CultureInfo.InvariantCulture) != 0)
                                    {
                                        currentValue.Label = paramValue.Label;
                                    }
                                    _valid = true;
                                    return;
                                }
                                break;

                            case ParameterType.Float:
                                // The tolerance is relative, 1e-5 of the valid value: a valid
                                // value of 100 accepts 100.0005 (difference 0.0005 ≤ 0.001), while
                                // a valid value of 0 needs an exact 0.
                                if (Math.Abs(Convert.ToDouble(paramValue.Value) - Convert.ToDouble(currentValue.CurrentValue)) <= Math.Abs(Convert.ToDouble(paramValue.Value)) * 0.00001)
                                {
                                    if (string.Compare(paramValue.Label, currentValue.Label, false, CultureInfo.InvariantCulture) != 0)
                                    {
                                        currentValue.Label = paramValue.Label;
                                    }
                                    _valid = true;
                                    return;
                                }
                                break;

                            case ParameterType.Integer:
                                // Convert.ToInt32 rounds fractional numbers, so 2.6 and 3 compare
                                // equal.
                                if (Convert.ToInt32(paramValue.Value) == Convert.ToInt32(currentValue.CurrentValue))
                                {
                                    if (string.Compare(paramValue.Label, currentValue.Label, false, CultureInfo.InvariantCulture) != 0)
                                    {
                                        currentValue.Label = paramValue.Label;
                                    }
                                    _valid = true;
                                    return;
                                }
                                break;
                        }
                    }
                    catch (FormatException) { }
                }
            }
            // Reached when no entry matched, which includes every DataType the switch does not
            // cover.
            _valid = false;
            _errorMessage = Resources.ParameterValueIsNotValid;
            _validationState = ParameterValidationError.ParameterValueIsNotValid;
        }

        private void MultiValueValidate(Parameter parameter)
        {
            // An empty selection is treated as a null assignment, whether or not the parameter is
            // Nullable.
            if (parameter.Values.Count == 0)
            {
                _valid = false;
                _errorMessage = Resources.NullValueAssignedToNonNullableParameter;
                _validationState = ParameterValidationError.NullValueAssignedToNonNullableParameter;
                return;
            }
            _errorMessage = string.Empty;
            _validationState = ParameterValidationError.NoErrors;

            var paramType = parameter.DataType;
            foreach (ParameterValue paramValue in parameter.Values)
            {
                // Reset for each value, because each selected value needs its own match.
                _valid = false;
                // ValidValues is non-empty here because Validate returns earlier otherwise;
                // SelectAllValue, when set, is accepted as one more valid value.
                var validValues = ((System.Collections.IEnumerable)parameter.ValidValues).Cast<ParameterValue>();
                if(parameter.SelectAllValue != null)
                    validValues = validValues.Concat(new[] {parameter.SelectAllValue});
                foreach (var validValue in validValues)
                {
                    if (validValue == null || validValue.Value == null || validValue.Value is DBNull)
                    {
                        if (paramValue != null && paramValue.Value != null && !(paramValue.Value is DBNull))
                            continue;
                        _valid = true;
                        break;
                    }

                    if (paramValue != null && paramValue.Value != null && !(paramValue.Value is DBNull))
                    {
                        switch (paramType)
                        {
                            case ParameterType.String:
                                if (validValue.Value.ToString() == paramValue.Value.ToString()) _valid = true;
                                break;

                            case ParameterType.DateTime:
                                if (Convert.ToDateTime(validValue.Value) == Convert.ToDateTime(paramValue.Value)) _valid = true;
                                break;

                            case ParameterType.Boolean:
                                if (Convert.ToBoolean(validValue.Value) == Convert.ToBoolean(paramValue.Value)) _valid = true;
                                break;

                            case ParameterType.Float:
                                // Unlike the single-value path, floats must match exactly here,
                                // and conversion exceptions are not caught.
                                if (Convert.ToDouble(validValue.Value) == Convert.ToDouble(paramValue.Value)) _valid = true;
                                break;

                            case ParameterType.Integer:
                                if (Convert.ToInt32(validValue.Value) == Convert.ToInt32(paramValue.Value)) _valid = true;
                                break;
                        }
                        // Labels are synced only for non-null matches; a null value matched by a
                        // null entry leaves the inner loop without touching labels.
                        if (_valid)
                        {
                            if (string.Compare(validValue.Label, paramValue.Label, false, CultureInfo.InvariantCulture) != 0)
                            {
                                paramValue.Label = validValue.Label;
                            }
                            break;
                        }
                    }
                }

                // The first unmatched value ends validation with the not-valid error, and the
                // remaining values are not checked.
                if (_valid == false)
                {
                    _valid = false;
                    _errorMessage = Resources.ParameterValueIsNotValid;
                    _validationState = ParameterValidationError.ParameterValueIsNotValid;
                    break;
                }
            }
        }
        public bool IsValid => _valid;

        public ParameterValidationError ValidationState => _validationState;

        /// <summary>
        /// A valid result reports an empty message whatever _errorMessage holds.
        /// </summary>
        public string ErrorMessage => _valid ? string.Empty : _errorMessage;
    }
}
