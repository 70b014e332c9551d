/*
 * Converts a JSON value into an animation option. Null and false give no option, true gives one
 * with default settings, an object is applied onto a new option, and any other kind reports an
 * invalid-type error.
 */
namespace GrapeCity.DataVisualization.Options {
	using System.Text.Json;
	using GrapeCity.DataVisualization.Chart;

	public class _AnimationOptionConverter : _BaseOptionConverter<IAnimationOption>
	{
		public _AnimationOptionConverter(bool strictMode) : base(strictMode) {}


		public override IAnimationOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (_ValueTypeUtility.isNull(json))
			{
				return null;
			}

			if (_ValueTypeUtility.isBoolean(json))
			{
				if (_ValueTypeUtility.toBoolean(json))
				{
					return new _AnimationOption(null, settings.strictMode);
				}
				else 
				{
					return null;
				}
			}
			else if (_ValueTypeUtility.isDictionary(json))
			{
				// Strict mode here comes from the settings, not from the flag passed to this
				// converter's constructor.
				return _conversionHelper.convertObject<_AnimationOption>(new _AnimationOption(null, settings.strictMode), json, settings);
			}
			else 
			{
				_processError(json, settings, ErrorCode.optionValueTypeIsInvalid);
				return null;
			}
		}
	}
}
