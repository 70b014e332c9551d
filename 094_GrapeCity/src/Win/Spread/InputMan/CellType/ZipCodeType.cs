/*
 * Two zip code kinds, with Office as the default zero value.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal enum ZipCodeType
    {
        Office,
        PostOfficeBox,
    }
}
