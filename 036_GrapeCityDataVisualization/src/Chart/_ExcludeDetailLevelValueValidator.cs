/*
 * Replaces one configured DetailLevel value with a fallback. validate passes every other value
 * through unchanged. When it meets the excluded value, it reports Validation_OptionInvalid and
 * returns the default instead.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _ExcludeDetailLevelValueValidator {
	/// </summary>
	public class _ExcludeDetailLevelValueValidator : _BaseValidator<DetailLevel>
	{
		private readonly DetailLevel _defaultValue;
		private readonly DetailLevel _excludeValue;
		public _ExcludeDetailLevelValueValidator(bool strictMode, DetailLevel defaultValue, DetailLevel excludeValue) :
			base(strictMode)
		{
			this._defaultValue = defaultValue;
			this._excludeValue = excludeValue;
		}

		public override DetailLevel validate(DetailLevel value, string propName, object instance)
		{
			if (value == this._excludeValue)
			{
				// The error carries the enum member's name as text rather than the raw enum value.
				this._processError<string>(_NativeExtension._enumValueToString(value, typeof(DetailLevel)), propName, instance, ErrorCode.Validation_OptionInvalid);
				return this._defaultValue;
			}

			return value;
		}
	}
}
