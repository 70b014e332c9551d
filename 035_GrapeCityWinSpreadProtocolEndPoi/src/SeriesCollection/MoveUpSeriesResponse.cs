/*
 * An empty reply to move-up that carries no properties and only reports that the call completed.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタの項目を上に移動するレスポンス。
    /// </summary>
    public class MoveUpSeriesResponse : Response.Empty
    {
        /// <summary>
        /// Shared instance; the private constructor prevents building other instances locally.
        /// </summary>
        public static MoveUpSeriesResponse Empty { get; } = new MoveUpSeriesResponse();

        private MoveUpSeriesResponse() { }
        public MoveUpSeriesResponse(IDataPipeReader reader) : base(reader) { }
    }
}
