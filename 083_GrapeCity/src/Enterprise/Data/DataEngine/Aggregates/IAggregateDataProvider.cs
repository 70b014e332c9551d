namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    /// <summary>
    /// Defines the methods required in a data provider. A data provider gets the aggregate function for field.
    /// </summary>
    public interface IAggregateDataProvider
    {
        /// <summary>
        /// Returns AggregateFunction enumeration named for field.
        /// </summary>
        /// <param name="fieldName">The name of the field.</param>
        AggregateFunction GetAggregateFunction(string fieldName);
    }
}
