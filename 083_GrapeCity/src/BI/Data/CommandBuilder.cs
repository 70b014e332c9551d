/*
 * Turns a report data set definition into a relational Command that is ready to run. BuildCommand
 * resolves a shared data set if one is referenced and picks or creates the data source. It
 * resolves the connection properties, loading a shared data source when one is referenced, then
 * evaluates the connection string and attaches prompted credentials to a new Connection.
 * CreateCommandFromRdlDataSet then evaluates the command text and copies fields and parameters
 * through the static From* converters. The report, provider list, evaluator and credential
 * resolver are set once in the constructor and reused by every build.
 */
using System;
using System.Linq;
using System.Globalization;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.BI.Data
{
	using Data.DataProviders;
	using Data.Definition.RelationalModel;

	using QuaveRen.Extensibility;
	using QuaveRen.Extensibility.Data;
	using QuaveRen.ReportEval;
    using QuaveRen.ReportsCore.Data.DataProviders;
    using System.Threading;
    using Enterprise.Data.DataEngine.ExpressionEvaluation;
    using Enterprise.Data.DataEngine.DataProcessing;
    using QuaveRen.Extensions;

    internal sealed class CommandBuilder
	{
		private readonly PageReport _pageReport;
		/// <summary>
		/// Data provider descriptions come from the report's configuration, or from a default
		/// configuration when the report has none, and are handed to each Connection so it can find
		/// a provider factory.
		/// </summary>
		private readonly DataProviderInfo[] _dataProviders;
		private readonly Func<ExpressionInfo, object> _evaluator;

        public CommandBuilder(PageReport pageReport, IExpressionContext evaluationContext = null)
		{
			_pageReport = pageReport;
			var config = pageReport.ConfigurationProvider ?? new DefaultConfigurationProvider();
			_dataProviders = new ReportingConfiguration(config).DataProviders.ToArray();
            // Without an explicit context, the evaluator uses a context built from the report
            // alone, with no options.
            _evaluator = ReportEval.MakeEvalFunc(evaluationContext ?? ReportEval.MakeContext(pageReport, null));
            // Credential lookups go through a Memoize wrapper around ResolveCredentialsUncached,
            // which asks the document's credentials locator.
            this.ResolveCredentials = new Func<string, string, string, LoginPasswordCredentials>(this.ResolveCredentialsUncached).Memoize(false);
        }
        Func<string, string, string, LoginPasswordCredentials> ResolveCredentials;
        LoginPasswordCredentials ResolveCredentialsUncached(string dataSourceName, string reportPath, string prompt)
            => _pageReport.Document.CredentialsLocator.ResolveCredentials(dataSourceName, reportPath, prompt);
		/// <summary>
		/// Builds a BI data command from an RDL data set
		/// </summary>
		/// <returns>The built command</returns>
		public Command BuildCommand(IDataSet dataSet, PageReportModel.DataSource dataSource = null, DataParameter[] parameters = null)
		{
            string indirectDataSourceName = null;
            // A shared data set is replaced by its resolved definition, and its query's data
            // source name is then treated as a reference to a shared data source.
            if (dataSet.SharedDataSet != null)
            {
                dataSet = SharedDocumentsManager.ResolveSharedDataSet(dataSet, _pageReport.ResourceLocator);
                indirectDataSourceName = dataSet.Query.DataSourceName;
            }

            var dataSourceName = dataSet.Query.DataSourceName;

			// With no data source supplied, a plain data set uses the first report data source
			// whose name matches exactly. A shared data set instead gets a new source whose
			// DataSourceReference is that name, so ResolveConnectionProperties loads it as a
			// shared data source.
			if (dataSource == null) 
				dataSource = string.IsNullOrEmpty(indirectDataSourceName) 
					? _pageReport.Report.DataSources.FirstOrDefault(x => x.Name == dataSourceName) 
					: new PageReportModel.DataSource { Name = indirectDataSourceName, DataSourceReference = indirectDataSourceName };

			if (dataSource == null) throw new InvalidOperationException($"Unable to find data source {dataSourceName}");
            var connectionProperties = ResolveConnectionProperties(dataSource, _pageReport.ResourceLocator);
            // Convert.ToString turns a null result into an empty string, so a null string never
            // reaches the Connection constructor from here.
            var connectionString = _evaluator(connectionProperties.ConnectString);

            var connection = new Connection(Convert.ToString(connectionString), connectionProperties.DataProvider,
				dataSource.Transaction, dataSource.Name, _dataProviders, _pageReport.ResourceLocator, this._pageReport.Site.GetService<IDataSourceConnectionContext>())
			{
                IntegratedSecurity = connectionProperties.IntegratedSecurity,
			};

            // The prompt is tested on and read from the resolved properties, which may come from a
            // shared data source; if it is empty, the failure is only reported and the connection
            // keeps no login.
            if (!string.IsNullOrEmpty(connectionProperties.Prompt))
            {
                var prompt = connectionProperties.Prompt;
                var reportPath = this._pageReport.ReportName;
                if (!string.IsNullOrEmpty(prompt))
                {
                    // The report name is passed as the report path.
                    LoginPasswordCredentials lpCreds = ResolveCredentials(dataSourceName, reportPath, prompt);
                    connection.UserName = lpCreds.Login;
                    connection.Password = lpCreds.Password;
                }
                else
                    DiagContext.Data.Fail("Unable to get the prompt for the data source " + dataSourceName);
            }
			return CreateCommandFromRdlDataSet(connection, dataSet, _evaluator, parameters);
		}

		private Command CreateCommandFromRdlDataSet(Connection connection, IDataSet rdlDataSet, Func<ExpressionInfo, object> evaluate, DataParameter[] parameters)
		{
			var queryString = string.Empty;
			// A null command text result leaves the query empty; any other value is converted with
			// the invariant culture, so the text does not change with the thread culture.
			object evaluatedQueryString = evaluate(rdlDataSet.Query.CommandText);
			if (evaluatedQueryString != null)
				queryString = Convert.ToString(evaluatedQueryString, CultureInfo.InvariantCulture);

			var commandType = FromRdlCommandType(rdlDataSet.Query.CommandType);
			var dsLocator = new DataSourceLocator(_pageReport.Document.DataSourceLocator, rdlDataSet.Query.DataSourceName, rdlDataSet.Name, _pageReport.Document);

			// The application context carries the report processor's current parameter values.
			var options = new ReportEval.Options
            {
                Parameters = new QuaveRen.Expressions.Remote.GlobalDataTypes.Parameters(_pageReport.Document.ReportProcessor.Parameters)
            };
            var command = new Command(connection, queryString, commandType, rdlDataSet.Query.Timeout, rdlDataSet.Name, dsLocator, evaluate)
			{
                AppContext = ReportEval.MakeContext(_pageReport, options)
            };

			// Fields are appended to the list directly, so ResultDefinition's duplicate-name check
			// does not run here.
			foreach (PageReportModel.Field field in rdlDataSet.Fields)
				command.ResultDefinition.Fields.Add(FromRdlField(field));

			// Explicit parameters take precedence, and each value is wrapped as a constant
			// expression. The query's own parameters are then ignored, so an empty array yields a
			// command with no parameters.
			if (parameters != null)
			{
				foreach (var parameter in parameters)
					command.Parameters.Add(new CommandParameter(parameter.Name, ExpressionInfo.Constant(parameter.Value)));
			}
			else
			{
				foreach (QueryParameter param in rdlDataSet.Query.QueryParameters)
					command.Parameters.Add(FromRdlParameter(param));
			}
			return command;
		}

		internal static FieldDefinition FromRdlField(PageReportModel.Field rdlField)
		{
			// A field with no DataField is calculated from its Value expression; otherwise the
			// field name is mapped to the source column, e.g. Total with DataField SUM_TOTAL reads
			// SUM_TOTAL.
			return string.IsNullOrEmpty(rdlField.DataField) ?
				FieldDefinition.CreateCalculated(rdlField.Name, rdlField.Value) :
				FieldDefinition.CreateData(rdlField.Name, rdlField.DataField);
		}

		internal static CommandParameter FromRdlParameter(QueryParameter rdlParam)
		{
			return new CommandParameter(rdlParam.Name, rdlParam.Value);
		}

		internal static CommandType FromRdlCommandType(QueryCommandType rdlCommandType)
		{
			// Text becomes SqlText and the other two keep their meaning; any other value throws.
			switch (rdlCommandType)
			{
				case QueryCommandType.Text:
					return CommandType.SqlText;
				case QueryCommandType.StoredProcedure:
					return CommandType.StoredProcedure;
				case QueryCommandType.TableDirect:
					return CommandType.TableDirect;
				default:
					throw new InvalidOperationException("unexpected query command type");
			}
		}

         internal static PageReportModel.ConnectionProperties ResolveConnectionProperties(PageReportModel.DataSource dataSource, ResourceLocator resourceLocator)
        {
            // A non-empty DataSourceReference means the properties come from a shared data source
            // loaded through the resource locator. If loading fails, the error is published to
            // diagnostics and the same ReportException is then thrown.
            if (!string.IsNullOrEmpty(dataSource.DataSourceReference))
            {
                var shared = DataSourceTools.LoadSharedDataSource(resourceLocator, dataSource.DataSourceReference);
                if (shared == null)
                {
                    var ex = new ReportException(ReportErrorMessages.SharedDataSourceCannotBeLoaded(dataSource.DataSourceReference));
                    DiagContext.PublishException(ex);
                    throw ex;
                }
                return shared.ConnectionProperties;
            }
            return dataSource.ConnectionProperties;
        }
    }
}
