/*
 * Legend placements with fixed values, from Custom at 0 to Corner at 5.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum LegendPosition
    {
        Custom = 0,
        Top = 1,
        Right = 2,
        Left = 3,
        Bottom = 4,
        Corner = 5,
    }
}
