/*
 * Registers the move-down call of the chart collection editor, binding its route name to the
 * request and the empty response that the factories rebuild from the pipe.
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
    public class MoveDownSpreadChartEndpoint
        : Endpoint<MoveDownSpreadChartRequest, MoveDownSpreadChartResponse>
    {
        /// <summary>
        /// This is the key the endpoint is found by on the pipe.
        /// </summary>
        public override string Name { get; } = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/MoveDown";

        protected override MoveDownSpreadChartRequest CreateRequest(
            IDataPipeReader reader)
                => new MoveDownSpreadChartRequest(reader);

        protected override MoveDownSpreadChartResponse CreateResponse(
            IDataPipeReader reader)
                => new MoveDownSpreadChartResponse(reader);
    }
}
