/*
 * Checks whether a parameter's current value or values appear in its list of valid values and
 * keeps the outcome in IsValid, ValidationState and ErrorMessage, which start as not valid with a
 * not-validated message. Validate handles single values itself and passes multi-value parameters
 * to MultiValueValidate. Both paths compare by the parameter's data type, let null or DBNull
 * entries match only a null selection, and copy a matching entry's label onto the parameter or the
 * selected value. The result fields persist between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	#region Helper types
	/// <summary>
	/// Carries the parameter being validated into Validate.
	/// </summary>
	internal class ValidateParameterContext
	{
		private Parameter _parameter;

		public ValidateParameterContext(Parameter parameter)
		{
			this._parameter = parameter;			
		}

		public Parameter Parameter { get { return _parameter; } }
	}
	#endregion

	internal class SimpleParameterValidator : IParameterValidator
	{
		/// <summary>
		/// Stays until a run clears it and is returned only while IsValid is false.
		/// </summary>
		private string _errorMessage = DdrResources.GetString(DdrResources.ResourceKey.ParameterNotValidated);
		private bool _valid = false;
		private ParameterValidationError _validationState = ParameterValidationError.NoErrors;

		public void Validate(ValidateParameterContext ctx)
		{
            // While the parameter waits on dependencies or dynamic values, it is reported invalid,
            // but the message and state from the previous run are left as they were.
            if (ctx.Parameter.State == ParameterState.DynamicValuesUnavailable || ctx.Parameter.State == ParameterState.HasOutstandingDependencies)
            {
                this._valid = false;
                return;
            }
			_errorMessage = string.Empty;
			_validationState = ParameterValidationError.NoErrors;
			// With no list of valid values, any value is accepted.
			if ((ctx.Parameter.ValidValues == null) || (ctx.Parameter.ValidValues.Count == 0))
			{
				_valid = true;
				return;
			}
			if (ctx.Parameter.MultiValue)
			{
				MultiValueValidate(ctx.Parameter);
				return;
			}
			Parameter p = ctx.Parameter;			
			// A null or DBNull value passes at once only for a nullable parameter; otherwise it
			// falls through and passes only if the list holds a null entry.
			if ((p.CurrentValue == null) || (p.CurrentValue is System.DBNull))
				if (ctx.Parameter.Nullable)
				{
					this._valid = true;
					return;
				}
			ParameterType pType = ctx.Parameter.DataType;
			// Entries are scanned in order and the first match wins; its label replaces the
			// parameter's label when the two differ under a case-sensitive comparison.
			foreach (ParameterValue pVal in ctx.Parameter.ValidValues)
			{
				// A null entry matches only a null current value; when the current value is real,
				// the entry is skipped.
				if ((pVal == null) || (pVal.Value == null) || (pVal.Value is System.DBNull)) 
				{
					if ((p.CurrentValue != null) && (!(p.CurrentValue is System.DBNull)))
					{
						continue;
					}
					this._valid = true;
					return;
				}
				if ((p.CurrentValue != null) && (!(p.CurrentValue is System.DBNull)))
				{
					// A value that cannot be parsed for the type raises FormatException, which
					// skips only that entry; other conversion exceptions are not caught.
					try
					{
						switch (pType)
						{
							case ParameterType.String :
									if (pVal.Value.ToString() == p.CurrentValue.ToString())
									{
										if (string.Compare(pVal.Label, p.Label, false, CultureInfo.InvariantCulture) != 0) p.Label = pVal.Label;
										_valid = true;
										return;
									}
								break;
							case ParameterType.DateTime :
									if (Convert.ToDateTime(pVal.Value) == Convert.ToDateTime(p.CurrentValue))
									{
										if (string.Compare(pVal.Label, p.Label, false, CultureInfo.InvariantCulture) != 0)  p.Label = pVal.Label; 
										_valid = true;
										return;
									}
								break;
							case ParameterType.Boolean :
									if (Convert.ToBoolean(pVal.Value) == Convert.ToBoolean(p.CurrentValue))
									{
										if (string.Compare(pVal.Label, p.Label, false, CultureInfo.InvariantCulture) != 0)  p.Label = pVal.Label; 
										_valid = true;
										return;
									}
								break;
							case ParameterType.Float :
									// Float uses a tolerance of 1e-5 relative to the valid value:
									// for a valid 100.0, a current 100.0005 differs by 0.0005,
									// which is within 0.001 and matches; a valid 0 needs an exact
									// 0.
									if (Math.Abs(Convert.ToDouble(pVal.Value) - Convert.ToDouble(p.CurrentValue)) <= Math.Abs(Convert.ToDouble(pVal.Value)) * 1e-5)
									{
										if (string.Compare(pVal.Label, p.Label, false, CultureInfo.InvariantCulture) != 0)  p.Label = pVal.Label; 
										_valid = true;
										return;
									}
								break;
							case ParameterType.Integer :
									// Convert.ToInt32 rounds fractional values, so a double 2.6
									// matches 3.
									if (Convert.ToInt32(pVal.Value) == Convert.ToInt32(p.CurrentValue))
									{
										if (string.Compare(pVal.Label, p.Label, false, CultureInfo.InvariantCulture) != 0)  p.Label = pVal.Label; 
										_valid = true;
										return;
									}
								break;
						}
					}
					catch (FormatException) {}
				}
			}
			// Reached when no entry matched, including a null value on a non-nullable parameter
			// whose list has no null entry.
			_valid = false;
			_errorMessage = DdrResources.GetString(DdrResources.ResourceKey.ParameterValueIsNotValid);
			_validationState = ParameterValidationError.ParameterValueIsNotValid;
			return;	
		}

		private void MultiValueValidate(Parameter parameter)
		{
			// An empty selection is rejected with the null-value message whether or not the
			// parameter is nullable.
			if (parameter.Values.Count == 0)
			{
				_valid = false;
				_errorMessage = DdrResources.GetString(DdrResources.ResourceKey.NullValueAssignedToNonNullableParameter);
				_validationState = ParameterValidationError.ParameterValueIsNotValid;
				return;
			}
			
			_errorMessage = string.Empty;
			_validationState = ParameterValidationError.NoErrors;
			ParameterType pType = parameter.DataType;
			IEnumerable<ParameterValue> validValues;
			// Every selected value must match some entry. The first unmatched value ends the run
			// with the not-valid message; if all values match, _valid stays true from the last
			// match.
			foreach (ParameterValue pVal in parameter.Values)
			{
				_valid = false;
				validValues = parameter.ValidValues.Cast<ParameterValue>();
				// The select-all value counts as one more valid entry after the list.
				if (parameter.SelectAllValue != null)
				{
					validValues = validValues.Concat(new[] {parameter.SelectAllValue});
				}
				foreach (ParameterValue p in validValues)
				{
					if ((p == null) || (p.Value == null) || (p.Value is System.DBNull))
					{
						if ((pVal != null) && (pVal.Value != null) && (!(pVal.Value is System.DBNull)))
						{
							continue;
						}
						_valid = true;
						break;
					}
					if ((pVal != null) && (pVal.Value != null) && (!(pVal.Value is System.DBNull)))
					{
						// Unlike the single-value path, conversion exceptions are not caught here.
						switch (pType)
						{
							case ParameterType.String:
								if (p.Value.ToString() == pVal.Value.ToString())
									_valid = true;
								else {}
								break;
							case ParameterType.DateTime:
								if (System.Convert.ToDateTime(p.Value) == System.Convert.ToDateTime(pVal.Value))
									_valid = true;
								else {}
								break;
							case ParameterType.Boolean:
								if (System.Convert.ToBoolean(p.Value) == System.Convert.ToBoolean(pVal.Value))
									_valid = true;
								else {}
								break;
							case ParameterType.Float:
								// Float is compared exactly here, so 100.0005 does not match 100.0
								// as it would for a single value.
								if (System.Convert.ToDouble(p.Value) == System.Convert.ToDouble(pVal.Value))
									_valid = true;
								else {}
								break;
							case ParameterType.Integer:
								if (System.Convert.ToInt32(p.Value) == System.Convert.ToInt32(pVal.Value))
									_valid = true;
								break;
						}
						if (_valid)
						{
							// On a match, the entry's label is copied onto the selected value when
							// the two differ, and the search for this value stops.
							if (string.Compare(p.Label, pVal.Label, false, CultureInfo.InvariantCulture) == 0) break;
							pVal.Label = p.Label;
							break;
						}
					}
				}
				if (!_valid)
				{
					_valid = false;
					_errorMessage = DdrResources.GetString(DdrResources.ResourceKey.ParameterValueIsNotValid);
					_validationState = ParameterValidationError.ParameterValueIsNotValid;
					return;
				}
			}
		}
		public bool IsValid { get { return _valid; } }
        public ParameterValidationError ValidationState { get { return _validationState; } }
        public string ErrorMessage 
		{
			get
			{
				// A valid result always reports an empty message, whatever _errorMessage holds.
				if (_valid) return string.Empty;
				return _errorMessage;
			}
		}
	}
}
