/*
 * Outcome of a find step: none, reached end or beginning, or not found.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
    public enum FindStatus
    {
        None,
        EndOfPages,
        BeginningOfPages,
        NotFound
    }
}
