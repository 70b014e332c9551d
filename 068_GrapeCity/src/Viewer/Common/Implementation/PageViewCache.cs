/*
 * Caches page views by page index in GenericCache. Each view counts as one unit, so capacity is
 * the number of views kept, and a full cache purges views down to a fill-factor target on Add.
 */
namespace GrapeCity.Viewer.Common.Implementation
{
    public class PageViewCache : GenericCache<int, PageView, PageViewCache.PageViewPoolNodeFactory>
    {
        private class PageViewPoolNode : CacheNode<int, PageView>
        {
            public PageViewPoolNode(int key, PageView value)
                : base(key, value)
            {
            }

            public override int SpaceUsed
            {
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

        /// <summary>
        /// Example: with capacity 10, a full cache purges down to 7 views before storing the new
        /// one, leaving 8.
        /// </summary>
        private const double ViewCacheFillFactor = 0.7;

        public PageViewCache(long capacity)
            : base(ViewCacheFillFactor, capacity)
        {
        }
    }
}
