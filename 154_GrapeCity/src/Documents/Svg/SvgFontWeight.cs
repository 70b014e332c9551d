/*
 * Font weight keywords numbered 0 to 3, followed by numeric weights.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgFontWeight
    {
        Normal = 0,
        Bold = 1,
        Bolder = 2,
        Lighter = 3,
        /// <summary>
        /// Each numeric member equals its weight, so W700 casts to 700.
        /// </summary>
        W100 = 100,
        W200 = 200,
        W300 = 300,
        W400 = 400,
        W500 = 500,
        W600 = 600,
        W700 = 700,
        W800 = 800,
        W900 = 900,
    }
}
