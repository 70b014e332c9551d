using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// This class is used in <see cref="SpreadSheet" /> styles.
    /// </summary>
    public static class DockExtensions
    {
        /// <summary>
        /// Returns orientation corresponding to dock. (Dock.Left -> Orientation.Horizontal, Dock.Top -> Orientation.Vertical).
        /// </summary>
        public static Orientation GetOrientation(this Dock dock)
        {
            // Left and Right give Horizontal; Top and Bottom give Vertical. Any value outside the
            // four names, such as (Dock)7, throws ArgumentException.
            switch (dock)
            {
                case Dock.Left:
                case Dock.Right:
                    return Orientation.Horizontal;
                case Dock.Top:
                case Dock.Bottom:
                    return Orientation.Vertical;
            }
            throw new ArgumentException();
        }

        /// <summary>
        /// Returns Dock in opposite to the current direction
        /// </summary>
        public static Dock GetOpposite(this Dock dock)
        {
            // Applying this twice returns the input. Undefined values throw ArgumentException.
            switch (dock)
            {
                case Dock.Left:
                    return Dock.Right;
                case Dock.Top:
                    return Dock.Bottom;
                case Dock.Right:
                    return Dock.Left;
                case Dock.Bottom:
                    return Dock.Top;
            }
            throw new ArgumentException();
        }
    }
}
