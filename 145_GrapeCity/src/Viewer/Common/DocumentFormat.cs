/*
 * Identifies which of three formats a document or report uses.
 */
namespace GrapeCity.Viewer.Common
{
    public enum DocumentFormat
    {
        Rpx,
        Rdf,
        Rdlx
    }
}
