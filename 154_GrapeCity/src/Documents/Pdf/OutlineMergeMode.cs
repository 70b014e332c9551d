/*
 * How outlines are merged: none, all, or those linked with merged objects.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum OutlineMergeMode
    {
        None,
        All,
        LinkedWithMergedObjects,
    }
}
