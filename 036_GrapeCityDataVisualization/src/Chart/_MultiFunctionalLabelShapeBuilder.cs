/*
 * Chooses the label shape class from the option's shape type and copies the option's text and
 * background styles onto it.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MultiFunctionalLabelShapeBuilder
    {
        /// <summary>
        /// The option must be non-null because its shape is read first.
        /// </summary>
        public static ILabelShapePrototype _build(IDataLabelContent content, IMultiFunctionalDataLabelOption option)
        {
            switch (option.shape)
            {
                // Rectangles become bubble labels, and the junction layouter builder is given the
                // new label.
                case DataLabelShapeType.rectangle:
                    {
                        var label = new _BubbleLabel(content.text);
                        label.textStyle = option.textStyle;
                        label.backgroundStyle = option.style;
                        label.junctionLayouter = _MultiFunctionalJunctionLayouterBuilder._build(option, label);
                        return label;
                    }
                // Ellipse labels get no junction layouter assigned here.
                case DataLabelShapeType.ellipse:
                    {
                        var label = new _BalloonLabel(content.text);
                        label.textStyle = option.textStyle;
                        label.backgroundStyle = option.style;
                        return label;
                    }
                // Every other shape type, including values not named in the switch, becomes a
                // plain label shape with a junction layouter.
                default:
                    {
                        var label = new _LabelShape(content.text);
                        label.textStyle = option.textStyle;
                        label.backgroundStyle = option.style;
                        label.junctionLayouter = _MultiFunctionalJunctionLayouterBuilder._build(option, label);
                        return label;
                    }
            }
        }
    }
}
