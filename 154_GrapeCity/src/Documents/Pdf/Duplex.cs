namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Simplex is 0, so default(Duplex) means single-sided.
    /// </summary>
    internal enum Duplex
    {
        Simplex,
        DuplexFlipShortEdge,
        DuplexFlipLongEdge,
    }
}
