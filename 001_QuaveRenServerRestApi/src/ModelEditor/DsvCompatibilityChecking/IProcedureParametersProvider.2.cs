/*
 * For a schema-qualified procedure in a data source view, maps string keys to a data type paired
 * with an expression.
 */
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking
{
	internal interface IProcedureParametersProvider
	{
		IDictionary<string, KeyValuePair<DataType, Expression>> GetParameters(DataSourceView dataSourceView, string schema,
			string name);
	}
}
