using System;
using System.Drawing;

namespace C1.Win.Util
{
    /// <summary>
    /// Provides event arguments for an event that is raised when the bounds of a control changed.
    /// </summary>
    public class BoundsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="oldValue">The old bounds of the control.</param>
        /// <param name="newValue">The new bounds possibly applied to the control.</param>
        public BoundsChangedEventArgs(Rectangle oldValue, Rectangle newValue)
        {
            // newValue may not have been applied to the control yet.
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Gets the old <see cref="Rectangle" /> specifying the bounds.
        /// </summary>
        public Rectangle OldValue { get; }

        /// <summary>
        /// Gets the new <see cref="Rectangle" /> specifying the bounds.
        /// </summary>
        public Rectangle NewValue { get; }
    }
}
