/*
 * Shares one measured pixel height per font among all holders through a static, reference-counted
 * pool. The constructor asks the pool for the font's height. The first request measures the digit
 * 9 with TextRenderer using no padding, single line and no prefix; later requests for an equal
 * font reuse the stored value and raise its count. Dispose hands its reference back once, and the
 * pool drops the entry when the count reaches zero, so a later request measures again. Access to
 * the pool is serialized by locking the pool instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.ConstrainedExecution;
using System.Windows.Forms;
using System.Diagnostics;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

using Font = System.Drawing.Font;
namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Conditional Constrained Execution Region For Font
    /// </summary>
    internal sealed class MeasuredFontHeightCache : CriticalFinalizerObject, IDisposable
    {
        /// <summary>
        /// Sentinel stored by Dispose so that a second Dispose does not release the pool reference
        /// again.
        /// </summary>
        public static readonly int InvalidValue = -1;

        private sealed class MeasuredFontHeightInPixelCachePool
        {
            /// <summary>
            /// Keyed by Font, so fonts that compare equal share one entry; each entry holds its
            /// measured height and the number of current holders.
            /// </summary>
            private Dictionary<Font, MeasuredFontHeightInPixelCacheItem> _cachePool = new Dictionary<Font, MeasuredFontHeightInPixelCacheItem>();

            public int CreateMeasuredFontHeightInPixel(Font font)
            {
                lock (this)
                {
                    MeasuredFontHeightInPixelCacheItem cacheItem;
                    if (_cachePool.TryGetValue(font, out cacheItem))
                    {
                        ++cacheItem.RefCount;
                        return cacheItem.MeasuredFontHeightInPixel;
                    }

                    cacheItem = new MeasuredFontHeightInPixelCacheItem();

                    // Measured at an unlimited size so the single character is never constrained;
                    // only the height is kept.
                    cacheItem.MeasuredFontHeightInPixel = TextRenderer.MeasureText("9",
                                                                                   font,
                                                                                   new Size(Int32.MaxValue, Int32.MaxValue),
                                                                                   #region TEXT_FORMAT_FLAGS
                                                                                   TextFormatFlags.NoPadding |
                                                                                   TextFormatFlags.SingleLine |
                                                                                   TextFormatFlags.NoPrefix)
                                                                                   #endregion
                                                                                    .Height;
                                                                                   
                   
                    // increase ref count.
                    cacheItem.RefCount += 1;

                    // add cache item to cache pool.
                    _cachePool.Add(font, cacheItem);

                    return cacheItem.MeasuredFontHeightInPixel;
                }
            }

            public void DeleteMeasuredFontHeightInPixel(Font font)
            {
                lock (this)
                {
                    MeasuredFontHeightInPixelCacheItem cacheItem;
                    // Releasing a font that has no entry is ignored; otherwise the count drops by
                    // one and the entry is removed at zero.
                    if (_cachePool.TryGetValue(font, out cacheItem))
                    {
                        --cacheItem.RefCount;
                        if (cacheItem.RefCount <= 0)
                        {
                            _cachePool.Remove(font);
                        }
                    }
                }
            }

            /// <summary>
            /// MeasuredFontHeightInPixelCacheItem
            /// </summary>
            private class MeasuredFontHeightInPixelCacheItem
            {
                public int MeasuredFontHeightInPixel = 0;
                public int RefCount = 0;
            }
        }

        private int _measuredFontHeightInPiexel;
        private Font _font;

        /// <summary>
        /// Static, so every instance shares the same pool.
        /// </summary>
        private static MeasuredFontHeightInPixelCachePool _cachePool = new MeasuredFontHeightInPixelCachePool();

        internal MeasuredFontHeightCache(Font font)
        {
            _font = font;
            // Each construction takes one pool reference, which Dispose releases.
            _measuredFontHeightInPiexel = _cachePool.CreateMeasuredFontHeightInPixel(font);
        }

        public int FontHeightInPixel { get { return _measuredFontHeightInPiexel; } }

        public void Dispose()
        {
            // Only the first Dispose releases the reference; afterwards FontHeightInPixel returns
            // InvalidValue.
            if (_measuredFontHeightInPiexel != InvalidValue)
            {
                _cachePool.DeleteMeasuredFontHeightInPixel(_font);
                _measuredFontHeightInPiexel = InvalidValue;
            }
        }
    }
}
