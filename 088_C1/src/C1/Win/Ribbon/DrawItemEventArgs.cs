using System;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides data for the <see cref="RibbonForm.DrawItem"/> event.
    /// </summary>
    public class DrawItemEventArgs : EventArgs
    {
        /// <summary>
        /// Only the event source can build these arguments; every value is stored as given, with no
        /// null checks, so a null item fails later in DrawBackground.
        /// </summary>
        internal DrawItemEventArgs(Graphics g, Rectangle rect, Font font, Color color, RibbonItem2 item, DrawItemState state)
        {
            Graphics = g;
            Bounds = rect;
            Font = font;
            ForeColor = color;
            Item = item;
            State = state;
        }

        /// <summary>
        /// Gets the rectangle in which to paint.
        /// </summary>
        public Rectangle Bounds { get; }

        /// <summary>
        /// Gets the font of item.
        /// </summary>
        public Font Font { get; }

        /// <summary>
        /// Gets the fore color of text of item.
        /// </summary>
        public Color ForeColor { get; }

        /// <summary>
        /// Represents the drawing surface of a Rectangle .
        /// </summary>
        public Graphics Graphics { get; }

        /// <summary>
        /// Gets the item being drawn.
        /// </summary>
        public RibbonItem2 Item { get; }

        /// <summary>
        /// Gets the state of the item being drawn.
        /// </summary>
        public DrawItemState State { get; }

        /// <summary>
        /// Draws own background.
        /// </summary>
        public virtual void DrawBackground()
        {
            // Renders with the style of the first child element, so it throws if the item's
            // element has no children; state is not consulted here.
            Item.XRibbonElement.RenderContent(Item.XRibbonElement.Children[0].RenderStyle, Graphics, null, Bounds);
        }
    }
}
