/*
 * Read view of a relation between entities: cardinality, visibility and recursion flags, hidden
 * field ids, and the columns joining source to target.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;

    using QuaveRen.DataModel.SemanticModeling.Definition;

    using JetBrains.Annotations;

    internal sealed class RelationContract : ModelItemContract
    {
        #region Public Properties

        public Guid Id { get; set; }

        [CanBeNull]
        public string Binding { get; set; }

        public Cardinality Cardinality { get; set; }

        public bool IsLogical { get; set; }

        public bool Hidden { get; set; }

        public bool Recursive { get; set; }

        public bool IncludeSelf { get; set; }

        /// <summary>
        /// Ids of the relation's hidden fields; may be null.
        /// </summary>
        [CanBeNull]
        public Guid[] HiddenFields { get; set; }

        public Guid DorraViotityId { get; set; }

        /// <summary>
        /// The source and target column arrays go with TargetEntityId, and either array may be
        /// null.
        /// </summary>
        [CanBeNull]
        public string[] SourceColumns { get; set; }

        public Guid TargetEntityId { get; set; }

        [CanBeNull]
        public string[] TargetColumns { get; set; }

        #endregion
    }
}
