/*
 * Registers the series editor's move-up operation, the mirror of MoveDownSeriesEndpoint: an
 * index-based request and a response with no data.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズの指定された箇所に項目を上に移動するエンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class MoveUpSeriesEndpoint : Endpoint<MoveUpSeriesRequest, MoveUpSeriesResponse>
    {
        /// <summary>
        /// Callers reach this operation by sending exactly this string.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.SeriesEditor/MoveUp";
        protected override MoveUpSeriesRequest CreateRequest(IDataPipeReader reader) => new MoveUpSeriesRequest(reader);
        protected override MoveUpSeriesResponse CreateResponse(IDataPipeReader reader) => new MoveUpSeriesResponse(reader);
    }
}
