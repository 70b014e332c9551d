/*
 * Seven scopes, from dataOnly at 0 up to world at 6.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum MapRegionScope
    {
        dataOnly,
        postalCode,
        county,
        state,
        countryRegion,
        countryRegionList,
        world
    }
}
