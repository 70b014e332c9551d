/*
 * Returns the columns of a named procedure in a schema, given parameter values and an optional
 * command timeout.
 */
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking
{
	internal interface IProcedureColumnsProvider
	{
		IEnumerable<Column> GetColumns(string schema, string name, IDictionary<string, object> parameters, int? commandTimeout);
	}
}
