namespace DataVisualization.models
{
    using DataVisualization.core;
    /**
	 * 散列图数据键构造器构造类
	 */
    internal class _PointDataKeyBuilder
    {
        /// <summary>
        /// Keys are read from point values by index, so every indexed point must have a non-null
        /// value.
        /// </summary>
        private _CartesianPoint[] __points;

        /**
		 * 构造函数，初始化新的散列图数据键构造器实例类
		 * @param points 散列图数据点列表
		 */
        public _PointDataKeyBuilder(_CartesianPoint[] points)
        {
            __points = points;
        }

        /**
		 * 数据键构建
		 * @param index 绘图区域数据项序号
		 * @returns 返回数据键
		 */
        public double _keyGenerator(double index)
        {
            // The index is truncated to int, so 2.7 reads point 2; a null value throws here.
            return __points[(int)index].value.Value;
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
