/*
 * Refers to an attribute by its path string only.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal sealed class AttributeReferenceContract
    {
        #region Public Properties

        public string Path { get; set; }

        #endregion
    }
}
