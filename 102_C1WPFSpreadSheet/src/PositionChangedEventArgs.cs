using System;
using System.Windows;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Provides data for events that report a change of position.
    /// </summary>
    public class PositionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PositionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="previousPosition">The previous position.</param>
        public PositionChangedEventArgs(Point previousPosition) {
            // The point is stored as given, and handlers only read it because the setter is
            // private.
            PreviousPosition = previousPosition;
        }

        /// <summary>
        /// Gets the previous position.
        /// </summary>
        public Point PreviousPosition {
            get;
            private set;
        }
    }
}
