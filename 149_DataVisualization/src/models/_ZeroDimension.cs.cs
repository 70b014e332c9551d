namespace DataVisualization.models
{
    using DataVisualization.core;
    /**
	 * 零维度对象类
	 */
    internal class _ZeroDimension : _Dimension
    {
        /**
		 * 构造函数，初始化新的零维度对象类实例
		 */
        public _ZeroDimension() : base(new MultiType(0), 0)
        {
        }

        /**
		 * 包含
		 * @param item 数据项
		 * @returns 是否包含
		 */
        public override bool _contains(object item)
        {
            // Every item belongs to the zero dimension, so it acts as a single catch-all group.
            return true;
        }
    }
}
