using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a &lt;MapColorPaletteRule&gt; element
	/// in Map Visualization Rule.
	/// This class cannot be inherited.
	/// </summary>
	[ToolboxItem(false)]
    public sealed class MapColorPaletteRule : MapColorRule
    {
        /// <summary>
        /// Starts from the Random palette. Parsing the enum name keeps it equal to
        /// PaletteDefaultValue, which the DefaultValue attribute needs.
        /// </summary>
        public MapColorPaletteRule()
        {
            Palette = ExpressionInfo.Parse(MapColorPalette.Random.ToString());
        }

        /// <summary>
        /// Gets or sets the Palette expression.
        /// </summary>
        [ExpressionBaseType(typeof (MapColorPalette))]
        [DefaultValue(PaletteDefaultValue)]
        public ExpressionInfo Palette { get; set; }
        /// <summary>
        /// Has to stay equal to MapColorPalette.Random's name, or the designer will treat the
        /// constructor's value as differing from the default.
        /// </summary>
        public const string PaletteDefaultValue = "Random";
    }
}
