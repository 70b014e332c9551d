/*
 * Input for a new entity: binding type and binding, a query, and parameters described by
 * ParameterContract.
 */
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class NewEntityContract : ModelItemContract
    {
        public TableType BindingType { get; set; }
        public string Binding { get; set; }
        public string Query { get; set; }
        public ParameterContract[] Parameters { get; set; }
    }
}
