/*
 * Internal byte modes for handling a this-row structured reference; Standard is 0.
 */
namespace GrapeCity.CalcEngine
{
    enum StructuredReferenceThisRowMode : byte
    {
        Standard,
        IgnoreContextRow,
        ConvertToRange,
        ConvertToRangeFromDefinedName,
    }
}
