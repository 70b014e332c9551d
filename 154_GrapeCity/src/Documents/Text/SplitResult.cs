/*
 * Three-way outcome with implicit values Split = 0, FitAll = 1, CannotSplit = 2.
 */
namespace GrapeCity.Documents.Text
{
    public enum SplitResult
    {
        Split,
        FitAll,
        CannotSplit
    }
}
