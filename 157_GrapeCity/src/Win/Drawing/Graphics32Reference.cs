/*
 * Wraps a Graphics in a Graphics32 made by FromGraphics and exposes it, so a using block limits
 * the wrapper to one scope.
 */
using System;
using System.Drawing;

namespace GrapeCity.Win.Drawing
{
    /// <summary>
    /// GDI Plus Graphicsを管理するクラスです。
    /// </summary>
    internal class Graphics32Reference : IDisposable
    {
        private Graphics32 _graphics32 = null;

        /// <summary>
        /// Graphicsを初期化。
        /// </summary>
        public Graphics32Reference(Graphics graphics)
        {
            _graphics32 = Graphics32.FromGraphics(graphics);
        }

        /// <summary>
        /// リソースを破棄。
        /// </summary>
        public void Dispose()
        {
            // Only the Graphics32 is disposed here; the Graphics passed in is not disposed by this
            // class.
            _graphics32.Dispose();
        }

        /// <summary>
        /// Graphics。
        /// </summary>
        public Graphics32 Graphics32
        {
            get { return _graphics32; }
        }
    }
}
