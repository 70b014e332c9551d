/*
 * Registers the plot area editor's add-item operation with the design-tools protocol. It pairs
 * AddPlotAreaRequest with AddPlotAreaResponse and rebuilds each from the data pipe when a message
 * arrives.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection
{
    /// <summary>
    /// プロットエリアエディタのプロットエリアの要素追加エンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class AddPlotAreaEndpoint : Endpoint<AddPlotAreaRequest, AddPlotAreaResponse>
    {
        /// <summary>
        /// Callers address this operation by this exact string, so the sender must use the same
        /// value.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/AddItem";
        protected override AddPlotAreaRequest CreateRequest(IDataPipeReader reader) => new AddPlotAreaRequest(reader);
        protected override AddPlotAreaResponse CreateResponse(IDataPipeReader reader) => new AddPlotAreaResponse(reader);
    }
}
