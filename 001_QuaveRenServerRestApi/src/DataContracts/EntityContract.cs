/*
 * Describes an existing entity: model-item name and description plus identity, binding, query,
 * visibility flags, an optional security filter and three arrays of attribute names.
 */
using System;

namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class EntityContract : ModelItemContract
    {
        public Guid Id { get; set; }
        public string Binding { get; set; }
        public string CollectionName { get; set; }
        public string Query { get; set; }
        public bool Hidden { get; set; }
        public bool CollapseInRelations { get; set; }
        /// <summary>
        /// SecurityFilterContract.CreateFromEntity returns null when the entity lacks a filter or
        /// filter attribute, so this can be null.
        /// </summary>
        public SecurityFilterContract SecurityFilter { get; set; }
        public string[] DefaultAggregateAttributes { get; set; }
        public string[] DefaultDetailAttributes { get; set; }
        public string[] IdentifyingAttributes { get; set; }
    }
}
