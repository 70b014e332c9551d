/*
 * Fourteen int codes, 0 and 16–80, grouped by their high nibble: 16–22 under 0x10, 48–49 under
 * 0x30, and 64–65 under 0x40.
 */
namespace GrapeCity.Documents.OpenType
{
    internal enum SvgKeyCode
    {
        Value0 = 0,
        Value16 = 16,
        Value17 = 17,
        Value18 = 18,
        Value19 = 19,
        Value20 = 20,
        Value21 = 21,
        Value22 = 22,
        Value32 = 32,
        Value48 = 48,
        Value49 = 49,
        Value64 = 64,
        Value65 = 65,
        Value80 = 80
    }
}
