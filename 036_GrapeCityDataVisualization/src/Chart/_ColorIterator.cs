/*
 * Steps through a palette provider's colors with a running index, either consuming the current
 * color or only peeking at it.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;

    #region ## 类 _ColorIterator
    public class _ColorIterator : IColorIterator
    {
        private readonly IPaletteColorProvider paletteColorProvider;
        private double colorIndex;

        public _ColorIterator(IPaletteColorProvider provider)
        {
            this.paletteColorProvider = provider;
            this.colorIndex = 0;
        }

        /// <summary>
        /// Returns the color at the current index and advances only when take is true. For example,
        /// two calls with take set to true yield indices 0 and 1, and a following call with take
        /// set to false yields index 2 without moving on.
        /// </summary>
        public IColor _next(bool take)
        {
            double index = this.colorIndex;
            if (take)
            {
                this.colorIndex += 1;
            }
            return this.paletteColorProvider._colorWithIndex(index);
        }

        /// <summary>
        /// Two iterators are equal when they are the same object or when both are _ColorIterator
        /// with equal palette providers. The current index is not compared.
        /// </summary>
        public bool _equalsWith(IColorIterator iterator)
        {
            if (iterator == this as IColorIterator) return true;
            if (iterator is _ColorIterator) 
            {
                return _PaletteColorProviderEqualityComparer._paletteColorProviderEqualityComparer._equalsWith(this.paletteColorProvider, (iterator as _ColorIterator).paletteColorProvider);
            }
            return false;
        }
    }
    #endregion
}
