/*
 * Twelve location levels in alphabetical order, from Address at 0 through Region at 10, ending
 * with Unsupported at 11.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum LocationLevel
    {
        Address,
        AdminDistrict,
        AdminDistrict2,
        AdminDistrict3,
        Continent,
        CountryRegion,
        Locality,
        Ocean,
        Planet,
        PostalCode,
        Region,
        Unsupported
    }
}
