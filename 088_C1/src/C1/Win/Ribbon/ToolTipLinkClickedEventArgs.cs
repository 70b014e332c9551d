using System;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides data for the <see cref="C1RibbonToolTip.LinkClicked"/> event.
    /// </summary>
    public class ToolTipLinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Values are stored unchanged; an empty or null reference or target is passed on to
        /// handlers as is.
        /// </summary>
        public ToolTipLinkClickedEventArgs(MouseButtons button, string hRef, string target)
        {
            Button = button;
            // The reference is kept read-only, so a handler can read where the link points but
            // cannot redirect it through these arguments.
            HRef = hRef;
            Target = target;
        }

        /// <summary>
        /// Gets a <see cref="MouseButtons"/> object indicating the mouse button that was pressed.
        /// </summary>
        public MouseButtons Button { get; }

        /// <summary>
        /// Gets reference to the link's destination.
        /// </summary>
        public string HRef { get; }

        /// <summary>
        /// Gets target of the link.
        /// </summary>
        public string Target { get; }
    }
}
