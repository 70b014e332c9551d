/*
 * Computes and shares, per font, a width correction used when measuring list text. The value is
 * the width of the digit 9 measured against the device context of Graphics.Default, minus its
 * width measured by TextRenderer without a device context. Both measurements use unlimited size,
 * no padding, single line and no prefix, so the result may be positive, zero or negative. A static
 * pool keyed by font stores each value with a reference count: each constructor takes one
 * reference, reusing a stored value when an equal font is present, and Dispose releases it once.
 * ListHelper adds this value, or half of it for italic fonts, to measured widths.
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
    /// Version compatible;width bottleneck.
    /// 
    /// font width part correct.
    /// </summary>
    internal sealed class TextMeasureAmendWidthCache : CriticalFinalizerObject, IDisposable
    {
        /// <summary>
        /// Sentinel written by Dispose so that repeated calls release the pool reference only once.
        /// </summary>
        public static readonly int InvalidAmendWidthValue = -1;

        private sealed class TextMeasureAmendWidthCachePool
        {
            /// <summary>
            /// Fonts that compare equal share one entry holding the computed amend and its holder
            /// count.
            /// </summary>
            private Dictionary<Font, TextMeasureAmendWidthCacheItem> _cachePool = new Dictionary<Font, TextMeasureAmendWidthCacheItem>();

            public int CreateTextMeasureAmendWidth(Font font)
            {
                lock (this)
                {
                    TextMeasureAmendWidthCacheItem cacheItem;
                    // An equal font already in the pool reuses its value and adds a holder, which
                    // skips both measurements.
                    if (_cachePool.TryGetValue(font, out cacheItem))
                    {
                        ++cacheItem.RefCount;
                        return cacheItem.TextMeasureAmendWidth;
                    }

                    cacheItem = new TextMeasureAmendWidthCacheItem();

                    // Both measurements use the same text and flags and differ only in whether the
                    // Graphics.Default device context is passed, so their difference is the width
                    // change that context causes.
                    cacheItem.TextMeasureAmendWidth = TextRenderer.MeasureText(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext,
                                                                               "9",
                                                                               font,
                                                                               new Size(Int32.MaxValue, Int32.MaxValue),
                                                                               #region TEXT_FORMAT_FLAGS
                                                                               TextFormatFlags.NoPadding |
                                                                               TextFormatFlags.SingleLine |
                                                                               TextFormatFlags.NoPrefix)
                                                                               #endregion
                                                                               .Width -
                                                     TextRenderer.MeasureText("9",
                                                                              font,
                                                                              new Size(Int32.MaxValue, Int32.MaxValue),
                                                                              #region TEXT_FORMAT_FLAGS
                                                                              TextFormatFlags.NoPadding |
                                                                              TextFormatFlags.SingleLine |
                                                                              TextFormatFlags.NoPrefix)
                                                                              #endregion
                                                                                .Width;
                    // increase ref count.
                    cacheItem.RefCount += 1;

                    // add cache item to cache pool.
                    _cachePool.Add(font, cacheItem);

                    return cacheItem.TextMeasureAmendWidth;
                }
            }

            /// <summary>
            /// Decrements the holder count and removes the entry at zero; an unknown font is
            /// ignored, and a later request for that font measures it again.
            /// </summary>
            public void DeleteTextMeasureAmendWidth(Font font)
            {
                lock (this)
                {
                    TextMeasureAmendWidthCacheItem cacheItem;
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
            /// TextMeasureAmendWidthCacheItem
            /// </summary>
            private class TextMeasureAmendWidthCacheItem
            {
                public int TextMeasureAmendWidth = 0;
                public int RefCount = 0;
            }
        }

        private int _textMeasureWidthAmendValue;
        private Font _font;

        /// <summary>
        /// Shared by all instances, including those ListHelper creates on each text measurement.
        /// </summary>
        private static TextMeasureAmendWidthCachePool _cachePool = new TextMeasureAmendWidthCachePool();

        internal TextMeasureAmendWidthCache(Font font)
        {
            _font = font;
            // Each instance holds one pool reference from construction until Dispose.
            _textMeasureWidthAmendValue = _cachePool.CreateTextMeasureAmendWidth(font);
        }

        public int TextMeasureAmendWidthValue { get { return _textMeasureWidthAmendValue; } }

        public void Dispose()
        {
            // After the first Dispose, TextMeasureAmendWidthValue returns InvalidAmendWidthValue.
            if (_textMeasureWidthAmendValue != InvalidAmendWidthValue)
            {
                _cachePool.DeleteTextMeasureAmendWidth(_font);
                _textMeasureWidthAmendValue = InvalidAmendWidthValue;
            }
        }
    }
}
