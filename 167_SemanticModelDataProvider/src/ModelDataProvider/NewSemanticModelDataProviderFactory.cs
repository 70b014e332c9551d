namespace SemanticModelDataProvider.ModelDataProvider
{
    using QuaveRen.DataModel.SemanticModeling.Extensibility;
    using GrapeCity.QuaveRen.Extensibility.Data;
    using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;
    using Resources;
    using System;
    using IServiceProvider = QuaveRen.DataModel.SemanticModeling.Extensibility.IServiceProvider;

    /// <summary>
    /// A data provider factory class for New Semantic Model
    /// </summary>
    public sealed class NewSemanticModelDataProviderFactory : DataProviderFactory, IDataSourceConnectionProvider
    {
        /// <summary>
        /// The data source connection
        /// </summary>
        private IDataSourceConnectionContext _dataSourceConnectionContext;

        /// <summary>
        /// A method to create a New Semantic Model connection.
        /// </summary>
        /// <returns>A New Semantic Model connection.</returns>
        public override IDbConnection CreateConnection()
        {
            // The service provider comes from DataSourceConnectionContext and may be null if it
            // was never set.
            return new NewSemanticModelConnectionAdapter(this.ServiceProvider);
        }

        /// <summary>
        /// A method to create a New Semantic Model command.
        /// </summary>
        /// <returns>A New Semantic Model command.</returns>
        [Obsolete("This method is not used anymore")]
        public override IDbCommand CreateCommand()
        {
            return new NewSemanticModelCommandAdapter(this.ServiceProvider);
        }

        /// <inheritdoc />
        public IDataSourceConnectionContext DataSourceConnectionContext
        {
            get
            {
                return this._dataSourceConnectionContext;
            }

            set
            {
                // Only contexts that also implement IServiceProvider are accepted, so the cast in
                // ServiceProvider always succeeds.
                if (!(value is IServiceProvider))
                {
                    throw new InvalidOperationException(SemanticModelDataProvider.ConnectionIsNotIServiceProviderMessage);
                }

                this._dataSourceConnectionContext = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IServiceProvider"/> for the provider.
        /// </summary>
        private IServiceProvider ServiceProvider
        {
            get
            {
                return (IServiceProvider)this.DataSourceConnectionContext;
            }
        }
    }
}
