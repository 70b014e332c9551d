namespace ColorMine.ColorSpaces
{
    /// <summary>
    /// Hue, Saturation, Luminanace
    /// </summary>
    internal interface IHsl : IColorSpace
    {
        /// <summary>
        /// Hue, saturation and lightness components.
        /// </summary>
        double H { get; set; }
        double S { get; set; }
        double L { get; set; }
    }
}
