using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _MergeLegendTypeValidator {
	/// </summary>
	public class _MergeLegendTypeValidator : _BaseValidator<LegendType?>
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		public _MergeLegendTypeValidator(bool strictMode) : base(strictMode)
		{ }

		/// <summary>
		/// validate
		/// </summary>
		/// <param name="value">value</param>
		/// <param name="propName">propName</param>
		/// <param name="instance">instance</param>
		/// <returns></returns>
		public override LegendType? validate(LegendType? value, string propName, object instance)
		{
			if (value != null)
			{
				return value;
			}

			//option invalid
			this._processError(value, propName, instance, ErrorCode.Validation_OptionInvalid);

			return value;
		}
	}
}
