/*
 * Writing modes for text; horizontal top to bottom is zero.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgWritingMode
    {
        HorizontalTopToBottom = 0,
        VerticalRightToLeft = 1,
        VerticalLeftToRight = 2,
    }
}
