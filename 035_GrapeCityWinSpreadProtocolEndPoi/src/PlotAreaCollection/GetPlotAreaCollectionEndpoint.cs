/*
 * Registers the plot area editor's get-items operation, through which the client passes its view
 * model and receives the plot area collection. The Shared export keeps one endpoint instance per
 * composition container.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection
{
    /// <summary>
    /// プロットエリアエディタのプロットエリアコレクション取得エンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class GetPlotAreaCollectionEndpoint : Endpoint<GetPlotAreaCollectionRequest, GetPlotAreaCollectionResponse>
    {
        /// <summary>
        /// Uses the same editor prefix as AddPlotAreaEndpoint, differing only in the suffix after
        /// the slash.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/GetItems";
        protected override GetPlotAreaCollectionRequest CreateRequest(IDataPipeReader reader) => new GetPlotAreaCollectionRequest(reader);
        protected override GetPlotAreaCollectionResponse CreateResponse(IDataPipeReader reader) => new GetPlotAreaCollectionResponse(reader);
    }
}
