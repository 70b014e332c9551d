/*
 * Copies a swapped-bar alignment label option into a new overlay option. The raw option is set
 * first, then the shared base data-label fields are copied, and finally the alignment-specific
 * fields.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANSwappedBarAlignmentDataLabelOptionCloneMarker : ICloneMaker<IDataLabelOption>
    {
        public static readonly _BELROVANSwappedBarAlignmentDataLabelOptionCloneMarker _belroVanSwappedBarAlignmentDataLabelOptionCloneMarker = new _BELROVANSwappedBarAlignmentDataLabelOptionCloneMarker();

        public IDataLabelOption _cloneOf(IDataLabelOption other)
        {
            var option = new _BELROVANSwappedBarAlignmentDataLabelOverlayOption(null, null);
            {
                option._setOption( other.option() );
                // The cast throws InvalidCastException when other does not implement the
                // swapped-bar alignment interface.
                this._copy( (IGCESSwappedBarAlignmentDataLabelOption)other, option );
            }
            return option;
        }

        void _copy( IGCESSwappedBarAlignmentDataLabelOption source, IGCESSwappedBarAlignmentDataLabelOption target )
        {
            _DataLabelOptionCloneMaker._dataLabelOptionCloneMaker._copy(source,target);
            {
                target.offset = source.offset;
                target.angle = source.angle;
                target.shape = source.shape;
                target.hAlign = source.hAlign;
                target.vAlign = source.vAlign;
                // Only the connecting line style goes through a clone maker, and a null style
                // stays null; the other fields are assigned straight across.
                target.connectingLineStyle = source.connectingLineStyle != null ? _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf( source.connectingLineStyle ) : null;
            }
        }
    }
}
