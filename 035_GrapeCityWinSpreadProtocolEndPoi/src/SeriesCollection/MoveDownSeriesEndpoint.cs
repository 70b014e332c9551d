/*
 * Registers the series editor's move-down operation. MoveDownSeriesRequest names the item by
 * index, and MoveDownSeriesResponse carries no data.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズの指定された箇所に項目を下に移動するエンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class MoveDownSeriesEndpoint : Endpoint<MoveDownSeriesRequest, MoveDownSeriesResponse>
    {
        /// <summary>
        /// Pairs with the MoveUp name; callers must send exactly this string.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.SeriesEditor/MoveDown";
        protected override MoveDownSeriesRequest CreateRequest(IDataPipeReader reader) => new MoveDownSeriesRequest(reader);
        protected override MoveDownSeriesResponse CreateResponse(IDataPipeReader reader) => new MoveDownSeriesResponse(reader);
    }
}
