/*
 * Holds one constant, the metadata key string "AgentId".
 */
namespace SelsaLor.Core.Actors
{
    public sealed class MetaDataKeys
    {
        public const string AgentId = "AgentId";
    }
}
