/*
 * Carries a GraphicsContext and a rectangle to paint handlers, both fixed at construction and
 * exposed read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal class PaintContextEventArgs : EventArgs
{
    private GraphicsContext context;
    private Rectangle bounds;
    /// <summary>
    /// Keeps the context reference as given; these args never dispose it.
    /// </summary>
    public PaintContextEventArgs(GraphicsContext a, Rectangle b)
    {
        this.context = a;
        this.bounds = b;
    }

    public Rectangle Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    public GraphicsContext Context
    {
        get
        {
            return this.context;
        }
    }
}
