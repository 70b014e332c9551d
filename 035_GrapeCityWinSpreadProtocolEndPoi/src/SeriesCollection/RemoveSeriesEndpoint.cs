/*
 * Registers the series editor's remove-item operation, reading an index-based RemoveSeriesRequest
 * and an empty RemoveSeriesResponse from the pipe.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズの要素削除エンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class RemoveSeriesEndpoint : Endpoint<RemoveSeriesRequest, RemoveSeriesResponse>
    {
        /// <summary>
        /// Callers select this operation with this exact string, which shares the series editor
        /// prefix with the other series endpoints.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.SeriesEditor/RemoveItem";
        protected override RemoveSeriesRequest CreateRequest(IDataPipeReader reader) => new RemoveSeriesRequest(reader);
        protected override RemoveSeriesResponse CreateResponse(IDataPipeReader reader) => new RemoveSeriesResponse(reader);
    }
}
