/*
 * Declares get/set method pairs for a data point's fill, stroke, symbol and border-radius
 * settings. Opacities, symbol size and symbol stroke width are nullable doubles, so each may be
 * left null, while colors, border radius and stroke width go through option interfaces rather than
 * raw values.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IInternalDataPointStyleOption : IOption
    {
        double? _getFillOpacity();
        void _setFillOpacity(double? value);
        double? _getStrokeOpacity();
        void _setStrokeOpacity(double? value);
        IColorOption _getFill();
        void _setFill(IColorOption value);
        IColorOption _getBackgroundColor();
        void _setBackgroundColor(IColorOption value);
        IColorOption _getStroke();
        void _setStroke(IColorOption value);
        /// <summary>
        /// Stroke width here is a four-sided IStrokeWidthOption, unlike IInternalStyleOption, where
        /// it is a single nullable double.
        /// </summary>
        IStrokeWidthOption _getStrokeWidth();
        void _setStrokeWidth(IStrokeWidthOption value);
        string _getStrokeDasharray();
        void _setStrokeDasharray(string value);
        string _getSymbolShape();
        void _setSymbolShape(string value);
        double? _getSymbolOpacity();
        void _setSymbolOpacity(double? value);
        double? _getSymbolStrokeOpacity();
        void _setSymbolStrokeOpacity(double? value);
        IColorOption _getSymbolFill();
        void _setSymbolFill(IColorOption value);
        IColorOption _getSymbolStroke();
        void _setSymbolStroke(IColorOption value);
        double? _getSymbolStrokeWidth();
        void _setSymbolStrokeWidth(double? value);
        string _getSymbolStrokeDasharray();
        void _setSymbolStrokeDasharray(string value);
        double? _getSymbolSize();
        void _setSymbolSize(double? value);
        IBorderRadiusOption _getBorderRadius();
        void _setBorderRadius(IBorderRadiusOption value);
    }
}
