using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.SemanticTransform
{
    /// <summary>
    /// This is a mutable struct, so assigning a field on a copy leaves the original unchanged.
    /// Model is still a shared reference.
    /// </summary>
    internal struct ModelInfo
    {
        /// <summary>
        /// Semantic model
        /// </summary>
        public SemanticModel Model;

        /// <summary>
        /// Semantic model id
        /// </summary>
        public string Id;

        /// <summary>
        /// Model version
        /// </summary>
        public int Version;
    }
}
