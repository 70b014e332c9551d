/*
 * Clones a series style option. _cloneOf copies the raw option and hands off to _copyAttr, which
 * copies the data point style fields through the data point clone maker and then sets the value
 * field, symbols and key directly.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SeriesStyleOptionCloneMarker : ICloneMaker<ISeriesStyleOption>
    {
        public static readonly _SeriesStyleOptionCloneMarker _seriesStyleOptionCloneMarker = new _SeriesStyleOptionCloneMarker();

        public ISeriesStyleOption _cloneOf(ISeriesStyleOption other)
        {
            var res = new _SeriesStyleOption();

            res._setOption(other.option());
            _copyAttr(other, res);

            return res;
        }

        void _copyAttr(ISeriesStyleOption a, IInternalSeriesStyleOption b) {
            _DataPointStyleOptionCloneMaker._dataPointStyleOptionCloneMaker._copyToInternal(a, b);
            
            b._setValueField(a.valueField);
            b._setSymbols(a.symbols);
            b._setKey(a.key);
        }

    }

}
