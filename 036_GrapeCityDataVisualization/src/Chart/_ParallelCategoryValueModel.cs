/*
 * Holds one parallel-plot category: its raw key, its display label and a data field, all fixed at
 * construction, plus an index that _updateIndex can change later. The category plot model sorts a
 * series' points by that index.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 平行坐标分类数据
    /// </summary>
    public class _ParallelCategoryValueModel : IParallelCategoryValueModel
    {
        private readonly DataValueType value;

        private readonly string label;

        private readonly IDataFieldDefinition dataFieldDefintion;

        /// <summary>
        /// The index is not readonly, unlike the other fields, so the position can be reassigned
        /// after construction. Points that reference this object then sort by the new value.
        /// </summary>
        private int index;

        /// <summary>
        /// 构造函数
        /// </summary>
        public _ParallelCategoryValueModel(DataValueType value, string label, IDataFieldDefinition dataFieldDefintion, int index)
        {
            this.value = value;
            this.label = label;
            this.dataFieldDefintion = dataFieldDefintion;
            this.index = index;
        }
        /// <summary>
        /// 获取值
        /// </summary>
        public DataValueType _getValue()
        {
            return this.value;
        }

        /// <summary>
        /// 获取显示的标签
        /// </summary>
        public string _getLabel()
        {
            return this.label;
        }

        public IDataFieldDefinition _getDataFieldDefinition()
        {
            return this.dataFieldDefintion;
        }

        /// <summary>
        /// 获取index,该值可能会根据需要发生变化
        /// </summary>
        public int _getIndex()
        {
            return this.index;
        }

        /// <summary>
        /// 更新值
        /// </summary>
        public void _updateIndex(int index)
        {
            this.index = index;
        }
    }
}
