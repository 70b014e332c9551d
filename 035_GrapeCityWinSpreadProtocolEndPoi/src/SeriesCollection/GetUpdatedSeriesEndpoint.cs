/*
 * Registers the series editor's operation that fetches the data of a single series item by index.
 * The request is GetUpdatedSeriesRequest, and the reply is a single SeriesItemData.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタの指定された更新エンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class GetUpdatedSeriesEndpoint : Endpoint<GetUpdatedSeriesRequest, GetUpdatedSeriesResponse>
    {
        /// <summary>
        /// Callers select this operation with this exact string.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.SeriesEditor/GetUpdatedItem";
        protected override GetUpdatedSeriesRequest CreateRequest(IDataPipeReader reader) => new GetUpdatedSeriesRequest(reader);
        protected override GetUpdatedSeriesResponse CreateResponse(IDataPipeReader reader) => new GetUpdatedSeriesResponse(reader);
    }
}
