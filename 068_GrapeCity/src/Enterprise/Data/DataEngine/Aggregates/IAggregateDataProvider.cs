/*
 * A factory picks a provider by command text; the provider maps field names to aggregate
 * functions.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    public interface IAggregateDataProvider
    {
        AggregateFunction GetAggregateFunction(string fieldName);
    }

    public interface IAggregateDataProviderFactory
    {
        IAggregateDataProvider GetAggregateProvider(string commandText);
    }
}
