/*
 * Shares the default tab width in pixels per font, computed once through TextRenderHelper and
 * reference-counted so the entry is dropped after the last matching delete. Both methods lock the
 * pool instance.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Win.Views.Drawing
{
    internal class TabSizeInPixelCachePool
    {
        private Dictionary<Font, TabSizeInPixelCacheItem> _cachePool = new Dictionary<Font, TabSizeInPixelCacheItem>();
        public int CreateTabSizeInPixel(Font font)
        {
            lock (this)
            {
                TabSizeInPixelCacheItem cacheItem;
                if (this._cachePool.TryGetValue(font, out cacheItem))
                {
                    cacheItem.RefCount++;
                    return cacheItem.TabSizeInPixel;
                }
                cacheItem = new TabSizeInPixelCacheItem();
                // Computing a missing width takes a SafeFontHandle, so the font-handle pool's lock
                // is taken while this pool's lock is held; that handle's pool reference is
                // returned by its finalizer.
                cacheItem.TabSizeInPixel = TextRenderHelper.GetDefaultTabSizeInPixel(new SafeFontHandle(font));
                cacheItem.RefCount++;
                this._cachePool.Add(font, cacheItem);
                return cacheItem.TabSizeInPixel;
            }
        }

        public void DeleteTabSizeInPixel(Font font)
        {
            lock (this)
            {
                TabSizeInPixelCacheItem cacheItem;
                if (this._cachePool.TryGetValue(font, out cacheItem))
                {
                    cacheItem.RefCount--;
                    // A delete for an unknown font, or one past the last reference, is ignored.
                    if (cacheItem.RefCount <= 0)
                    {
                        this._cachePool.Remove(font);
                    }

                }
            }
        }

        private class TabSizeInPixelCacheItem
        {
            public int TabSizeInPixel;
            public int RefCount;
        }
    }
}
