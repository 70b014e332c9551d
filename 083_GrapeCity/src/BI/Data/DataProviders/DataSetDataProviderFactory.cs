using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
{
    using GrapeCity.BI.Data.DataProviders.DataSet;

    /// <summary>
    /// Represents the implementation of the <see cref="T:GrapeCity.QuaveRen.Extensibility.Data.DataProviderFactory" /> class for dataset data 
    /// source used in ad-hoc scenarios.
    /// </summary>
    /// <remarks>The implementation returns instances of <see cref="T:GrapeCity.BI.Data.DataProviders.DataSet.DataSetConnection" /> 
    /// as the implementation of the <see cref="T:GrapeCity.QuaveRen.Extensibility.Data.IDbConnection" /> interface.</remarks>
    internal sealed class DataSetDataProviderFactory : DataProviderFactory
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSetDataProviderFactory"/> class.
        /// </summary>
        public DataSetDataProviderFactory() : base()
		{
		}

        /// <summary>
        /// Creates and returns an instance of the <see cref="IDbCommand"/> interface.
        /// </summary>
        /// <returns>A data provider specific implementation of the <see cref="IDbCommand"/> interface.</returns>
        public override IDbCommand CreateCommand()
		{
			// Each call builds a new, unopened connection just to obtain a command bound to it.
			return new DataSetConnection().CreateCommand();
		}

        /// <summary>
        /// Creates and returns an instance of the <see cref="IDbConnection" /> interface.
        /// </summary>
        /// <returns>A data provider specific implementation of the <see cref="IDbConnection" /> interface.</returns>
        public override IDbConnection CreateConnection()
		{
			// Each call returns a new connection; the factory holds no state.
			return new DataSetConnection();
		}
	}
}
