using System.Globalization;

namespace GrapeCity.DataVisualization.Chart.Resources
{
    internal partial class GrapeCity_DataVisualization_Chart
    {
        /// <summary>
        /// The lookup of the library's message strings. The resource that holds them is not in the
        /// sources, so a lookup returns the key it was given.
        /// </summary>
        internal static readonly _KeyLookup c = new _KeyLookup();

        internal static CultureInfo d
        {
            get
            {
                return Culture;
            }
        }

        /// <summary>
        /// Names read by key; their text is hidden, so each holds its key.
        /// </summary>
        internal static class All
        {
            internal const string GrapePicture_ialq = "GrapePicture_ialq";
        }

        internal sealed class _KeyLookup
        {
            internal string GetString(string key, CultureInfo culture)
            {
                return key;
            }
        }
    }
}
