/*
 * Relation update body. Its flags and cardinality are nullable, so fields omitted from the request
 * stay null, and it has no binding or column fields.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;

    using QuaveRen.DataModel.SemanticModeling.Definition;

    using JetBrains.Annotations;

    internal sealed class UpdateRelationContract : ModelItemContract
    {
        #region Public Properties

        public Cardinality? Cardinality { get; set; }

        public bool? Hidden { get; set; }

        public bool? Recursive { get; set; }

        public bool? IncludeSelf { get; set; }

        [CanBeNull]
        public Guid[] HiddenFields { get; set; }

        #endregion
    }
}
