/*
 * Builds a Cartesian series from its plot, group, detail value and data slices, and resolves its
 * per-series style so that it can override plot-wide settings.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 笛卡尔坐标系系列数据模型
    /// </summary>
    public partial class _CartesianSeriesDataModel
    {
        /// <summary>
        /// 初始化一个<see cref="_CartesianSeriesDataModel"/>类的新实例。 
        /// </summary>
        public _CartesianSeriesDataModel(ICartesianPlotDataModel plot, ICartesianGroupDataModel group, IDetailValue detailValue, IDataSlices dataSlices)
            : base(plot, dataSlices)
        {
            _group_Field = group;
            _detailValue_Field = detailValue;
            // This must run after the two assignments above, because _findSeriesStyle calls
            // _valueDefinition() and _detailValue(), which read these fields.
            _seriesStyle_Field = _findSeriesStyle(plot._definition()._plotConfigOption.seriesStyles);
            _points_Field = new List<ICartesianPointDataModel>();
        }

        protected ISeriesStyleOption _findSeriesStyle(List<ISeriesStyleOption> seriesStyleOptions)
        {
            foreach (var option in seriesStyleOptions)
            {
                // The first option whose valueField equals the group's y value identifier and
                // whose key matches the detail key by _OptionUtility's comparison is used. Without
                // a value definition or a detail value, nothing matches and the method returns
                // null.
                if (_valueDefinition() != null && (_valueDefinition()._getIdentifier() == option.valueField) && (_detailValue() != null) && (_OptionUtility._isDataEqualsConfigData(_detailValue()._key(), option.key)))
                {
                    return _SeriesStyleOptionCloneMarker._seriesStyleOptionCloneMarker._cloneOf(option);
                }
            }

            return null;
        }

        /// <summary>
        /// This stays null until _setGradientColorScale is called.
        /// </summary>
        ILinearGradientColorScale _gradientColorScale;
        public ILinearGradientColorScale _getGradientColorScale()
        {
            return _gradientColorScale;
        }

        public void _setGradientColorScale(ILinearGradientColorScale value)
        {
            _gradientColorScale = value;
        }

        public bool? _symbols()
        {
            // The plot-wide value is the default, and a non-null series value overrides it. For
            // example, plot true with series false gives false, and plot true with series null
            // keeps true.
            var value = _plot()._definition()._plotConfigOption.symbols;
            var seriesStyle = _seriesStyle();
            if (seriesStyle != null)
            {
                if (seriesStyle.symbols != null)
                {
                    value = seriesStyle.symbols;
                }
            }
            return value;
        }
    }
}
