/*
 * Gives handlers an item's hot, pressed, enabled and dropped-down flags, which only this assembly
 * sets, and lets them write back fore colors.
 */
using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides data for the <see cref="RibbonForm.UpdatingItemStyle"/>.
    /// </summary>
    public class UpdatingItemStyleEventArgs : EventArgs
    {
        public UpdatingItemStyleEventArgs(RibbonItem2 item)
        {
            RibbonItem = item;
        }

        /// <summary>
        /// Gets the ribbon item.
        /// </summary>
        public RibbonItem2 RibbonItem { get; }

        /// <summary>
        /// Both fore colors start as Color.Empty until a handler or this assembly sets them.
        /// </summary>
        public Color ForeColorEditor { get; set; }

        public Color ForeColor { get; set; }

        public bool IsHot { get; internal set; }

        public bool IsPressed { get; internal set; }

        public bool IsEnabled { get; internal set; }

        public bool IsDroppedDown { get; internal set; }
    }
}
