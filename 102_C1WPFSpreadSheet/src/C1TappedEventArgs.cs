using System.Windows;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Provides data for tap events.
    /// </summary>
    public class C1TappedEventArgs : C1InputEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1TappedEventArgs"/> class.
        /// </summary>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        public C1TappedEventArgs(RoutedEventArgs originalArgs) : base(originalArgs)
        {
        }
    }
}
