/*
 * Gets the actual result columns of a stored procedure by running it against the first data source
 * of the given view with supplied parameter values. The schema of the returned reader is the
 * column list.
 */
namespace QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DataModel.RelationalProvider.Generation.DataSourceViewTools;
    using DataModel.SemanticModeling.Extensibility.Generation;
    using DataModel.SemanticModeling.RelationalModel.Definition;

    /// <summary>
    /// Represents the behavior of client code that can provide actual stored procedure columns.
    /// </summary>
    internal sealed class ProcedureColumnsProvider : IProcedureColumnsProvider
    {
        public ProcedureColumnsProvider(DataModel.SemanticModeling.Definition.DataSourceView dataSourceView)
        {
            if (dataSourceView == null)
            {
                throw new ArgumentNullException("dataSourceView");
            }

            _dataSourceView = dataSourceView;
        }

        /// <summary>
        /// Each dictionary entry becomes a ProcedureParameterDescription built from its key and
        /// value. GetDataBehavior.None and the optional timeout go to GetData. The reader is
        /// disposed when the method returns, and only Column entries of its schema are yielded.
        /// </summary>
        public IEnumerable<Column> GetColumns(
            string schema,
            string name,
            IDictionary<string, object> parameters,
            int? commandTimeout)
        {
            // Get procedure columns
            using (var reader =
                new ProcedureDescription(
                    _dataSourceView.DataSources[0].Name,
                    name,
                    schema,
                    parameters.Select(p => new ProcedureParameterDescription(p.Key, p.Value)))
                    .GetData(
                        _dataSourceView,
                        GetDataBehavior.None,
                        commandTimeout))
            {
                return reader.GetSchema().OfType<Column>();
            }
        }

        private readonly DataModel.SemanticModeling.Definition.DataSourceView _dataSourceView;
    }
}
