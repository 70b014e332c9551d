/*
 * Turns a report data set definition into a relational command that is ready to run. Create
 * captures the report's data sources, expression context, provider list and resource locator in a
 * closure, and returns that closure as a BuildCommand delegate. Each call resolves a shared data
 * set if there is one, then picks or creates a data source, evaluates the connection string and
 * builds a connection. It then passes that connection to CreateCommandFromRdlDataSet, which
 * evaluates the command text and copies fields and parameters. All expressions, both at build time
 * and later inside the command, are evaluated against the same captured context.
 */
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Persistence;
using GrapeCity.BI.Data;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Data
{
    internal class DataSetCommandBuilder
    {
        /// <summary>
        /// The optional dataSource and parameters let a caller override what the data set's query
        /// would otherwise supply; when null, the builder resolves them itself.
        /// </summary>
        internal delegate GrapeCity.BI.Data.Definition.RelationalModel.Command BuildCommand(IDataSet dataSet, global::GrapeCity.QuaveRen.PageReportModel.DataSource dataSource = null, DataParameter[] parameters = null);

        public static BuildCommand Create(
            DataSource[] dataSources,
            IExpressionContext exprContext,
            DataProviderInfo[] dataProviders,
            ResourceLocator resourceLocator)
        {
            GrapeCity.BI.Data.Definition.RelationalModel.Command Build(IDataSet dataSet, DataSource dataSource = null, DataParameter[] parameters = null)
            {
                // isShared is computed before dataSet is replaced by its resolved form, so the
                // data source choice below still reflects the original shared reference.
                var isShared = dataSet.SharedDataSet != null;
                if (isShared)
                {
                    dataSet = SharedDocumentsManager.ResolveSharedDataSet(dataSet, resourceLocator);
                }

                var dataSourceName = dataSet.Query.DataSourceName;
                if (dataSource == null)
                {
                    // For a shared data set, the query's data source name is used as a reference
                    // to a shared data source, so a new DataSource pointing at it is built instead
                    // of searching the report's own list.
                    if (isShared)
                    {
                        dataSource = new DataSource
                        {
                            Name = dataSourceName,
                            DataSourceReference = dataSourceName
                        };
                    }
                    else
                    {
                        // Matches by exact name and takes the first match if names repeat; no
                        // match leaves null for the check below.
                        dataSource = dataSources.FirstOrDefault(
                                x => x.Name == dataSourceName);
                    }
                }

                if (dataSource == null)
                {
                    throw new InvalidOperationException(
                        $"Unable to find data source '{dataSourceName}'");
                }

                var connectionProperties = CommandBuilder.ResolveConnectionProperties(dataSource, resourceLocator);

                // The connect string may be an expression; Convert.ToString turns a null result
                // into an empty string.
                var connectionString = ReportEval.Evaluate(connectionProperties.ConnectString, exprContext);
                var connection = new GrapeCity.BI.Data.Definition.RelationalModel.Connection(
                    Convert.ToString(connectionString),
                    connectionProperties.DataProvider,
                    dataSource.Transaction,
                    dataSource.Name,
                    dataProviders,
                    resourceLocator,
                    resourceLocator.ServiceProvider?.IfNotNull(sp => sp.GetService<IDataSourceConnectionContext>())
                );
                connection.IntegratedSecurity = connectionProperties.IntegratedSecurity;

                return CreateCommandFromRdlDataSet(connection, dataSet, exprContext, parameters);
            }

            return Build;
        }

        private static GrapeCity.BI.Data.Definition.RelationalModel.Command CreateCommandFromRdlDataSet(
            GrapeCity.BI.Data.Definition.RelationalModel.Connection connection,
            IDataSet rdlDataSet,
            IExpressionContext exprContext,
            DataParameter[] parameters)
        {
            // An empty default means a command text that evaluates to null still yields a command.
            string commandText = string.Empty;

            object val = ReportEval.Evaluate(rdlDataSet.Query.CommandText, exprContext);
            if (val != null)
                commandText = Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture);           

            CommandType cmdType = CommandBuilder.FromRdlCommandType(rdlDataSet.Query.CommandType);
            var command = new GrapeCity.BI.Data.Definition.RelationalModel.Command(connection,
                commandText, cmdType, rdlDataSet.Query.Timeout, rdlDataSet.Name, null, CreateExpressionEvaluator(exprContext));

            command.AppContext = exprContext;

            foreach (var rdlField in rdlDataSet.Fields)
                command.ResultDefinition.Fields.Add(CommandBuilder.FromRdlField(rdlField));

            // If we have parameters in rds then we should override it in set
            if (parameters != null)
            {
                // Supplied parameters replace the query's parameters entirely rather than merging
                // with them, and each value is wrapped as a constant. An empty array still
                // suppresses the query's parameters.
                foreach (var parameter in parameters)
                    command.Parameters.Add(new GrapeCity.BI.Data.Definition.RelationalModel.CommandParameter(parameter.Name, ExpressionInfo.Constant(parameter.Value)));
            }
            else
            {
                foreach (var rdlParameter in rdlDataSet.Query.QueryParameters)
                    command.Parameters.Add(CommandBuilder.FromRdlParameter(rdlParameter));
            }

            return command;
        }

        /// <summary>
        /// Binds exprContext into a closure, so the command receives a plain Func and never touches
        /// the report context directly.
        /// </summary>
        private static Func<ExpressionInfo, object> CreateExpressionEvaluator(IExpressionContext exprContext)
        {
            object Eval(ExpressionInfo expr)
            {
                return ReportEval.Evaluate(expr, exprContext);
            }

            return Eval;
        }
    }
}
