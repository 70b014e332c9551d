/*
 * Abstract base supplying the optional Name and Description shared by the attribute, entity and
 * relation contracts.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using JetBrains.Annotations;

    internal abstract class ModelItemContract
    {
        #region Public Properties

        [CanBeNull]
        public string Name { get; set; }

        [CanBeNull]
        public string Description { get; set; }

        #endregion
    }
}
