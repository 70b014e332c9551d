namespace DataVisualization.models
{
    using DataVisualization.core;
    /**
	 * 维度对象类
	 */
    internal abstract class _Dimension
    {
        private int ___index;
        private MultiType ___value;

        /**
		 * 包含
		 * @param item 数据项
		 * @returns 是否包含
		 */
        public abstract bool _contains(object item);

        /**
		 * 构造函数，初始化新的维度对象类实例
		 * @param value 值
		 * @param index 符号索引
		 */
        public _Dimension(MultiType value, int index)
        {
            // The value and the index are fixed at construction; subclasses decide membership only
            // through _contains.
            ___value = value;
            ___index = index;
        }

        /**
		 * 返回序号
		 * @returns 返回序号
		 */
        public int _index()
        {
            return ___index;
        }

        /**
		 * 返回值
		 * @returns 返回值
		 */
        public MultiType _value()
        {
            return ___value;
        }
    }
}
