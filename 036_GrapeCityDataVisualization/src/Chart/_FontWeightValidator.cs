/*
 * Normalizes a font-weight string. A number that maps to a FontWeight member comes back as that
 * member's name, and any other number from 100 to 900 comes back as given. A non-numeric string is
 * kept only when it converts to a FontWeight. A trailing match of [1-9]*00 is cut off before
 * parsing, and that cut decides whether the reported error carries the parsed number or the
 * string. Failures are reported as Validation_OptionInvalid and return null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _FontWeightValidator {
	/// </summary>
	public class _FontWeightValidator : _BaseValidator<string>
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		public _FontWeightValidator(bool strictMode) : base(strictMode)
		{ }

		/// <summary>
		/// validate
		/// </summary>
		/// <param name="value">value</param>
		/// <param name="propName">propName</param>
		/// <param name="instance">instance</param>
		/// <returns></returns>
		public override string validate(string value, string propName, object instance)
		{
			if (value == null)
			{
				return null;
			}

			bool shouldThrowError = false;
			var result = StringExtension.match(value, new RegExp(("[1-9]*00$"), ""));
			if (result != null)
			{
				value = StringExtension.substring(value, 0, result.index);
				shouldThrowError = true;
			}

			double weight = Functions.parseFloat(value);
			if (!Functions.isNaN(weight))
			{
				int? result1 = _AnyTypeExtension._toEnumValueOrNull(weight, typeof(FontWeight));
				if (result1 != null)
				{
					return _NativeExtension._enumValueToString(result1.Value, typeof(FontWeight));
				}
				else if (100 <= weight && weight <= 900)
				{
					// For example, "550" has no trailing 00 and parses to 550. If no FontWeight
					// has that value, it falls in this range and is returned as "550".
					return value;
				}
			}
			else if (_AnyTypeExtension._toEnumValueOrNull(value, typeof(FontWeight)) != null)
			{
				return value;
			}

			if (shouldThrowError)
			{
				this._processError(weight, propName, instance, ErrorCode.Validation_OptionInvalid);
			}
			else
			{
				this._processError(value, propName, instance, ErrorCode.Validation_OptionInvalid);
			}

			return null;
		}
	}
}
