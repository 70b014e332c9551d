/*
 * Holds optional fill, stroke, font and text settings as an IStyle, where a null property means
 * that setting is not given.
 */
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Every property starts as null, so a new instance specifies nothing until a caller or the
	/// clone maker assigns values.
	/// </summary>
	public class _Style : IStyle
	{
		public double? fillOpacity { get; set; } = null;
		public IColor fill { get; set; } = null;

		public double? strokeOpacity { get; set; } = null;
		public IColor stroke { get; set; } = null;
		public double? strokeWidth { get; set; } = null;
		public string strokeDasharray { get; set; } = null;
		public bool? scalingStroke { get; set; } = null;

		public string fontSize { get; set; } = null;
		public string fontFamily { get; set; } = null;
		public string fontWeight { get; set; } = null;
		public FontStyle? fontStyle { get; set; } = null;

		public double? textOpacity { get; set; } = null;
		public string textFill { get; set; } = null;
		public bool? textOverline { get; set; } = null;
		public bool? textLineThrough { get; set; } = null;
		public bool? textUnderline { get; set; } = null;
		public TextWritingMode? textWritingMode { get; set; } = null;
	}
}
