/*
 * Passes a NumberFormatInfo to handlers; the property has no setter, so changes must go through
 * that same instance.
 */
namespace C1.Win.Ribbon
{
    internal class PrepareNumberFormatEventArgs : System.EventArgs
    {
        internal PrepareNumberFormatEventArgs(System.Globalization.NumberFormatInfo numberFormat)
        {
            NumberFormat = numberFormat;
        }

        public System.Globalization.NumberFormatInfo NumberFormat { get; }
    }
}
