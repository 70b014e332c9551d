/*
 * Lists four horizontal alignment modes: general, left, center and distributed.
 */
namespace GrapeCity.Documents.Excel
{
    enum HorizontalJustifyMode
    {
        general,
        left,
        center,
        distributed
    }
}
