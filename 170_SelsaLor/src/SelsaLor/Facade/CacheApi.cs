namespace SelsaLor.Facade
{
    /// <summary>
    /// The key and result types of the cache contract (ICacheClient.Get, ICacheNode.Put). Written
    /// from their callers, which use no member of them.
    /// </summary>
    public static class CacheApi
    {
        public sealed class Key
        {
        }

        public sealed class Result
        {
        }
    }

    /// <summary>
    /// How long an entry put into an ICacheNode is kept. Written from its callers, which use no
    /// member of it.
    /// </summary>
    public sealed class CacheExpiration
    {
    }
}
