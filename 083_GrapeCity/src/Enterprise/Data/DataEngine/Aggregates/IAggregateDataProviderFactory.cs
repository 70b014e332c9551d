namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    /// <summary>
    /// Defines the methods required in an aggregate data provider factory. An aggregate data provider factory creates the aggregate data provider.
    /// </summary>
    public interface IAggregateDataProviderFactory
    {
        /// <summary>
        /// Creates an aggregate data provider.
        /// </summary>
        /// <param name="commandText">The command text of the data set.</param>
        /// <returns>A data provider.</returns>
        IAggregateDataProvider GetAggregateProvider(string commandText);
    }
}
