/*
 * Clones a data label option into a new _BELROVANDataLabelOption in three steps: first the raw
 * option, then the fields shared by all data labels through the common clone maker, then the
 * fields specific to this label type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// belrovanDataLabelOptionCloneMarker
    /// </summary>
    public class _BELROVANDataLabelOptionCloneMarker : ICloneMaker<IDataLabelOption>
    {
        public static readonly _BELROVANDataLabelOptionCloneMarker _belrovanDataLabelOptionCloneMarker = new _BELROVANDataLabelOptionCloneMarker();

        public IDataLabelOption _cloneOf(IDataLabelOption other)
        {
            var inst = new _BELROVANDataLabelOption();
            inst._setOption(other.option());
            // The cast goes through object and expects the source to implement
            // IGCESDataLabelOption; any other source makes the cast throw.
            _copy((IGCESDataLabelOption)(object)other, inst);
            return inst; 
        }

        void _copy(IGCESDataLabelOption a, IGCESDataLabelOption b)
        {
            _DataLabelOptionCloneMaker._dataLabelOptionCloneMaker._copy(a, b);
            b.offset = a.offset;
            b.position = a.position;
            // Shape and connecting-line style are cloned through their own clone makers, so the
            // copy shares neither object with the source; null stays null.
            b.shape = a.shape == null ? null : _BELROVANShapeOptionCloneMarker._belrovanShapeOptionCloneMarker._cloneOf(a.shape);
            b.angle = a.angle;
            b.xPlacement = a.xPlacement;
            b.yPlacement = a.yPlacement;
            b.connectingLineType = a.connectingLineType;
            b.connectingLineStyle = a.connectingLineStyle == null ? null : _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(a.connectingLineStyle);
        }
    }
}
