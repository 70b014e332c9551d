/*
 * Registers the move-up call of the chart collection editor, binding its route name to the request
 * and the empty response that the factories rebuild from the pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// As a shared export, one instance serves every import.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class MoveUpSpreadChartEndpoint
        : Endpoint<MoveUpSpreadChartRequest, MoveUpSpreadChartResponse>
    {
        /// <summary>
        /// Identifies this endpoint on the pipe; callers must send this exact key.
        /// </summary>
        public override string Name { get; } = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/MoveUp";

        protected override MoveUpSpreadChartRequest CreateRequest(
            IDataPipeReader reader)
                => new MoveUpSpreadChartRequest(reader);

        protected override MoveUpSpreadChartResponse CreateResponse(
            IDataPipeReader reader)
                => new MoveUpSpreadChartResponse(reader);
    }
}
