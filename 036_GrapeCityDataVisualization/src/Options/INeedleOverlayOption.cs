/*
 * A line overlay that adds two non-nullable doubles for the needle's shape.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface INeedleOverlayOption
        :ILineOverlayOption,IAnnotationOverlayOption, IOverlayOption, IOption
    {
        //尾部宽度
        double width { get; set; }

        //末端偏移量
        double endOffset { get; set; }
    }
}
