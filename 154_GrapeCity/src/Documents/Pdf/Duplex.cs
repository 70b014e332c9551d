/*
 * Paper handling for printing: single-sided, or duplex flipping on the short or long edge.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum Duplex
    {
        Simplex,
        DuplexFlipShortEdge,
        DuplexFlipLongEdge,
    }
}
