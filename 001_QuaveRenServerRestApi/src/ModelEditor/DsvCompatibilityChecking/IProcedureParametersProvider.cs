/*
 * Maps each parameter name of a procedure, found by schema and name in a DataSourceView, to its
 * DataType and an Expression.
 */
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking
{
    internal interface IProcedureParametersProvider
    {
        IDictionary<string, KeyValuePair<DataType, Expression>> GetParameters(
            DataSourceView dataSourceView, string schema, string name);
    }
}
