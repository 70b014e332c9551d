/*
 * Supplies an axis site for when there is nothing to place: a fixed non-ordinal range of -0.5 to
 * 0.5 centred on zero, an empty name, no data type, a NaN value count and no labels.
 */
namespace DataVisualization.models
{
    using DataVisualization.core;
    internal class _EmptySiteModel : ISiteModel
    {
        public double _padding;

        public _EmptySiteModel(double padding = 0)
        {
            _padding = padding;
        }

        public bool isOrdinal { get => false; set { } }

        public string name => "";

        public double min => -0.5;

        public double max => 0.5;

        public DataType? dataType => null;

        public double valueCount => double.NaN;

        /**
         * 返回指定坐标点的标签字符串
         * @param value 坐标点数据
         * @param format 格式化字符串
         * @returns 返回字符串
         */
        public string labelFromValue(object value, string format)
        {
            return null;
        }
    }
}
