/*
 * Represents one value of a single field and tests whether a record falls under it.
 */
namespace DataVisualization.models
{
    using DataVisualization.core;
    using System.Linq;
    /**
	 * 字段维度对象类
	 */
    internal class _FieldDimension : _Dimension
    {
        private _FieldDefinition ___fieldDefinition;

        /**
		 * 构造函数，初始化新的字段维度对象类实例
		 * @param field 字段定义
		 * @param value 值
		 * @param index 序号索引
		 */
        public _FieldDimension(_FieldDefinition field, MultiType value, int index) : base(value, index)
        {
            ___fieldDefinition = field;
        }

        /**
		 * 包含
		 * @param item 数据项
		 * @returns 是否包含
		 */
        public override bool _contains(object item)
        {
            // The record is wrapped in a one-item list so that the field's own item extraction
            // yields that record's value.
            MultiType fieldValue = ___fieldDefinition._field()._toItem(new object[] { item }.ToList());
            // Dates are matched by their valueOf results, so two separate DateTime objects for the
            // same instant count as equal; any other pairing falls to the MultiType == operator.
            if (fieldValue != null && fieldValue.IsType<DataVisualization.core.DateTime>() && _value().IsType<DataVisualization.core.DateTime>())
            {
                DataVisualization.core.DateTime t0 = fieldValue.GetValue<DataVisualization.core.DateTime>();
                DataVisualization.core.DateTime t1 = _value().GetValue<DataVisualization.core.DateTime>();
                return t0.valueOf() == t1.valueOf();
            }
            else
            {
                return _value() == fieldValue;
            }
        }
    }
}
