/*
 * Registers the series editor's get-items operation. It takes the view model in
 * GetSeriesCollectionRequest and answers with the series list as an array in
 * GetSeriesCollectionResponse.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズコレクション取得エンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class GetSeriesCollectionEndpoint : Endpoint<GetSeriesCollectionRequest, GetSeriesCollectionResponse>
    {
        /// <summary>
        /// This string is what callers send to select this operation.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.SeriesEditor/GetItems";
        protected override GetSeriesCollectionRequest CreateRequest(IDataPipeReader reader) => new GetSeriesCollectionRequest(reader);
        protected override GetSeriesCollectionResponse CreateResponse(IDataPipeReader reader) => new GetSeriesCollectionResponse(reader);
    }
}
