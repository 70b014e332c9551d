/*
 * Deep-copies a swapped-bar floating data label option. _cloneOf builds a fresh option and carries
 * over the wrapped option(), then copies the shared data label fields, both padding values and a
 * separate clone of the connecting line style.
 */
using GrapeCity.DataVisualization.Options;


namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANSwappedBarFloatingDataLabelOptionCloneMarker : ICloneMaker<IDataLabelOption>
    {
        /// <summary>
        /// Shared instance that the floating data label definition returns from
        /// dataLabelCloneMarker.
        /// </summary>
        public static readonly _BELROVANSwappedBarFloatingDataLabelOptionCloneMarker _belroVanSwappedBarFloatingDataLabelOptionCloneMarker = new _BELROVANSwappedBarFloatingDataLabelOptionCloneMarker();
        public IDataLabelOption _cloneOf(IDataLabelOption other)
        {
            var dest = new _BELROVANSwappedBarFloatingDataLabelOption();

            dest._setOption(other.option());

            _copy(other as IGCESSwappedBarFloatingDataLabelOption, dest);
            return dest;
        }

        private void _copy(IGCESSwappedBarFloatingDataLabelOption src, IGCESSwappedBarFloatingDataLabelOption dest)
        {
            _DataLabelOptionCloneMaker._dataLabelOptionCloneMaker._copy(src, dest);

            dest.minPaddingInside = src.minPaddingInside;

            dest.paddingOutside = src.paddingOutside;

            // A null style stays null; otherwise the copy gets a cloned style instead of the
            // source's object.
            dest.connectingLineStyle = src.connectingLineStyle == null ? null : _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(src.connectingLineStyle);
        }


    }
}
