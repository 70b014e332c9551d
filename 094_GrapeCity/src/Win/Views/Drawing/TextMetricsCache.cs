/*
 * Base for caches that each take one reference on a font's text metrics from a static pool shared
 * by all subclasses.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Runtime.ConstrainedExecution;

namespace GrapeCity.Win.Views.Drawing
{
    internal abstract class TextMetricsCache : CriticalFinalizerObject, IDisposable
    {
        public readonly Font Font;

        protected static TextMetricsCachePool _cachePool = new TextMetricsCachePool();

        internal TextMetricsCache(Font font)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            this.Font = font;
        }

        /// <summary>
        /// 釋放
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subclasses override this to give back their pool reference; it runs from Dispose and
        /// from the finalizer, so it must tolerate a second call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        ~TextMetricsCache()
        {
            this.Dispose(false);
        }
    }
}
