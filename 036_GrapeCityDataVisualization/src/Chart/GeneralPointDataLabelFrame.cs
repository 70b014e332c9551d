namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Chart._Internal;
    /// <skip/> <internal/>
    public class GeneralPointDataLabelFrame : _PointDataLabelFrame<ILabelShapePrototype>
    {
        public GeneralPointDataLabelFrame(IPointView pointView, GrapeCity.DataVisualization.Options.IStyleOption lineOpion) :
            base(pointView, lineOpion) {

        }
    }
}
