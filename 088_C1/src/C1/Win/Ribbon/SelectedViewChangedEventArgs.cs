using System;
using C1.Framework;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides data for the C1RibbonApplicationMenu.SelectedViewChanged event.
    /// </summary>
    internal class SelectedViewChangedEventArgs : EventArgs
    {
        /// <summary>
        /// A rectangle, not a view object, is carried; it is empty until assigned.
        /// </summary>
        public Rectangle SelectedView { get; set; }
    }
}
