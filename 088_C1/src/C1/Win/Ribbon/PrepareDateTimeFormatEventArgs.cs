/*
 * Passes a DateTimeFormatInfo to handlers; since the property has no setter, any change has to be
 * made on that same instance.
 */
namespace C1.Win.Ribbon
{
    internal class PrepareDateTimeFormatEventArgs : System.EventArgs
    {
        internal PrepareDateTimeFormatEventArgs(System.Globalization.DateTimeFormatInfo dateTimeFormat)
        {
            DateTimeFormat = dateTimeFormat;
        }

        public System.Globalization.DateTimeFormatInfo DateTimeFormat { get; }
    }
}
