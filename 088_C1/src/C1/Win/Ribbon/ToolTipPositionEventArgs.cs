using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides data for the <see cref="C1RibbonToolTip.Position"/> event.
    /// </summary>
    public class ToolTipPositionEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor parameter order differs from the assignment order, which has no effect since
        /// each value lands in its own property.
        /// </summary>
        public ToolTipPositionEventArgs(Rectangle componentBounds, Point location, string text, Component component)
        {
            Text = text;
            // Location and Text start as the proposed values and stay settable, so a handler can
            // move or reword the tooltip; the bounds and component stay fixed for reference.
            Location = location;
            ComponentBounds = componentBounds;
            Component = component;
        }

        /// <summary>
        /// Gets <see cref="Component"/> which tool tip is displayed for.
        /// </summary>
        public Component Component { get; }

        /// <summary>
        /// Gets or sets the location of the tool tip.
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// Gets the bounds of the component being showing tool tip for.
        /// </summary>
        public Rectangle ComponentBounds { get; }

        /// <summary>
        /// Gets or sets a text displaying in tool tip.
        /// </summary>
        public string Text { get; set; }
    }
}
