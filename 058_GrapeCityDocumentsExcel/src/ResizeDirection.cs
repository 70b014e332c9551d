/*
 * Resize direction bits; Both (3) equals Horizontal | Vertical, and None is 0.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ResizeDirection
    {
        None       = 0x0000,
        Horizontal = 0x0001,
        Vertical   = 0x0002,
        Both       = 0x0003,
    }
}
