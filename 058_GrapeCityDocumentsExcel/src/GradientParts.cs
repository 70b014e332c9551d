/*
 * Gradient parts as distinct bits; All is 0x7f, which covers all seven, although the enum has no
 * Flags attribute.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum GradientParts
    {
        None = 0,
        Degree = 1,
        Left = 2,
        Right = 4,
        Top = 8,
        Bottom = 0x10,
        Stops = 0x20,
        FillType = 0x40,
        All = 0x7f
    }
}
