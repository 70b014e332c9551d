/*
 * Adds get/set pairs for text placement to the data-label pairs it inherits. Offset is a plain
 * double, so it always has a value, while position, max width and angle are nullable and may be
 * left null.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IInternalPlotConfigTextOption : IInternalDataLabelOption, IOption
    {
        TextPosition? _getPosition();
        void _setPosition(TextPosition? value);
        Placement _getPlacement();
        void _setPlacement(Placement value);
        double _getOffset();
        void _setOffset(double value);
        LinePosition _getLinePosition();
        void _setLinePosition(LinePosition value);
        double? _getMaxWidth();
        void _setMaxWidth(double? value);
        double? _getAngle();
        void _setAngle(double? value);
        IStyleOption _getConnectingLine();
        void _setConnectingLine(IStyleOption value);
    }
}
