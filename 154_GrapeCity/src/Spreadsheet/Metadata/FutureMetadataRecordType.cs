/*
 * Distinguishes the two kinds of future metadata record: dynamic arrays and rich data.
 */
namespace GrapeCity.Spreadsheet.Metadata
{
    internal enum FutureMetadataRecordType
    {
        DynamicArray,
        RichData
    }
}
