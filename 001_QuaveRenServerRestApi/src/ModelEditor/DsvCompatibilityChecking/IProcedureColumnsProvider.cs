/*
 * Returns a procedure's Columns given its schema and name, parameter values keyed by name, and an
 * optional command timeout.
 */
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking
{
    internal interface IProcedureColumnsProvider
    {
        IEnumerable<Column> GetColumns(string schema, string name, IDictionary<string, object> parameters,
                                       int? commandTimeout);
    }
}
