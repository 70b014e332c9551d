namespace SemanticModelDataProvider.ModelDataProvider
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using GrapeCity.QuaveRen.Extensibility;
    using GrapeCity.QuaveRen.Extensibility.Data;
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
    using ModelResolvers;
    using QuaveRen.DataModel.SemanticModeling;
    using QuaveRen.DataModel.SemanticModeling.Extensibility;
    using QuaveRen.DataModel.SemanticProvider.Data;
    using QuaveRen.DataModel.SemanticProvider.Extensibility;
    using Query;
    using Resources;
    using IServiceProvider = QuaveRen.DataModel.SemanticModeling.Extensibility.IServiceProvider;

    /// <summary>
    /// The adapter class to adapt the behaviors of the IDbConnection interface beteen GrapeCity and New Semantic Model
    /// </summary>
    public sealed class NewSemanticModelConnectionAdapter : IDbConnection, IExtension, IAggregateDataProviderFactory
    {
        /// <summary>
        /// The Service provider used to pass the Model Resolver over
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// The Model Resolver
        /// </summary>
        private readonly ISemanticModelResolver _semanticModelResolver;

        /// <summary>
        /// The localized name of the connection.
        /// </summary>
        private readonly string _localizedName;

        /// <summary>
        /// New Semantic Model connection.
        /// </summary>
        private SemanticConnection _semanticConnection;

        /// <summary>
        /// The semantic model from the ctor connection string
        /// </summary>
        private SemanticModelDefinition _modelDefinition;

        /// <summary>
        /// The connection string value.
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewSemanticModelConnectionAdapter" /> class.
        /// </summary>
        /// <param name="serviceProvider">
        /// An interface providing access to user-provided auxiliary services used to determine the model class type.
        /// </param>
        internal NewSemanticModelConnectionAdapter(IServiceProvider serviceProvider)
        {
            if (serviceProvider != null)
            {
                // A resolver from the service provider takes precedence, and the file resolver is
                // used when none is given.
                this._semanticModelResolver = serviceProvider.Get<ISemanticModelResolver>() ?? new FileSemanticModelResolver();
            }
            else
            {
                this._semanticModelResolver = new FileSemanticModelResolver();
            }

            this._serviceProvider = serviceProvider;
            this._localizedName = SemanticModelDataProvider.LocalizedName;
        }

        /// <summary>
        /// Gets the semantic model definition.
        /// </summary>
        internal SemanticModelDefinition ModelDefinition
        {
            get
            {
                if (_modelDefinition == null)
                {
                    throw new InvalidOperationException(SemanticModelDataProvider.ConnectionIsNotOpenedMessage);
                }

                return _modelDefinition;
            }
        }

        /// <summary>
        /// Gets and sets the connection string value.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }

            set 
            { 
                // Setting the string loads and parses the model right away, so a bad path or model
                // fails here, not in Open. The stream is closed once it has been parsed.
                _connectionString = value;

                using (Stream stream = this._semanticModelResolver.Resolve(this._connectionString))
                {
                    this._modelDefinition = new SemanticModelDefinition(stream);
                }
            }
        }

        /// <summary>
        /// Gets and sets the connection timeout.
        /// </summary>
        public int ConnectionTimeout 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Opens a database connection with the property settings specified by the ConnectionString.
        /// </summary>
        public void Open()
        {
            // Open depends on ConnectionString having been set first, since it passes the model
            // parsed there.
            this._semanticConnection = new SemanticConnection(this._connectionString, this._modelDefinition)
            {
                SemanticModelResolver = this._semanticModelResolver
            };

            this._semanticConnection.Open();
        }

        /// <summary>
        /// Closes the connection to the data source.
        /// </summary>
        public void Close()
        {
            // Close, BeginTransaction and CreateCommand need Open to have been called first,
            // because the connection is created there.
            this._semanticConnection.Close();
        }

        /// <summary>
        /// Begins a database transaction.
        /// </summary>
        /// <returns>An object representing the new transaction.</returns>
        public IDbTransaction BeginTransaction()
        {
            return new NewSemanticModelTransactionAdapter(this._semanticConnection.BeginTransaction());
        }

        /// <summary>
        /// Create and return a database command object.
        /// </summary>
        /// <returns>Database command.</returns>
        public IDbCommand CreateCommand()
        {
            return new NewSemanticModelCommandAdapter(
                this._semanticConnection.CreateCommand(),
                new SemanticQueryManager(this._modelDefinition.Model),
                this._serviceProvider);
        }

        /// <summary>
        /// Gets or sets the DataProviderService.
        /// </summary>
        public IDataProviderService DataProviderService { get; set; }
        
        /// <summary>
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            if (_semanticConnection != null)
            {
                this._semanticConnection.Dispose();
            }
        }

        #region IExtension Members

        /// <summary>
        /// Gets the localized name of the element. It is implicitly used in the UI this object appears in.
        /// </summary>
        public string LocalizedName
        {
            get 
            { 
                return this._localizedName; 
            }
        }

        /// <summary>
        /// Initializes the extension with saved configuration settings.
        /// </summary>
        /// <param name="configurationSettings">A <see cref="System.Collections.Specialized.NameValueCollection"/> collection that represents the saved configurations.</param>
        public void SetConfiguration(NameValueCollection configurationSettings)
        {
        }

        #endregion

        #region IAggregateDataProviderFactory

        /// <summary>
        /// A method to create an aggregate data provider.
        /// </summary>
        /// <param name="commandText">Command text</param>
        /// <returns>An aggregate data provider.</returns>
        public IAggregateDataProvider GetAggregateProvider(string commandText)
        {
            // The query is built only to fill AggregateFunctionMap; filters are left out and no
            // parameters are passed.
            var queryManager = new SemanticQueryManager(this._modelDefinition.Model);
            queryManager.BuildSemanticQueryText(commandText, false, null);
            var mappedAggregateProvider = new Aggregates.MappedAggregateDataProvider(queryManager.AggregateFunctionMap);

            return mappedAggregateProvider;
        }

        #endregion
    }
}
