/*
 * Classifies a reference as a constant, a plain reference, a lambda or other.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ReferenceKind2
    {
        Const,
        Reference,
        Other,
        Lambda
    }
}
