/*
 * Compares value color providers by their merged lists of value-bound palette items instead of by
 * reference alone.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    #region ## 类 _ValueColorProviderEqualityComparer
    public class _ValueColorProviderEqualityComparer : IEqualityComparer<IValueColorProvider>
    {
        public static readonly _ValueColorProviderEqualityComparer _valueColorProviderEqualityComparer = new _ValueColorProviderEqualityComparer();

        /// <summary>
        /// Two nulls are equal, and one null is not. The same reference returns true immediately.
        /// Otherwise the two palette item lists are compared with the shared palette item array
        /// comparer.
        /// </summary>
        public bool _equalsWith(IValueColorProvider a, IValueColorProvider b)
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
            return _PaletteItemOptionEqualityComparer._paletteItemOptionArrayEqualityComparer._equalsWith(a._colorWithValueOptions, b._colorWithValueOptions);
        }
    }
    #endregion
}
