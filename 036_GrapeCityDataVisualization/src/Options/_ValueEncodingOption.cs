/*
 * Value encoding base whose type is null unless overridden; the JSON element goes straight to the
 * base constructor.
 */
namespace GrapeCity.DataVisualization.Options
{
	public class _ValueEncodingOption : _Option, IValueEncodingOption, IOption
	{
		public virtual string type => null;

		public _ValueEncodingOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null)
			: base(option, strictMode)
		{
		}
	}
}
