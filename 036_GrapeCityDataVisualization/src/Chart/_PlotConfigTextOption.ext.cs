/*
 * Clones data label options as plot-config text options. _cloneOf copies the raw option, then
 * _copyToInternal copies the shared data label fields through the data label clone maker and adds
 * the text-specific ones.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotConfigTextOptionCloneMarker : ICloneMaker<IDataLabelOption>
    {
        public static readonly _PlotConfigTextOptionCloneMarker _plotConfigTextOptionCloneMarker = new _PlotConfigTextOptionCloneMarker();

        public IDataLabelOption _cloneOf(IDataLabelOption other)
        {
            var res = new _PlotConfigTextOption();

            res._setOption(other.option());
            // The cast requires the source to be an IPlotConfigTextOption; a plain data label
            // option fails here.
            _copyToInternal((IPlotConfigTextOption)other, res);
            return res;
        }
        public void _copyToInternal(IPlotConfigTextOption from, IInternalPlotConfigTextOption to)
        {
            _DataLabelOptionCloneMaker._dataLabelOptionCloneMaker._copyToInternal(from, to);
            to._setPlacement(from.placement);
            to._setMaxWidth(from.maxWidth);
            to._setPosition(from.position);
            to._setAngle(from.angle);
            to._setOffset(from.offset);
            to._setLinePosition(from.linePosition);
            // The connecting line style is cloned through the style clone maker rather than
            // assigned; null stays null.
            to._setConnectingLine(from.connectingLineStyle == null ? null : _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(from.connectingLineStyle));
        }

    }

}
