/*
 * Mode for Worksheet4.GetUsedRange: Default (0), Graphics or Json.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum UsedRangeOptions
    {
        Default,
        Graphics,
        Json,
    }
}
