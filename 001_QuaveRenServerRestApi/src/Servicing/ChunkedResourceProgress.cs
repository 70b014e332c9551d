/*
 * Immutable progress snapshot for a chunked resource: how many chunks are ready, and whether
 * production completed or was cancelled (default false).
 */
namespace QuaveRen.Server.RestApi.Servicing
{
    internal struct ChunkedResourceProgress
    {
        public readonly int AvailableChunks;
        public readonly bool Complete;
        public readonly bool Cancelled;

        public ChunkedResourceProgress(int availableChunks, bool complete, bool cancelled = false)
        {
            AvailableChunks = availableChunks;
            Complete = complete;
            Cancelled = cancelled;
        }
    }
}
