namespace GrapeCity.Viewer.Common.Implementation
{
    /// <summary>
    ///     The PageViewCache is a cache for <see cref="PageView" />. Since we need to be able
    ///     to cache n number of items its size is limited to a set amount at any given time,
    ///     and the code will automatically evict items when we're low on capacity.
    /// </summary>
    public class PageViewCache : GenericCache<int, PageView, PageViewCache.PageViewPoolNodeFactory>
    {
        /// <summary>
        /// Each eviction trims the cache to 70% of capacity. Example: capacity 10 leaves 7 views
        /// after eviction when adding the eleventh.
        /// </summary>
        private const double ViewCacheFillFactor = 0.7;

        /// <summary>
        ///     Creates a new instance of the <see cref="PageViewCache" />.
        /// </summary>
        /// <param name="capacity">The capacity, in items, that the pool can hold.</param>
        public PageViewCache(long capacity) : base(ViewCacheFillFactor, capacity)
        {
        }

        private class PageViewPoolNode : CacheNode<int, PageView>
        {
            public PageViewPoolNode(int key, PageView value)
                : base(key, value)
            {
            }

            public override int SpaceUsed
            {
                // Every view costs one unit, so capacity counts views.
                get { return 1; }
            }
        }

        public sealed class PageViewPoolNodeFactory : CacheNodeFactory<int, PageView>
        {
            public override CacheNode<int, PageView> CreateNew(int key, PageView node)
            {
                return new PageViewPoolNode(key, node);
            }
        }
    }
}
