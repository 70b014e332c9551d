/*
 * A data label frame for a general chart point, passing the point view and optional
 * connecting-line style option to its base.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <skip/> <internal/>
    public class GeneralPointDataLabelFrame : _PointDataLabelFrame<ILabelShapePrototype>
    {
        public GeneralPointDataLabelFrame(IPointView pointView, GrapeCity.DataVisualization.Options.IStyleOption lineOpion) :
            base(pointView, lineOpion) {

        }
    }
}
