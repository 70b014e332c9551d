/*
 * Holds one series of a Cartesian plot: its group, optional detail value, point list and resolved
 * series style, plus queries over them. The value definition comes from the group, the index from
 * the plot's series list, and the null checks from the points' values.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 笛卡尔坐标系系列数据模型
    /// </summary>
    public partial class _CartesianSeriesDataModel : _SeriesDataModel, ICartesianSeriesDataModel
    {
        ICartesianGroupDataModel _group_Field;
        IDetailValue _detailValue_Field;

        private int? _index_Field;
        private List<ICartesianPointDataModel> _points_Field;
        private readonly ISeriesStyleOption _seriesStyle_Field;

        public override List<IPointDataModel> _points()
        {
            // Returns the same points typed as the base IPointDataModel list, for callers that
            // work with the base class.
            return points().asArray<IPointDataModel>();
        }

        /// <summary>
        /// 返回点
        /// </summary>
        public List<ICartesianPointDataModel> points()
        {
            return _points_Field;
        }

        /// <summary>
        /// 返回绘图区
        /// </summary>
        public new ICartesianPlotDataModel plot()
        {
            // Returns null when the base plot is not a Cartesian plot.
            return _plot() is ICartesianPlotDataModel ? (ICartesianPlotDataModel)_plot() : null;
        }

        /// <summary>
        /// 返回值编码定义
        /// </summary>
        public IValueEncodingDefinition _valueDefinition()
        {
            // Reads the group's y value definition, so the group must already be set; the series
            // style lookup relies on this.
            return _group()._yValueDefinition();
        }

        /// <summary>
        /// 返回次级数据
        /// </summary>
        public IDetailValue _detailValue()
        {
            return _detailValue_Field;
        }

        /// <summary>
        /// 返回组数据模型
        /// </summary>
        public ICartesianGroupDataModel _group()
        {
            return _group_Field;
        }

        /// <summary>
        /// 返回次级数据
        /// </summary>
        public DataValueType _detail()
        {
            // A series without a detail value has a null detail key.
            if (_detailValue_Field != null)
            {
                return _detailValue_Field._key();
            }

            return null;
        }

        /// <summary>
        /// 返回索引
        /// </summary>
        public int _index()
        {
            // The index is found once by reference equality in the plot's series list and then
            // cached, so a later reorder is not seen. If this series is not in the list, the field
            // stays empty and Value throws InvalidOperationException.
            if (_index_Field == null)
            {
                var seriesList = plot()._seriesList();
                for (int i = 0; i < seriesList.Count; i++)
                {
                    if (seriesList[i] == this)
                    {
                        _index_Field = i;
                        break;
                    }
                }
            }

            return _index_Field.Value;
        }

        /// <summary>
        /// 检查数据 是否全部为null
        /// </summary>
        public bool _isNulls()
        {
            // An empty series counts as all nulls and returns true.
            foreach (var point in points())
            {
                if (point._value() != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检查数据 是否包含null
        /// </summary>
        public bool _containsNull()
        {
            // An empty series returns false, the opposite of _isNulls on empty input.
            foreach (var point in points())
            {
                if (point._value() == null)
                {
                    return true;
                }
            }

            return false;
        }

        public ISeriesStyleOption _seriesStyle()
        {
            return _seriesStyle_Field;
        }
    }

}
