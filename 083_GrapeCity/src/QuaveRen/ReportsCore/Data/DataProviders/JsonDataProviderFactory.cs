namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    using GrapeCity.QuaveRen.Extensibility;
    using GrapeCity.QuaveRen.Extensibility.Data;

    /// <summary>
    /// Represents the Json data provider that supports Json files, URLs, web services as data sources and REST APIs as commands.
    /// </summary>
    internal class JsonDataProviderFactory : DataProviderFactory, IResourceLocatorEnabled
    {
        private ResourceLocator _resourceLocator;

        /// <summary>
        /// Creates an instance of the <see cref="IDbCommand" />.
        /// </summary>
        /// <returns>The <see cref="IDbCommand" />.</returns>
        public override IDbCommand CreateCommand()
        {
            return this.CreateConnection().CreateCommand();
        }

        /// <summary>
        /// Creates an instance of the <see cref="IDbConnection" />.
        /// </summary>
        /// <returns>The <see cref="IDbConnection" />.</returns>
        public override IDbConnection CreateConnection()
        {
            return new Data.DataProviders.Json.JsonConnection(this._resourceLocator);
        }

        /// <summary>
        /// Sets the resource locator.
        /// </summary>
        /// <param name="resourceLocator">The <see cref="ResourceLocator"/>.</param>
        public void SetResourceLocator(ResourceLocator resourceLocator)
        {
            this._resourceLocator = resourceLocator;
        }
    }
}
