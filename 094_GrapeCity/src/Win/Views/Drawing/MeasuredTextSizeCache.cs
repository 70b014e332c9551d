/*
 * Holds the measured pixel size of a text drawn in a font, taken from a shared pool that measures
 * each distinct text and font pair once and counts how many holders use it. Dispose or the
 * finalizer returns the pool reference once, and (-1, -1) marks it as returned.
 */
using System;
using System.Drawing.Text;
using System.Drawing;
using System.Runtime.ConstrainedExecution;

namespace GrapeCity.Win.Views.Drawing
{
    internal sealed class MeasuredTextSizeCache : CriticalFinalizerObject, IDisposable
    {
        public static readonly Size InvalidTextSize = new Size(-1, -1);

        public readonly string Text;
        public readonly Font Font;

        private Size _size;

        private static MeasuredTextSizeCachePool _cachePool = new MeasuredTextSizeCachePool();

        public MeasuredTextSizeCache(string text, Font font)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            // A null text becomes empty, because the pool's key rejects null text and Dispose must
            // build the same key again.
            if (text == null)
            {
                text = string.Empty;
            }

            this.Text = text;
            this.Font = font;
            this._size = _cachePool.CreateMeasuredTextSize(text, font);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (this._size != InvalidTextSize)
            {
                _cachePool.DeleteMeasuredTextSize(this.Text, this.Font);
                this._size = InvalidTextSize;
            }
        }

        ~MeasuredTextSizeCache()
        {
            this.Dispose(false);
        }

        public Size Size { get { return this._size; } }
    }
}
