/*
 * Holds three shapes for one semantic entity: the full read view with its id and binding, the
 * create request, and the update request with only settable fields. The create request gives a
 * binding type with a binding or query and parameters. Read and update differ in their security
 * filter type, and the update shape has no filter id.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;

    using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

    using JetBrains.Annotations;

    internal sealed class EntityContract : ModelItemContract
    {
        #region Public Properties

        public Guid Id { get; set; }

        [CanBeNull]
        public string Binding { get; set; }

        [CanBeNull]
        public string CollectionName { get; set; }

        [CanBeNull]
        public string Query { get; set; }

        public bool Hidden { get; set; }

        public bool CollapseInRelations { get; set; }

        [CanBeNull]
        public SecurityFilterContract SecurityFilter { get; set; }

        /// <summary>
        /// Attribute references held as plain strings; any of these lists may be null.
        /// </summary>
        [CanBeNull]
        public string[] DefaultAggregateAttributes { get; set; }

        [CanBeNull]
        public string[] DefaultDetailAttributes { get; set; }

        [CanBeNull]
        public string[] IdentifyingAttributes { get; set; }

        #endregion
    }

    internal sealed class NewEntityContract : ModelItemContract
    {
        #region Public Properties

        /// <summary>
        /// Kind of table the new entity binds to, typed by TableType.
        /// </summary>
        public TableType BindingType { get; set; }

        public string Binding { get; set; }

        public string Query { get; set; }

        public ParameterContract[] Parameters { get; set; }

        #endregion
    }

    /// <summary>
    /// Has no Id, Binding or Query, so an update body cannot carry them, though it can carry
    /// parameters.
    /// </summary>
    internal sealed class UpdateEntityContract : ModelItemContract
    {
        #region Public Properties

        public string CollectionName { get; set; }

        public bool Hidden { get; set; }

        public bool CollapseInRelations { get; set; }

        [CanBeNull]
        public UpdateSecurityFilterContract SecurityFilter { get; set; }

        [CanBeNull]
        public string[] DefaultAggregateAttributes { get; set; }

        [CanBeNull]
        public string[] DefaultDetailAttributes { get; set; }

        [CanBeNull]
        public string[] IdentifyingAttributes { get; set; }
        
        [CanBeNull]
        public ParameterContract[] Parameters { get; set; }

        #endregion
    }
}
