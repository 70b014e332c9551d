/*
 * Create request for a relation: its binding, its source columns, and a target entity id with
 * matching target columns.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;

    internal sealed class NewRelationContract : ModelItemContract
    {
        #region Public Properties

        public string Binding { get; set; }

        public string[] SourceColumns { get; set; }

        public Guid? TargetEntityId { get; set; }

        public string[] TargetColumns { get; set; }

        #endregion
    }
}
