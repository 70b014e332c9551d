namespace SemanticModelDataProvider.ModelDataProvider
{
    using System;
    using System.Linq;
    using QuaveRen.DataModel.SemanticModeling.Extensibility;
    using GrapeCity.QuaveRen.Extensibility.Data;
    using Query;
    using Query.Interfaces;
    using Resources;
    using Utils;
    using CommandType = GrapeCity.QuaveRen.Extensibility.Data.CommandType;
    using IServiceProvider = QuaveRen.DataModel.SemanticModeling.Extensibility.IServiceProvider;

    /// <summary>
    /// The adapter class to adapt the behaviors of the IDbCommand interface beteen GrapeCity and
    /// New Semantic Model
    /// </summary>
    public sealed class NewSemanticModelCommandAdapter : IDbCommand
    {
        /// <summary>
        /// The name of the property which determines the command timeout defined in the model
        /// </summary>
        private const string CommandTimeoutPropertyName = "CommandTimeout";

        /// <summary>
        /// New Semantic Model command.
        /// </summary>
        private readonly QuaveRen.DataModel.SemanticProvider.Data.SemanticCommand _semanticCommand;

        /// <summary>
        /// New Semantic Model parameter collection.
        /// </summary>
        private readonly NewSemanticModelParameterCollection _newSemanticModelParameterCollection;

        /// <summary>
        /// The semantic query text builder.
        /// </summary>
        private readonly ISemanticQueryTextBuilder _semanticQueryTextBuilder;

        /// <summary>
        /// The command timeout which is used when constructing the semantic command
        /// </summary>
        private int? _commandTimeout;

        /// <summary>
        /// Flag determining whether the command timeout is defined and read from the model file
        /// </summary>
        private int? _commandTimeoutFromModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewSemanticModelCommandAdapter" /> class.
        /// </summary>
        /// <param name="serviceProvider">
        /// An interface providing access to user-provided auxiliary services used for SemanticQuery 
        /// rewrite. 
        /// </param>
        internal NewSemanticModelCommandAdapter(IServiceProvider serviceProvider)
        {
            // This form creates its own unopened connection and an empty model, so no timeout can
            // be read from a model at construction.
            _semanticCommand =
                new QuaveRen.DataModel.SemanticProvider.Data.SemanticCommand(
                    new QuaveRen.DataModel.SemanticProvider.Data.SemanticConnection())
                { ServiceProvider = serviceProvider };
            _newSemanticModelParameterCollection = new NewSemanticModelParameterCollection(this._semanticCommand);
            _semanticQueryTextBuilder =
                new SemanticQueryManager(new QuaveRen.DataModel.SemanticModeling.Definition.SemanticModel());
            _newSemanticModelParameterCollection = new NewSemanticModelParameterCollection(this._semanticCommand);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewSemanticModelCommandAdapter" /> class.
        /// </summary>
        /// <param name="command">New Semantic Model command.</param>
        /// <param name="semanticQueryTextBuilder">Semantic query manager.</param>
        /// <param name="serviceProvider">
        /// An interface providing access to user-provided auxiliary services used for SemanticQuery rewrite. 
        /// </param>
        internal NewSemanticModelCommandAdapter(
            QuaveRen.DataModel.SemanticModeling.Data.IDbCommand command,
            ISemanticQueryTextBuilder semanticQueryTextBuilder,
            IServiceProvider serviceProvider)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (semanticQueryTextBuilder == null)
            {
                // The name given in the exception differs from the parameter name,
                // semanticQueryTextBuilder.
                throw new ArgumentNullException("semanticQueryProvider");
            }

            // The cast throws InvalidCastException if the command is some other IDbCommand
            // implementation.
            this._semanticCommand = (QuaveRen.DataModel.SemanticProvider.Data.SemanticCommand)command;
            this._semanticCommand.ServiceProvider = serviceProvider;
            this._semanticQueryTextBuilder = semanticQueryTextBuilder;
            this._newSemanticModelParameterCollection = new NewSemanticModelParameterCollection(this._semanticCommand);

            int commandTimeout;

            // A timeout from the model takes effect at once and locks out later changes through
            // the setter.
            if (this.TryGetCommandTimeout(out commandTimeout))
            {
                this._commandTimeoutFromModel = commandTimeout;
                this._commandTimeout = commandTimeout;
            }
        }

        /// <summary>
        /// Gets or sets the command text.
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// Gets or sets the command timeout.
        /// </summary>
        public int CommandTimeout 
        {
            get
            {
                // With no value yet, the model is checked again on each read, which helps if the
                // connection gained a model since construction.
                if (!this._commandTimeout.HasValue)
                {
                    int commandTimeout;

                    if (!this.TryGetCommandTimeout(out commandTimeout))
                    {
                        // Nothing is cached here, so a later read asks the model again.
                        return this._semanticCommand.CommandTimeout;
                    }

                    this._commandTimeoutFromModel = commandTimeout;
                    this._commandTimeout = commandTimeout;
                }

                return this._commandTimeout.Value;
            }

            set
            {
                // The model's timeout takes precedence: once one was found, values set by the
                // report are ignored.
                if (this._commandTimeoutFromModel == null)
                {
                    this._commandTimeout = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the command type.
        /// </summary>
        public CommandType CommandType
        {
            get
            { 
                return CommandTypeAndBehaviorConverter.Convert(this._semanticCommand.CommandType); 
            }

            set 
            { 
                this._semanticCommand.CommandType = CommandTypeAndBehaviorConverter.Convert(value); 
            }
        }

        /// <summary>
        /// Gets the parameter collection.
        /// </summary>
        public IDataParameterCollection Parameters
        {
            get 
            { 
                return this._newSemanticModelParameterCollection; 
            }
        }

        /// <summary>
        /// Gets or sets the transaction.
        /// </summary>
        public IDbTransaction Transaction
        {
            get 
            { 
                // A new adapter is made on every read, and its constructor throws if the command
                // has no transaction.
                return new NewSemanticModelTransactionAdapter(this._semanticCommand.Transaction); 
            }

            set 
            { 
                // Only a NewSemanticModelTransactionAdapter can be assigned; any other type, or
                // null, throws on the cast.
                this._semanticCommand.Transaction = 
                    ((NewSemanticModelTransactionAdapter)value).Transaction; 
            }
        }

        /// <summary>
        /// Cancels statement execution.
        /// </summary>
        public void Cancel()
        {
            this._semanticCommand.Cancel();
        }

        /// <summary>
        /// Create and return a database parameter according to provider.
        /// </summary>
        /// <returns>Database parameter.</returns>
        public IDataParameter CreateParameter()
        {
            QuaveRen.DataModel.SemanticModeling.Data.IDataParameter parameter =
                this._semanticCommand.CreateParameter();

            return new NewSemanticModelParameterAdapter(parameter);
        }

        /// <summary>
        /// Sends the command output to connection for building a report.
        /// </summary>
        /// <returns>An IDataReader object that is used to retrieve the selected data.</returns>
        public IDataReader ExecuteReader()
        {
            try
            {
                // Filters are always included here, even when no parameters were added.
                this.UpdateCommand(true);
                return new NewSemanticModelDataReaderAdapter(
                    this._semanticCommand.ExecuteReader(),
                    this._semanticQueryTextBuilder as IFieldInfoProvider);
            }
            catch (QuaveRen.DataModel.SemanticModeling.Data.SemanticException e)
            {
                throw FormatSemanticException(e);
            }
        }

        /// <summary>
        /// Sends the command output to connection to build report with behavior specified.
        /// </summary>
        /// <param name="behavior">Command behavior</param>
        /// <returns>An IDataReader object that is used to retrieve the selected data.</returns>
        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            try
            {
                // Filters go into the query only when at least one parameter was added.
                var includeFilters = this.Parameters.Cast<IDataParameter>().Count() != 0;
                this.UpdateCommand(includeFilters);
                return new NewSemanticModelDataReaderAdapter(
                    this._semanticCommand.ExecuteReader(CommandTypeAndBehaviorConverter.Convert(behavior)),
                    this._semanticQueryTextBuilder as IFieldInfoProvider);
            }
            catch (QuaveRen.DataModel.SemanticModeling.Data.SemanticException e)
            {
                throw FormatSemanticException(e);
            }
        }

        /// <summary>
        /// Sets the command text and parameters on the new semantic command.
        /// </summary>
        /// <param name="includeFilters">A value indicating whether to include filters or not.</param>
        private void UpdateCommand(bool includeFilters)
        {
            // The timeout is copied on each execution, so a value changed between runs still
            // applies.
            this._semanticCommand.CommandTimeout = this.CommandTimeout;

            this._semanticCommand.CommandText =
                this._semanticQueryTextBuilder.BuildSemanticQueryText(
                    this.CommandText,
                    includeFilters,
                    this.Parameters);
        }

        /// <summary>
        /// Formats the semantic exception message.
        /// </summary>
        /// <param name="e">A specified semantic exception.</param>
        /// <returns>An exception with formatted message.</returns>
        private static Exception FormatSemanticException(
            QuaveRen.DataModel.SemanticModeling.Data.SemanticException e)
        {
            // The message is rebuilt only when there are detailed errors, e.g. "message" + label +
            // " e1; e2;". Otherwise the original exception is rethrown unchanged.
            if (e.Errors != null && e.Errors.Any())
            {
                var sb = new System.Text.StringBuilder();
                sb.Append(e.Message);
                sb.Append(SemanticModelDataProvider.ErrorLabel);

                foreach (var error in e.Errors)
                {
                    sb.AppendFormat(" {0};", error.Message);
                }

                return new QuaveRen.DataModel.SemanticModeling.Data.SemanticException(
                    sb.ToString(),
                    e.Errors,
                    e.InnerQuery);
            }

            return e;
        }

        /// <summary>
        /// Method for design-time in order to retrieve semantic command text for query designers and generating
        /// architect code.
        /// </summary>
        /// <returns>The SQL command.</returns>
        public string GenerateRewrittenCommandText()
        {
            // This returns the text from the last UpdateCommand call, so before any execution it
            // holds the command's original text.
            string commandText = this._semanticCommand.CommandText;

            return commandText;
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            if (this._semanticCommand != null)
            {
                this._semanticCommand.Dispose();
            }
        }

        private bool TryGetCommandTimeout(out int timeout)
        {
            timeout = 0;

            // Each of these checks lets a missing connection, schema, model or property fall back
            // to "not found" rather than throw.
            if (this._semanticCommand.Connection == null)
            {
                return false;
            }
            
            QuaveRen.DataModel.SemanticProvider.Data.Definition.SchemaModelItem responseSchema =
                this._semanticCommand.Connection.GetDataSourceSchema(QuaveRen.DataModel.SemanticModeling.Data.SchemaType.Model)
                    .OfType<QuaveRen.DataModel.SemanticProvider.Data.Definition.SchemaModelItem>()
                    .FirstOrDefault();

            if (responseSchema == null)
            {
                return false;
            }

            QuaveRen.DataModel.SemanticModeling.Definition.SemanticModel responseModel = responseSchema.Model;

            if (responseModel == null)
            {
                return false;
            }

            QuaveRen.DataModel.SemanticModeling.Definition.CustomProperty commandTimeout = 
                responseModel.CustomProperties.Find(CommandTimeoutPropertyName);

            // Only a value boxed as an int counts. A string such as "30" is treated as absent.
            if (commandTimeout == null || !(commandTimeout.Value is int))
            {
                return false;
            }

            timeout = (int)commandTimeout.Value;

            return true;
        }
    }
}
