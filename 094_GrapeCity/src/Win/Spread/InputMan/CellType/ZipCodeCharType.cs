/*
 * Digit width codes: half-width is 1 and full-width is 2, with no member at zero.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal enum ZipCodeCharType
    {
        HalfWidthDigit = 1,
        FullWidthDigit = 2,
    }
}
