/*
 * A value encoding that also names the numeric field definition for transactions.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITransactionStockValueEncodingDefinition : IValueEncodingDefinition
    {
        INumberDataFieldDefinition _transactionDataFieldDefinition { get; }
    }
}
