/*
 * Registers the get-updated-item call of the chart collection editor. The request names a view
 * model and an index, and the response returns that chart's data.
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
    public class GetUpdatedSpreadChartEndpoint
        : Endpoint<GetUpdatedSpreadChartRequest, GetUpdatedSpreadChartResponse>
    {
        /// <summary>
        /// Identifies the endpoint on the pipe; editing it changes the route for every caller.
        /// </summary>
        public override string Name { get; }
            = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/GetUpdatedItem";

        protected override GetUpdatedSpreadChartRequest CreateRequest(
            IDataPipeReader reader)
                => new GetUpdatedSpreadChartRequest(reader);

        protected override GetUpdatedSpreadChartResponse CreateResponse(
            IDataPipeReader reader)
                => new GetUpdatedSpreadChartResponse(reader);
    }
}
