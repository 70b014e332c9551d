using System.ComponentModel;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a color rule for the <see cref="Map"/> object.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class MapColorPaletteRule : MapColorRule
	{
		/// <summary>
		/// Sets the color palette for the <see cref="MapColorPaletteRule"/>.
		/// </summary>
		public const string PaletteDefaultValue = "Random";

		/// <summary>
		/// Initializes a new instance of the <see cref="MapColorPaletteRule"/> class.
		/// </summary>
		public MapColorPaletteRule() => Palette = ExpressionInfo.Parse(MapColorPalette.Random.ToString());

		/// <summary>
		/// Defines the color palette for the <see cref="MapColorPaletteRule"/>.
		/// </summary>
		[DefaultValue(PaletteDefaultValue)]
		[ExpressionBaseType(typeof(MapColorPalette))]
		public ExpressionInfo Palette { get; set; }
	}
}
