namespace DataVisualization.models
{
    using DataVisualization.core;
    /**
	 * 数据键构造器类
	 */
    internal class __KeyBuilder
    {
        /**
		 * 数据键构建
		 * @param index 绘图区域数据项序号
		 * @returns 返回数据键
		 */
        public double _keyGenerator(double index)
        {
            // Identity mapping: the key and the index are the same number.
            return index;
        }

        /**
		 * 序号索引构建
		 * @param index 数据键
		 * @returns 返回序号索引
		 */
        public double _indexGenerator(double index)
        {
            return index;
        }
    }
}
