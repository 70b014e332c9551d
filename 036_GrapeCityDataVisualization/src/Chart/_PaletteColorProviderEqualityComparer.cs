/*
 * Compares palette color providers by their color option lists instead of by reference alone.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    #region ## 类 _PaletteColorProviderEqualityComparer
    public class _PaletteColorProviderEqualityComparer : IEqualityComparer<IPaletteColorProvider>
    {
        public static readonly _PaletteColorProviderEqualityComparer _paletteColorProviderEqualityComparer = new _PaletteColorProviderEqualityComparer();

        /// <summary>
        /// Two nulls are equal, and one null is not. The same reference returns true immediately.
        /// Otherwise the two color option lists are compared with the shared color option array
        /// comparer.
        /// </summary>
        public bool _equalsWith(IPaletteColorProvider a, IPaletteColorProvider b)
        {
            if (a == null && b == null) 
            {

                return true;
            }
            if (a == null || b == null) 
            {

                return false;
            }
            if (a == b) 
            {

                return true;
            }
            return _ColorOptionEqualityComparer._colorOptionArrayEqualityComparer._equalsWith(a._colorOptions, b._colorOptions);
        }
    }
    #endregion
}
