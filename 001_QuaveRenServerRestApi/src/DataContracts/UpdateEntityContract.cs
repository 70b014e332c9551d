/*
 * Input for changing an entity; unlike EntityContract it has no id, binding or query, adds
 * parameters, and uses the update form of the security filter.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class UpdateEntityContract : ModelItemContract
    {
        public string CollectionName { get; set; }
        public bool Hidden { get; set; }
        public bool CollapseInRelations { get; set; }
        public UpdateSecurityFilterContract SecurityFilter { get; set; }
        public string[] DefaultAggregateAttributes { get; set; }
        public string[] DefaultDetailAttributes { get; set; }
        public string[] IdentifyingAttributes { get; set; }
        public ParameterContract[] Parameters { get; set; }
    }
}
