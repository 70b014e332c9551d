using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _InterceptValidator {
	/// </summary>
	public class _InterceptValidator : _BaseValidator<double?>
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		public _InterceptValidator(bool strictMode) : base(strictMode)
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
			if (!(value.HasValue))
			{
				return null;
			}
			else if (!Functions.isNaN(value) && value != 0)
			{
				return value;
			}

			//option invalid
			_processError(value, propName, instance, ErrorCode.Validation_OptionInvalid);

			return null;
		}
	}
}
