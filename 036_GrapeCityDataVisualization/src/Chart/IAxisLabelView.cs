/*
 * Axis label view that is both a label view and a label model. It keeps a settable text angle,
 * text location, rotated rectangle and auto overflow. It measures itself within a suggested size,
 * lays itself out in a rectangle, and checks whether it can wrap under a layout policy.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisLabelView : ILabelView, IAxisLabelModel
    {
        IAxisView _getAxisView();
        DataValueType _value { get; }
        string label { get; }

        /// <summary>
        /// The angle is nullable, so callers must handle an unset angle.
        /// </summary>
        double? _getTextAngle();
        void _setTextAngle(double? value);

        IPoint _getTextLocation();
        void _setTextLocation(IPoint value);

        _RectangleShape _getRotatedRectangle();
        void _setRotatedRectangle(_RectangleShape value);

        ITextView _textView();

        IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);

        void _layout(IRender render, IRectangle rectangle, IRenderContext context);

        bool _canLabelWrap(IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize suggestedSize);

        TextOverflow? _getAutoOverflow();

        void _setAutoOverflow(TextOverflow? value);

        TextOverflow _textOverflow();
        void _applyConditionFormattingRule(IConditionalFormattingRule rule);
    }
}
