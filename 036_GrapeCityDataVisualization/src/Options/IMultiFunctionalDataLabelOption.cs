/*
 * Data label that adds position, placement, offset, absolute and relative angles, a shape and a
 * connecting-line style. Unlike IPlotConfigTextOption, its offset is a string and its position is
 * non-nullable.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IMultiFunctionalDataLabelOption
        : IDataLabelOption, IOption
    {
        AnnotationPosition position { get; set; }

        Placement placement { get; set; }


        string offset { get; set; }


        double? angle { get; set; }

        double? relativeAngle { get; set; }

        DataLabelShapeType? shape { get; set; }
        
        //tracker引导线样式
        IStyleOption connectingLineStyle { get; set; }
    }
}
