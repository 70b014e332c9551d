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

        public virtual string name => null;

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
