/*
 * Value encoding for a single numeric transaction field. Its identifier is the field's data field
 * name and its label is the field's label, both read fresh on each call with no caching. Two
 * definitions are equal when the base comparison passes and their transaction fields are equal by
 * the field's own equalsWith.
 */
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>交易stock值编码定义</summary>
    public class _TransactionStockValueEncodingDefinition : _ValueEncodingDefinition, ITransactionStockValueEncodingDefinition
    {
        ///<summary>交易stock值编码定义</summary>
        ///<param name="plotDefinition">绘图定义</param>
        ///<param name="transactionFieldDefinition">交易字段定义</param>
        ///<param name="excludeNulls">是否排除空值</param>
        public _TransactionStockValueEncodingDefinition(IPlotDefinition plotDefinition, INumberDataFieldDefinition transactionFieldDefinition, bool excludeNulls)
            : base(plotDefinition, excludeNulls, null)
        {
            // _getIdentifier and _getLabel read through this property directly, so both rely on it
            // having been set.
            _transactionDataFieldDefinition = transactionFieldDefinition;
        }

        ///<summary>交易字段定义</summary>
        public INumberDataFieldDefinition _transactionDataFieldDefinition { get; private set; }

        public override string _getIdentifier()
        {
            return _transactionDataFieldDefinition._dataField._name;
        }

        public override string _getLabel()
        {
            return _transactionDataFieldDefinition._label;
        }

        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }
            // The base comparison is checked before the type test, so a base mismatch rejects the
            // match first.
            if (!base.equalsWith(definition))
            {
                return false;
            }
            // Definitions of any other kind return false even when the base comparison passed.
            if (definition is ITransactionStockValueEncodingDefinition)
            {
                var _definition = definition as ITransactionStockValueEncodingDefinition;
                if (_definition == null)
                {
                    return false;
                }
                return _transactionDataFieldDefinition.equalsWith(_definition._transactionDataFieldDefinition);
            }
            return false;
        }
    }
}
