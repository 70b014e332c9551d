using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _InnerRadiusValidator {
	/// </summary>
	public class _InnerRadiusValidator : _BaseValidator<double?>
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		public _InnerRadiusValidator(bool strictMode) : base(strictMode)
		{ }

		/// <summary>
		/// validate
		/// </summary>
		/// <param name="value">value</param>
		/// <param name="propName">propName</param>
		/// <param name="instance">instance</param>
		/// <returns></returns>
		public override double? validate(double? value, string propName, object instance)
		{
			if (value.HasValue && !Functions.isNaN(value) && 0 <= value && value <= 1)
			{
				return value;
			}

			//option invalid
			_processError(value, propName, instance, ErrorCode.Validation_OptionInvalid);

			return null;
		}
	}
}
