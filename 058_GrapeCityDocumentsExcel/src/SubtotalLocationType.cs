/*
 * Subtotal placement, Top or Bottom, with Top as the default value 0.
 */
namespace GrapeCity.Documents.Excel
{
    public enum SubtotalLocationType
    {
        Top,
        Bottom
    }
}
