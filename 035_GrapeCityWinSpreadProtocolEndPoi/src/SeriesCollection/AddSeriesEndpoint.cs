/*
 * Registers the series editor's add-item operation, creating AddSeriesRequest and
 * AddSeriesResponse from incoming pipe data. It follows the same pattern as the plot area add-item
 * endpoint.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズの要素追加エンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class AddSeriesEndpoint : Endpoint<AddSeriesRequest, AddSeriesResponse>
    {
        /// <summary>
        /// Callers must send this exact name to reach this operation.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.SeriesEditor/AddItem";
        protected override AddSeriesRequest CreateRequest(IDataPipeReader reader) => new AddSeriesRequest(reader);
        protected override AddSeriesResponse CreateResponse(IDataPipeReader reader) => new AddSeriesResponse(reader);
    }
}
