/*
 * Checks a parameter's current value or values against its valid values. ValidateParameterContext
 * only carries the parameter. SimpleParameterValidator.Validate records its result in fields that
 * IsValid, ValidationState and ErrorMessage read back, so those properties mean something only
 * after Validate has run. A single value is matched by data type against each valid value, and
 * multi-value parameters go through MultiValueValidate, which requires every selected value to
 * match a valid value or the select-all value. A missing or empty valid-values list makes any
 * value valid.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.ReportParameters
{
	/// <summary>   Context, used for validation of parameters. </summary>
	internal class ValidateParameterContext
	{
		private Parameter _parameter;

		public ValidateParameterContext(Parameter parameter)
		{
			_parameter = parameter;
		}

		/// <summary>   Gets the parameter to validate. </summary>
		public Parameter Parameter
		{
			get { return _parameter; }
		}
	}

	/// <summary>   Simple parameter validator. </summary>
	internal class SimpleParameterValidator : IParameterValidator
	{
		/// <summary>
		/// This starts as the not-validated message, which ErrorMessage reports until Validate
		/// replaces it.
		/// </summary>
		private string _errorMessage = GrapeCity.QuaveRen.Rendering.Properties.Resources.ParameterNotValidated;

		private bool _valid = false;

		private ParameterValidationError _validationState;

		/// <summary>
		/// This early exit leaves _errorMessage and _validationState as they were, so ErrorMessage
		/// keeps returning the earlier message.
		/// </summary>
		public void Validate(ValidateParameterContext ctx)
		{
			// Cannot validate when the dynamic values are unavailable
			if (ctx.Parameter.State == ParameterState.DynamicValuesUnavailable ||
				ctx.Parameter.State == ParameterState.HasOutstandingDependencies)
			{
				_valid = false;
				return;
			}

			_errorMessage = string.Empty;
			_validationState = ParameterValidationError.NoErrors;
			// A missing or empty valid-values list places no restriction on the value.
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

			Parameter p = ctx.Parameter;

			// Special handling for Nullable params so that an empty string is not considered valid
			if (p.CurrentValue == null || p.CurrentValue == System.DBNull.Value)
			{
				if (ctx.Parameter.Nullable)
				{
					_valid = true;
					return;
				}
			}

			ParameterType dt = ctx.Parameter.DataType;
			foreach (ParameterValue pv in ctx.Parameter.ValidValues)
			{
				// A null valid value matches only a missing current value, and it is skipped when
				// a current value is present.
				if (pv == null || pv.Value == null || pv.Value == System.DBNull.Value)
				{
					if (p.CurrentValue != null && p.CurrentValue != System.DBNull.Value)
					{
						continue;
					}

					_valid = true;
					return;
				}

				// A missing current value cannot match any non-null valid value, so it fails
				// unless a null entry is found.
				if (p.CurrentValue != null && p.CurrentValue != System.DBNull.Value)
				{
					try
					{
						switch (dt)
						{
							// Strings are compared by their ToString text, case-sensitively. The
							// other types convert both sides before comparing.
							case ParameterType.String:
								if (pv.Value.ToString() == p.CurrentValue.ToString())
								{
									// On a match, the parameter takes the valid value's label
									// whenever the two labels differ under a case-sensitive
									// invariant comparison.
									if (string.Compare(pv.Label, p.Label, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
									{
										p.Label = pv.Label;
									}

									_valid = true;
									return;
								}

								break;
							case ParameterType.DateTime:
								if (Convert.ToDateTime(pv.Value) == Convert.ToDateTime(p.CurrentValue))
								{
									if (string.Compare(pv.Label, p.Label, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
									{
										p.Label = pv.Label;
									}

									_valid = true;
									return;
								}

								break;
							case ParameterType.Boolean:
								if (Convert.ToBoolean(pv.Value) == Convert.ToBoolean(p.CurrentValue))
								{
									if (string.Compare(pv.Label, p.Label, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
									{
										p.Label = pv.Label;
									}

									_valid = true;
									return;
								}

								break;
							case ParameterType.Float:
								// The tolerance is relative to the valid value. For example, 100
								// matches 100.0009, because the difference 0.0009 is at most
								// 0.001, but 100 does not match 100.002, and a valid value of 0
								// matches only exactly 0.
								if (Math.Abs(Convert.ToDouble(pv.Value) - Convert.ToDouble(p.CurrentValue)) <= (Math.Abs(Convert.ToDouble(pv.Value)) * 0.00001))
								{
									if (string.Compare(pv.Label, p.Label, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
									{
										p.Label = pv.Label;
									}

									_valid = true;
									return;
								}

								break;
							case ParameterType.Integer:
								if (Convert.ToInt64(pv.Value) == Convert.ToInt64(p.CurrentValue))
								{
									if (string.Compare(pv.Label, p.Label, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
									{
										p.Label = pv.Label;
									}

									_valid = true;
									return;
								}

								break;
						}
					}
					catch (FormatException)
					{
						// Values that cannot be converted are skipped
					}
				}
			}

			// This is reached only when no valid value matched.
			_valid = false;
			_errorMessage = GrapeCity.QuaveRen.Rendering.Properties.Resources.ParameterValueIsNotValid;
			_validationState = ParameterValidationError.ParameterValueIsNotValid;
		}

		private void MultiValueValidate(Parameter parameter)
		{
			// An empty selection on a multi-value parameter always fails with the null-value
			// error.
			if (parameter.Values.Count == 0)
			{
				_valid = false;
				_errorMessage = GrapeCity.QuaveRen.Rendering.Properties.Resources.NullValueAssignedToNonNullableParameter;
				_validationState = ParameterValidationError.NullValueAssignedToNonNullableParameter;
				return;
			}

			_errorMessage = string.Empty;
			_validationState = ParameterValidationError.NoErrors;
			ParameterType dt = parameter.DataType;
			foreach (ParameterValue p in parameter.Values)
			{
				// _valid is reset for each selected value, and any value that fails returns at
				// once with the not-valid error.
				_valid = false;
				var validValues = parameter.ValidValues.Cast<ParameterValue>();
				// The select-all value counts as one more valid value.
				if (parameter.SelectAllValue != null)
				{
					validValues = validValues.Concat(new[] { parameter.SelectAllValue });
				}

				foreach (var v in validValues)
				{
					if (v == null || v.Value == null || v.Value == DBNull.Value)
					{
						if (p != null && p.Value != null && p.Value != DBNull.Value)
						{
							continue;
						}

						_valid = true;
						break;
					}

					if (p != null && p.Value != null && p.Value != DBNull.Value)
					{
						try
						{
						switch (dt)
						{
							case ParameterType.String:
								if (v.Value.ToString() == p.Value.ToString())
								{
									_valid = true;
								}

								break;
							case ParameterType.DateTime:
								if (Convert.ToDateTime(v.Value) == Convert.ToDateTime(p.Value))
								{
									_valid = true;
								}

								break;
							case ParameterType.Boolean:
								if (Convert.ToBoolean(v.Value) == Convert.ToBoolean(p.Value))
								{
									_valid = true;
								}

								break;
							case ParameterType.Float:
								// Unlike the single-value path, floats are compared exactly here.
								if (Convert.ToDouble(v.Value) == Convert.ToDouble(p.Value))
								{
									_valid = true;
								}

								break;
							case ParameterType.Integer:
								if (Convert.ToInt64(v.Value) == Convert.ToInt64(p.Value))
								{
									_valid = true;
								}

								break;
						}
						}
						catch (FormatException)
						{
							// Values that cannot be converted are skipped
						}

						// The first match stops the inner loop and copies the valid value's label
						// onto the selected value when the labels differ.
						if (_valid)
						{
							if (string.Compare(v.Label, p.Label, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
							{
								p.Label = v.Label;
							}

							break;
						}
					}
				}

				if (!_valid)
				{
					_valid = false;
					_errorMessage = GrapeCity.QuaveRen.Rendering.Properties.Resources.ParameterValueIsNotValid;
					_validationState = ParameterValidationError.ParameterValueIsNotValid;
					return;
				}
			}
		}

		/// <summary>   Gets a value indicating whether this object is valid. </summary>
		public bool IsValid
		{
			get
			{
				return _valid;
			}
		}

		/// <summary>   Gets the state of the validation. </summary>
		public ParameterValidationError ValidationState
		{
			get { return _validationState; }
		}

		/// <summary>   Gets a value indicating the error message. </summary>
		public string ErrorMessage
		{
			get
			{
				// ErrorMessage is empty whenever the last result was valid, whatever message is
				// stored.
				if (_valid)
				{
					return string.Empty;
				}

				return _errorMessage;
			}
		}
	}
}
