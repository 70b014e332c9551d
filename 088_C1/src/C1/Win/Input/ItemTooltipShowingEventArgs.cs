/*
 * Event data for showing a tooltip for one item: index, bounds and tooltip object are fixed, text
 * and position stay settable, and the inherited Handled flag lets a handler mark it handled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.SuperTooltip;

namespace C1.Win.Input
{
    class ItemTooltipShowingEventArgs : HandledEventArgs
    {
        public ItemTooltipShowingEventArgs(int index, string text, Rectangle bounds, int x, int y, C1SuperTooltipBase tooltip)
        {
            Index = index;
            Text = text;
            Bounds = bounds;
            X = x;
            Y = y;
            Tooltip = tooltip;
        }

        public int Index { get; }

        public string Text { get; set; }

        public Rectangle Bounds { get; }

        /// <summary>
        /// X and Y start from the constructor's values and a handler may reassign them.
        /// </summary>
        public int X { get; set; }

        public int Y { get; set; }

        public C1SuperTooltipBase Tooltip { get; }
    }
}
