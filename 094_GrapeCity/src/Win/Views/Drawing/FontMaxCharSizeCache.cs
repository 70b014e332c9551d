/*
 * Stores a font's widest character width together with its height, both read from the shared
 * text-metrics pool when built, and returns that pool reference on Dispose or finalization.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace GrapeCity.Win.Views.Drawing
{
    sealed class FontMaxCharSizeCache : TextMetricsCache
    {
        public static readonly Size InvalidFontMaxCharSize = Size.Empty;

        private Size _fontMaxCharSize;

        internal FontMaxCharSizeCache(Font font)
            : base(font)
        {
            var tm = _cachePool.CreateTextMetrics(font);
            this._fontMaxCharSize = new Size(tm.MaxCharWidth, tm.Height);
        }

        protected override void Dispose(bool disposing)
        {
            // Size.Empty, a 0 by 0 size, marks the reference as returned, so a repeated Dispose or
            // a later finalizer does not decrement the pool twice.
            if (this._fontMaxCharSize != InvalidFontMaxCharSize)
            {
                _cachePool.DeleteTextMetrics(this.Font);
                this._fontMaxCharSize = InvalidFontMaxCharSize;
            }
        }
        /// <summary>
        /// 字型最大字元寬度與高度
        /// </summary>
        public Size FontMaxCharSize
        {
            get
            {
                return this._fontMaxCharSize;
            }
        }
    }
}
