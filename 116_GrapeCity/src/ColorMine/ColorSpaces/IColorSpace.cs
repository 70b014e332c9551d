using ColorMine.ColorSpaces.Comparisons;

namespace ColorMine.ColorSpaces
{
    /// <summary>
    /// Color Space interface
    /// </summary>
    /// <example>
    /// IRgb rgb = (IRgb)color;
    /// IHsl hsl = rgb.To &lt; Hsl &gt; ();
    /// </example>
    /// <example>
    /// IRgb rgb = (IRgb)color;
    /// IHsl hsl = (IHsl)rgb.To( ColorSpaceType.Hsl );
    /// </example>
    internal interface IColorSpace
    {
        /// <summary>
        /// Initializes the specified color space with Rgb values.
        /// </summary>
        /// <param name="color">Rgb color</param>
        void Initialize(IRgb color);


        /// <summary>
        /// Converts the initialized color space to a Rgb color space.
        /// </summary>
        /// <returns>Rgb color space</returns>
        IRgb ToRgb();

        /// <summary>
        /// Converts the initialized colorspace to another colorspace
        /// </summary>
        /// <typeparam name="T">Colorspace to convert to.</typeparam>
        /// <returns>Converted colorspace</returns>
        T To<T>()
            where T : IColorSpace, new();

        /// <summary>
        /// Returns a number between 0 and 1
        /// 0 when both colors are the same.
        /// 1 when colors completely different.
        /// </summary>
        /// <param name="compareToValue">Color to compare to</param>
        double Compare(IColorSpace compareToValue, IColorSpaceComparison comparer);
    }
}
