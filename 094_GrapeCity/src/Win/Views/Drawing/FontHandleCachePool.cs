/*
 * Shares one GDI font handle among callers asking for equal Font objects, and counts references so
 * the handle is deleted only after the last matching release. Both methods lock the pool instance,
 * so calls from other threads and from finalizers see consistent counts.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Drawing;
using System.Collections.Generic;

namespace GrapeCity.Win.Views.Drawing
{
    internal class FontHandleCachePool
    {
        private Dictionary<Font, FontHandleCacheItem> _cachePool = new Dictionary<Font, FontHandleCacheItem>();

        /// <summary>
        /// Told of every handle created and deleted; once past its thresholds of 500 and 1000 live
        /// handles it can force garbage collections, whose finalizers release pooled handles.
        /// </summary>
        public static HandleCollector FontHandleCollector = new HandleCollector("GdiFontHandle", 500, 1000);
        public IntPtr CreateFontHandle(Font font)
        {
            lock (this)
            {
                FontHandleCacheItem cacheItem;
                if (this._cachePool.TryGetValue(font, out cacheItem))
                {
                    cacheItem.RefCount++;
                    return cacheItem.Handle;
                }
                // A zero handle is returned to the caller but is neither cached nor counted, so
                // its later DeleteFontHandle finds no entry.
                IntPtr newGdiHandle = font.ToHfont();
                if (newGdiHandle != IntPtr.Zero)
                {
                    cacheItem = new FontHandleCacheItem();
                    cacheItem.Handle = newGdiHandle;
                    cacheItem.RefCount++;
                    this._cachePool.Add(font, cacheItem);
                    FontHandleCollector.Add();
                }
                return newGdiHandle;
            }
        }

        public void DeleteFontHandle(Font font)
        {
            lock (this)
            {
                FontHandleCacheItem cacheItem;
                if (this._cachePool.TryGetValue(font, out cacheItem))
                {
                    cacheItem.RefCount--;
                    if (cacheItem.RefCount <= 0)
                    {
                        // If DeleteObject fails, the entry is kept with a count of zero or less,
                        // so a later create for an equal font reuses that handle.
                        if (UnsafeNativeMethods.DeleteObject(cacheItem.Handle))
                        {
                            this._cachePool.Remove(font);
                            FontHandleCollector.Remove();
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("Delete native font handle fail!");
                        }
                    }

                }
            }
        }

        private class FontHandleCacheItem
        {
            public IntPtr Handle;
            public int RefCount;
        }
    }
}
