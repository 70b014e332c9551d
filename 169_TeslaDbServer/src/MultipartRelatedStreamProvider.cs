namespace TeslaDb.Server
{
    using System.Net.Http;

    /// <summary>
    /// Keeps each part of a multipart/related body in memory, in order.
    /// </summary>
    public sealed class MultipartRelatedStreamProvider : MultipartMemoryStreamProvider
    {
    }
}
