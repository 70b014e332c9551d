/*
 * Acknowledges a series removal with no data; the removed item is not returned in the reply.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズの要素削除レスポンス。
    /// </summary>
    public class RemoveSeriesResponse : Response.Empty
    {
        /// <summary>
        /// Cached reply; the private constructor makes it the only locally built instance.
        /// </summary>
        public static RemoveSeriesResponse Empty { get; } = new RemoveSeriesResponse();

        private RemoveSeriesResponse() { }
        public RemoveSeriesResponse(IDataPipeReader reader) : base(reader) { }
    }
}
