/*
 * Carries tool tip text that event handlers may replace.
 */
using System;

namespace C1.Win.Ribbon
{
    internal class ElementToolTipEventArgs : EventArgs
    {
        public ElementToolTipEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        /// <summary>
        /// Only code in this assembly can assign the element name.
        /// </summary>
        public string ElementName { get; internal set; }
    }
}
