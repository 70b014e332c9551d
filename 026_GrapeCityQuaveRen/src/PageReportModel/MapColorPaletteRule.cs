/*
 * A color rule whose Palette expression starts as the name of MapColorPalette.Random, the same
 * value as the PaletteDefaultValue constant.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    public sealed class MapColorPaletteRule : MapColorRule
    {
        public const string PaletteDefaultValue = "Random";

        public MapColorPaletteRule()
            : base()
        {
            Palette = ExpressionInfo.Parse(MapColorPalette.Random.ToString());
        }

        [ExpressionBaseType(typeof(MapColorPalette))]
        [DefaultValue(PaletteDefaultValue)]
        public ExpressionInfo Palette { get; set; }
    }
}
