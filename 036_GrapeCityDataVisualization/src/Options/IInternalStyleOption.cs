/*
 * Declares get/set pairs for basic fill and stroke style; they match the six IStyleOption
 * properties one to one, including the single nullable double used for stroke width.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IInternalStyleOption : IOption
    {
        double? _getFillOpacity();
        void _setFillOpacity(double? value);
        double? _getStrokeOpacity();
        void _setStrokeOpacity(double? value);
        IColorOption _getStroke();
        void _setStroke(IColorOption value);
        double? _getStrokeWidth();
        void _setStrokeWidth(double? value);
        string _getStrokeDasharray();
        void _setStrokeDasharray(string value);
        IColorOption _getFill();
        void _setFill(IColorOption value);
    }
}
