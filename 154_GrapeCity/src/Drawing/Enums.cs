/*
 * Declares text underline styles, None (0) through DoubleWavy (17), and tile flip modes.
 */
namespace GrapeCity.Drawing
{
    public enum TextUnderline
    {
        None,
        Words,
        Single,
        Double,
        Heavy,
        Dotted,
        HeavyDotted,
        Dashed,
        HeavyDashed,
        LongDashed,
        HeavyLongDashed,
        DotDash,
        HeavyDotDash,
        DotDotDash,
        HeavyDotDotDash,
        Wavy,
        HeavyWavy,
        DoubleWavy,
    }

    public enum TileFlipMode
    {
        None,
        Horizontal,
        Vertical,
        /// <summary>
        /// Value 3 equals Horizontal (1) | Vertical (2), though the enum carries no Flags
        /// attribute.
        /// </summary>
        HorizontalAndVertical,
    }
}
