/*
 * Deep-copies a donut-flipping data label option. The public _cloneOf creates an empty option and
 * copies the shared data label fields through the common clone maker. It then copies the
 * donut-flipping fields and finally sets the wrapped option. One shared instance is exposed
 * statically.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANDonutFlippingDataLabelOptionCloneMarker : ICloneMaker<IDataLabelOption>
    {
        public static readonly GrapeCity.DataVisualization.Chart._BELROVANDonutFlippingDataLabelOptionCloneMarker _belroVanDonutFlippingDataLabelOptionCloneMarker = new _BELROVANDonutFlippingDataLabelOptionCloneMarker();

        public IDataLabelOption _cloneOf(IDataLabelOption other)
        {
            var newOption = new _BELROVANDonutFlippingDataLabelOption(null, null);
            // The explicit cast throws InvalidCastException when other is not an
            // IGCESDonutFlippingDataLabelOption.
            this._cloneOf((IGCESDonutFlippingDataLabelOption)other, newOption);
            newOption._setOption(other.option());
            return newOption;
        }

        private void _cloneOf(IGCESDonutFlippingDataLabelOption source, IGCESDonutFlippingDataLabelOption target)
        {
            _DataLabelOptionCloneMaker._dataLabelOptionCloneMaker._copy(source, target);

            target.shape = source.shape;
            target.position = source.position;
            target.offset = source.offset;
            target.placement = source.placement;
            target.relativeAngle = source.relativeAngle;
            target.angle = source.angle;
            // The connecting line style is cloned, and a null stays null; the other fields are
            // assigned as they are.
            target.connectingLineStyle = source.connectingLineStyle == null ? null : _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(source.connectingLineStyle);
        }
    }
} 
