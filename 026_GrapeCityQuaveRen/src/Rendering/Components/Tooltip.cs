/*
 * Tooltip data with an id, a label and a value, set once in the constructor.
 */
namespace GrapeCity.QuaveRen.Rendering.Components
{
	public class Tooltip
	{
		public readonly string Id;

		public readonly string Label;

		public readonly string Value;

		public Tooltip(string id, string label, string value)
		{
			Id = id;
			Label = label;
			Value = value;
		}
	}
}
