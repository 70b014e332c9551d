/*
 * Save options: Default (value 0), Linearized, or IncrementalUpdate.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum SaveMode
    {
        Default,
        Linearized,
        IncrementalUpdate,
    }
}
