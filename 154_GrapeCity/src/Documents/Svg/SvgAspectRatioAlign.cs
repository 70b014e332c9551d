/*
 * Aspect ratio alignments, with None as zero.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgAspectRatioAlign
    {
        None = 0,
        /// <summary>
        /// X varies fastest through Min, Mid and Max within each Y row, so 1 to 9 form a three by
        /// three grid.
        /// </summary>
        XMinYMin = 1,
        XMidYMin = 2,
        XMaxYMin = 3,
        XMinYMid = 4,
        XMidYMid = 5,
        XMaxYMid = 6,
        XMinYMax = 7,
        XMidYMax = 8,
        XMaxYMax = 9,
    }
}
