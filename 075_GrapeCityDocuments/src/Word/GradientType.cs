/*
 * Codes gradient shapes. Zero is Shape, and Linear is 3.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum GradientType
    {
        Shape = 0,
        Circle = 1,
        Rectangle = 2,
        Linear = 3,
    }
#pragma warning restore 1591
}
