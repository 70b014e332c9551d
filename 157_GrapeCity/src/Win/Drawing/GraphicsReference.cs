/*
 * Holds the System.Drawing.Graphics taken from a Graphics32, so that a using block disposes that
 * Graphics object when the block ends.
 */
using System;

namespace GrapeCity.Win.Drawing
{
    internal class GraphicsReference : IDisposable
    {
        System.Drawing.Graphics _Graphics = null;

        public GraphicsReference(Graphics32 g)
        {
            _Graphics = g.Graphics;
        }

        #region IDisposable Members

        public void Dispose()
        {
            _Graphics.Dispose();
        }

        #endregion

        public System.Drawing.Graphics Graphics
        {
            get { return _Graphics; }
        }
    }
}
