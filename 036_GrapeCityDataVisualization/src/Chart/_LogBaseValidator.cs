using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _LogBaseValidator {
	/// </summary>
	public class _LogBaseValidator : _BaseValidator<double?>
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		public _LogBaseValidator(bool strictMode) : base(strictMode)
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
			if (value.HasValue && !Functions.isNaN(value) && !(value <= 0 && value.HasValue) && value != 1)
			{
				return value;
			}

			//option invalid
			this._processError(value, propName, instance, ErrorCode.Validation_LogBaseInvalid);

			return null;
		}
	}
}
