/*
 * Shares one TEXTMETRIC per font across all TextMetricsCache objects, fetched through
 * TextRenderHelper on first request and kept until deletes balance creates. Both methods lock the
 * pool instance.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Win.Views.Drawing
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    internal class TextMetricsCachePool
    {
        private Dictionary<Font, TextMetricsCacheItem> _cachePool = new Dictionary<Font, TextMetricsCacheItem>();
        public NativeMethods.TEXTMETRIC CreateTextMetrics(Font font)
        {
            lock (this)
            {
                TextMetricsCacheItem cacheItem;
                if (this._cachePool.TryGetValue(font, out cacheItem))
                {
                    cacheItem.RefCount++;
                    return cacheItem.TextMetrics;
                }
                cacheItem = new TextMetricsCacheItem();
                // A miss builds a SafeFontHandle for the lookup, taking the font-handle pool's
                // lock inside this one; the handle's pool reference is released by its finalizer.
                cacheItem.TextMetrics = TextRenderHelper.GetTextMetrics(new SafeFontHandle(font));
                cacheItem.RefCount++;
                this._cachePool.Add(font, cacheItem);
                return cacheItem.TextMetrics;
            }
        }

        public void DeleteTextMetrics(Font font)
        {
            lock (this)
            {
                TextMetricsCacheItem cacheItem;
                if (this._cachePool.TryGetValue(font, out cacheItem))
                {
                    cacheItem.RefCount--;
                    // The entry is removed once the count reaches zero; a delete for a font with
                    // no entry is ignored.
                    if (cacheItem.RefCount <= 0)
                    {
                        this._cachePool.Remove(font);
                    }

                }
            }
        }

        private class TextMetricsCacheItem
        {
            public NativeMethods.TEXTMETRIC TextMetrics;
            public int RefCount;
        }
    }
}
