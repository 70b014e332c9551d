/*
 * Query scopes where Both, 3, equals GeneralZipCode 1 plus CompanyZipCode 2.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal enum ZipCodeQueryMode
    {
        GeneralZipCode = 1,
        CompanyZipCode = 2,
        Both = 3
    }
}
