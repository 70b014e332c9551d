/*
 * Checks a report parameter's current value, or each of its selected values, against the
 * parameter's list of valid values. Validate records the outcome in three fields, which IsValid,
 * ValidationState and ErrorMessage expose. A single value is compared after converting both sides
 * to the parameter's data type. For a multi-value parameter, every selected value must match a
 * valid value or the select-all value. On a match, the label of the matching valid value is copied
 * onto the parameter or onto the selected value.
 */
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  internal class ParameterValidator : IParameterValidator
  {
    private bool _isValid;
    private ParameterValidationError _validationState;
    /// <summary>
    /// This message remains until Validate runs past its early state check. IsValid starts false,
    /// so ErrorMessage shows this message before any validation.
    /// </summary>
    private string _errorMessage = GrapeCity.QuaveRen.Rendering.Properties.Resources.ParameterNotValidated;

    public void Validate(ParameterValidationContext ctx)
    {
      ParameterState state = ctx.Parameter.State;
      // These states mark the parameter invalid but leave the message and error state from any
      // earlier call, or the initial message, untouched.
      if (state == ParameterState.DynamicValuesUnavailable || state == ParameterState.HasOutstandingDependencies)
      {
        this._isValid = false;
        return;
      }
      this._errorMessage = string.Empty;
      this._validationState = ParameterValidationError.NoErrors;
      // Without a valid-values list, any value is accepted.
      if (ctx.Parameter.ValidValues == null || ctx.Parameter.ValidValues.Count == 0)
      {
        this._isValid = true;
        return;
      }
      // ValidValues is known to be non-empty from here on.
      if (ctx.Parameter.MultiValue)
      {
        this.ValidateMultiValue(ctx.Parameter);
        return;
      }
      Parameter parameter = ctx.Parameter;
      // A null or DBNull value on a non-nullable parameter falls through to the loop, where only a
      // null entry in ValidValues can accept it.
      if (parameter.CurrentValue == null || parameter.CurrentValue is DBNull)
      {
        if (ctx.Parameter.Nullable)
        {
          this._isValid = true;
          return;
        }
      }
      ParameterType parameterType = ctx.Parameter.DataType;
      foreach (ParameterValue current in ctx.Parameter.ValidValues)
      {
        // A null entry matches only a null current value; a non-null current value skips it.
        if (current == null || current.Value == null || current.Value is DBNull)
        {
          if (parameter.CurrentValue != null && !(parameter.CurrentValue is DBNull))
            continue;
          this._isValid = true;
          return;
        }
        // When the current value is null and the entry is not, nothing is compared and the loop
        // moves to the next entry.
        if (parameter.CurrentValue != null && !(parameter.CurrentValue is DBNull))
        {
          // A FormatException from a conversion counts as no match for this entry only. Other
          // conversion exceptions, such as InvalidCastException or OverflowException, leave the
          // method.
          try
          {
            bool matches = false;
            switch (parameterType)
            {
              case ParameterType.Boolean:
                matches = Convert.ToBoolean(current.Value) == Convert.ToBoolean(parameter.CurrentValue);
                break;
              case ParameterType.DateTime:
                matches = Convert.ToDateTime(current.Value) == Convert.ToDateTime(parameter.CurrentValue);
                break;
              case ParameterType.Float:
                // Matches within a relative tolerance of 1E-05 of the valid value's magnitude. For
                // example, valid 100.0 and current 100.0009 differ by 0.0009, which is within
                // 0.001, so they match. A valid value of 0 accepts only an exact 0.
                matches = Math.Abs(Convert.ToDouble(current.Value) - Convert.ToDouble(parameter.CurrentValue)) <= Math.Abs(Convert.ToDouble(current.Value)) * 1E-05;
                break;
              case ParameterType.Integer:
                matches = Convert.ToInt32(current.Value) == Convert.ToInt32(parameter.CurrentValue);
                break;
              case ParameterType.String:
                matches = current.Value.ToString() == parameter.CurrentValue.ToString();
                break;
            }
            if (matches)
            {
              // Case-sensitive comparison, so a label differing only in case is also replaced by
              // the valid value's label.
              if (string.Compare(current.Label, parameter.Label, false, CultureInfo.InvariantCulture) != 0)
              {
                parameter.Label = current.Label;
              }
              this._isValid = true;
              return;
            }
          }
          catch (FormatException)
          {
          }
        }
      }
      // Reached only when no entry matched, including a null value on a non-nullable parameter
      // when no null entry exists.
      this._isValid = false;
      this._errorMessage = GrapeCity.QuaveRen.Rendering.Properties.Resources.ParameterValueIsNotValid;
      this._validationState = ParameterValidationError.ParameterValueIsNotValid;
    }

    private void ValidateMultiValue(Parameter parameter)
    {
      // An empty selection is reported as a null value assigned to a non-nullable parameter.
      if (parameter.Values.Count == 0)
      {
        this._isValid = false;
        this._errorMessage = GrapeCity.QuaveRen.Rendering.Properties.Resources.NullValueAssignedToNonNullableParameter;
        this._validationState = ParameterValidationError.NullValueAssignedToNonNullableParameter;
      }
      else
      {
        this._errorMessage = string.Empty;
        this._validationState = ParameterValidationError.NoErrors;
        ParameterType parameterType = parameter.DataType;
        foreach (ParameterValue parameterValue1 in parameter.Values)
        {
          // Reset for each selected value. The loop stops at the first value that fails, so
          // _isValid ends true only if every value matched.
          this._isValid = false;
          // The candidate list is rebuilt for each selected value, with the select-all value added
          // at the end when one is set.
          IEnumerable<ParameterValue> source = parameter.ValidValues.Cast<ParameterValue>();
          if (parameter.SelectAllValue != null)
            source = source.Concat((IEnumerable<ParameterValue>) new ParameterValue[1]
            {
              parameter.SelectAllValue
            });
          foreach (ParameterValue parameterValue2 in (IEnumerable<ParameterValue>) source)
          {
            // A null candidate accepts only a null selected value and ends the search for it.
            if (parameterValue2 == null || parameterValue2.Value == null || parameterValue2.Value is DBNull)
            {
              if (parameterValue1 != null && parameterValue1.Value != null && !(parameterValue1.Value is DBNull))
                continue;
              this._isValid = true;
              break;
            }
            if (parameterValue1 != null && parameterValue1.Value != null && !(parameterValue1.Value is DBNull))
            {
              try
              {
              // The breaks inside the cases leave only the switch. Float uses exact equality here,
              // not the tolerance used for single values.
              switch (parameterType)
              {
                case ParameterType.Boolean:
                  if (Convert.ToBoolean(parameterValue2.Value) == Convert.ToBoolean(parameterValue1.Value))
                  {
                    this._isValid = true;
                    break;
                  }
                  break;
                case ParameterType.DateTime:
                  if (Convert.ToDateTime(parameterValue2.Value) == Convert.ToDateTime(parameterValue1.Value))
                  {
                    this._isValid = true;
                    break;
                  }
                  break;
                case ParameterType.Float:
                  if (Convert.ToDouble(parameterValue2.Value) == Convert.ToDouble(parameterValue1.Value))
                  {
                    this._isValid = true;
                    break;
                  }
                  break;
                case ParameterType.Integer:
                  if (Convert.ToInt32(parameterValue2.Value) == Convert.ToInt32(parameterValue1.Value))
                  {
                    this._isValid = true;
                    break;
                  }
                  break;
                case ParameterType.String:
                  if (parameterValue2.Value.ToString() == parameterValue1.Value.ToString())
                  {
                    this._isValid = true;
                    break;
                  }
                  break;
              }
              }
              catch (FormatException)
              {
              }
              // On a match, the selected value takes the candidate's label if it differs, and the
              // candidate search stops.
              if (this._isValid)
              {
                if (string.Compare(parameterValue2.Label, parameterValue1.Label, false, CultureInfo.InvariantCulture) != 0)
                {
                  parameterValue1.Label = parameterValue2.Label;
                  break;
                }
                break;
              }
            }
          }
          // The first unmatched value ends the outer loop, so values after it are neither checked
          // nor relabelled.
          if (!this._isValid)
          {
            this._isValid = false;
            this._errorMessage = GrapeCity.QuaveRen.Rendering.Properties.Resources.ParameterValueIsNotValid;
            this._validationState = ParameterValidationError.ParameterValueIsNotValid;
            break;
          }
        }
      }
    }

    public bool IsValid
    {
      get
      {
        return this._isValid;
      }
    }

    public ParameterValidationError ValidationState
    {
      get
      {
        return this._validationState;
      }
    }

    public string ErrorMessage
    {
      get
      {
        // A valid result always reports an empty message, whatever message is stored.
        if (this._isValid)
          return string.Empty;
        return this._errorMessage;
      }
    }
  }
}
