using System.Collections.Generic;

namespace GrapeCity.DataVisualization.TypeScript
{
    /// <summary>
    /// An order given by a compare function: a negative result puts the first item first, a
    /// positive one the second, zero keeps them equal.
    /// </summary>
    public class SortingComparer<T> : IComparer<T>
    {
        private readonly System.Func<T, T, double> _compare;

        public SortingComparer(System.Func<T, T, double> compare)
        {
            _compare = compare;
        }

        public SortingComparer(System.Comparison<T> comparison)
        {
            _compare = (a, b) => comparison(a, b);
        }

        public int Compare(T x, T y)
        {
            var result = _compare(x, y);
            return result < 0 ? -1 : result > 0 ? 1 : 0;
        }
    }
}
