/*
 * Deep-copies a multi-functional data label option. It starts from a new overlay option with the
 * source's raw option, then copies the shared data-label fields and the multi-functional fields.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MultiFunctionalDataLabelOptionCloneMarker : ICloneMaker<IDataLabelOption>
    {
        public static readonly _MultiFunctionalDataLabelOptionCloneMarker _multiFunctionalDataLabelOptionCloneMarker = new _MultiFunctionalDataLabelOptionCloneMarker();

        /// <summary>
        /// The source must be an IMultiFunctionalDataLabelOption; any other type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public IDataLabelOption _cloneOf(IDataLabelOption other)
        {
            var result = new _MultiFunctionalDataLabelOverlayOption(null, null);
            result._setOption(other.option());
            this._copy((IMultiFunctionalDataLabelOption)other, result);
            return result;
        }

        void _copy(IMultiFunctionalDataLabelOption source, IMultiFunctionalDataLabelOption target)
        {
            // Base data label fields are copied first. The fields below are assigned directly,
            // except the connecting line style, which gets its own clone, and a null style stays
            // null.
            _DataLabelOptionCloneMaker._dataLabelOptionCloneMaker._copy(source, target);

            target.shape = source.shape;
            target.placement = source.placement;
            target.relativeAngle = source.relativeAngle;
            target.angle = source.angle;
            target.offset = source.offset;
            target.position = source.position;
            target.connectingLineStyle = source.connectingLineStyle == null ? null : _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(source.connectingLineStyle);
        }
    }
}
