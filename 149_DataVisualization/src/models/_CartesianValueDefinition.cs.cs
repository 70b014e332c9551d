namespace DataVisualization.models
{
    using DataVisualization.core;
    using System.Collections.Generic;
    /// <summary>
    /// Base value definition for Cartesian charts; subclasses override the name, label and
    /// conversions, while this class only holds the dimension.
    /// </summary>
    internal class _CartesianValueDefinition : IValueDefinition
    {
        private _DimensionDefinition ___dimensionDefinition;

        public _CartesianValueDefinition(_DimensionDefinition dimensionDefinition)
        {
            ___dimensionDefinition = dimensionDefinition;
        }

        /// <summary>
        /// Set from the value encoding's excludeNulls: records whose value is null give no point.
        /// </summary>
        public bool _excludeNulls;

        public virtual string name => null;

        /// <summary>
        /// Whether the record holds no value for this definition; only field-based values can.
        /// </summary>
        public virtual bool _isNull(object item)
        {
            return false;
        }

        /// <summary>
        /// The records this value makes points from: all of them, or, when nulls are excluded,
        /// those whose value is not null.
        /// </summary>
        public List<object> _items(List<object> items)
        {
            return _excludeNulls ? items.FindAll(item => !_isNull(item)) : items;
        }

        public virtual string _label()
        {
            return null;
        }

        /**
		 * 获取维度定义
		 * @returns 返回维度定义
		 */
        public virtual _DimensionDefinition _dimensionDefinition()
        {
            return ___dimensionDefinition;
        }

        /**
		 * 转换为MultiType类型
		 * @param items 数据项
		 * @returns 返回MultiType类型
		 */
        public virtual MultiType _toItem(List<object> items)
        {
            return new MultiType(null);
        }

        /**
		 * 转换为值
		 * @param items 数据项
		 * @returns 返回值
		 */
        public virtual double? _toValue(List<object> items)
        {
            // The default value is 0, unlike the single-field override, which gives NaN for
            // missing data.
            return 0;
        }
    }
}
