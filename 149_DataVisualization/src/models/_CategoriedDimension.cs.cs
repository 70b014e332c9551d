namespace DataVisualization.models
{
    using DataVisualization.core;
    using System.Linq;
    using System.Collections.Generic;

    /**
	 * 分类维度对象类
	 */
    internal class _CategoriedDimension : _Dimension
    {
        /// <summary>
        /// The dimension matches any item that is held in this list.
        /// </summary>
        private List<object> ___items;

        /**
		 * 构造函数，初始化新的分类维度对象类实例
		 * @param items 数据项列表
		 * @param value 值
		 * @param index 序号索引
		 */
        public _CategoriedDimension(List<object> items, MultiType value, int index) : base(value, index)
        {
            ___items = items;
        }

        public List<object> items => ___items;

        /**
		 * 包含
		 * @param item 数据项
		 * @returns 是否包含
		 */
        public override bool _contains(object item)
        {
            // Contains uses the items' default equality, so a matching item must be the same
            // instance or compare equal.
            return ___items.Contains(item);
        }
    }
}
