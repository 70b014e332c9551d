/*
 * Unknown is zero; the other members are lowercase tag names in alphabetical order.
 */
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// OpenType baseline tags.
    /// </summary>
    internal enum BaselineTag
    {
        Unknown = 0,
        hang = 1,
        icfb = 2,
        icft = 3,
        ideo = 4,
        idtp = 5,
        math = 6,
        romn = 7,
    }
}
