using GrapeCity.Viewer.Common;

namespace GrapeCity.Viewer.Common.Implementation
{
    /// <summary>
    /// Class for storing cached page views.
    /// </summary>
    public class PageViewCache : GenericCache<int, PageView, PageViewCache.PageViewPoolNodeFactory>
    {
        private class PageViewPoolNode : CacheNode<int, PageView>
        {
            public PageViewPoolNode(int key, PageView value)
                : base(key, value)
            {
            }

            /// <summary>
            /// Each page view costs one unit, so capacity is a count of pages, and the 0.7 fill
            /// factor keeps 70% of them after an overflow.
            /// </summary>
            public override int SpaceUsed
            {
                get { return 1; }
            }
        }

        /// <summary>
        /// Internal factory for creation <see cref="PageViewPoolNode"/> object.
        /// </summary>
        public sealed class PageViewPoolNodeFactory : CacheNodeFactory<int, PageView>
        {
            public override CacheNode<int, PageView> CreateNew(int key, PageView node)
            {
                return new PageViewPoolNode(key, node);
            }
        }

        private const double ViewCacheFillFactor = 0.7;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageViewCache"/> class.
        /// </summary>
        /// <param name="capacity">The cache capacity.</param>
        public PageViewCache(long capacity): base(ViewCacheFillFactor, capacity) 
        {
        }
    }
}
