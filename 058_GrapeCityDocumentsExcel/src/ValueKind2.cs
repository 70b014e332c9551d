/*
 * Kinds of cell value; Empty is 0, so a default ValueKind2 reads as Empty.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ValueKind2
    {
        Empty,
        Number,
        Text,
        Logical,
        Error,
        Array,
        UserDefined
    }
}
