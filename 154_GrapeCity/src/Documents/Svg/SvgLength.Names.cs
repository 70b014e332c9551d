using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// The names the SVG elements and attributes use for the length's members: each hands on to
    /// the member that does the work.
    /// </summary>
    public partial struct SvgLength
    {
        // In pixels of the element's (or render context's) user space.
        internal float CalcPixel(ISvgElement element, SvgPaintType2 dim) => ToPixels(element, dim);
        internal float GetPixelValueWith(ISvgElement element, SvgPaintType2 dim) => ToPixels(element, dim);
        internal float ToBoundingRectSize(ISvgElement element, SvgPaintType2 dim) => ToPixels(element, dim);
        internal float ToDevice(ISvgElement element, SvgPaintType2 dim) => ToPixels(element, dim);
        internal float ToMm100(ISvgElement element, SvgPaintType2 dim) => ToPixels(element, dim);
        internal float ToUserUnits(ISvgElement element, SvgPaintType2 dim) => ToPixels(element, dim);
        internal float a(ISvgElement element, SvgPaintType2 dim) => ToPixels(element, dim);

        internal float b() => ToAbsolutePixels();
        internal float c(float reference) => ToPixelsOf(reference);

        /// <summary>A number without units.</summary>
        internal bool IsNumber() => _Units == SvgLengthUnits.Number;

        internal bool IsNonNegative() => _Value >= 0;

        internal bool d() => IsAbsolute();
        internal bool e() => IsAbsoluteOrAuto();

        internal bool Validate(SvgUnitFlags dims) => AllowsFlags(dims);

        internal static SvgLength? TryParse(string token) => Parse(token);
        internal static SvgLength? g(string token) => Parse(token);

        /// <summary>The default marker size (3).</summary>
        internal static SvgLength gmn => Three;
    }
}
