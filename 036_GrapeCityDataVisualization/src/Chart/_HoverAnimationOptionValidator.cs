using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _HoverAnimationOptionValidator {
	/// </summary>
	public class _HoverAnimationOptionValidator : _BaseValidator<IHoverAnimationOption>
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		public _HoverAnimationOptionValidator(bool strictMode) : base(strictMode)
		{ }

		/// <summary>
		/// validate
		/// </summary>
		/// <param name="value">value</param>
		/// <param name="propName">propName</param>
		/// <param name="instance">instance</param>
		/// <returns></returns>
		public override IHoverAnimationOption validate(IHoverAnimationOption value, string propName, object instance)
		{
			if (value != null && value.duration > 0)
			{
				return value;
			}

			return null;
		}
	}
}
