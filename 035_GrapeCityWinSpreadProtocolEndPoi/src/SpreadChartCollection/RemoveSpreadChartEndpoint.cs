/*
 * Registers the remove-item call of the chart collection editor, pairing a request that names the
 * chart by index with an empty response.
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
    public class RemoveSpreadChartEndpoint
        : Endpoint<RemoveSpreadChartRequest, RemoveSpreadChartResponse>
    {
        /// <summary>
        /// Identifies the endpoint on the pipe; editing it reroutes every caller.
        /// </summary>
        public override string Name { get; }
            = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/RemoveItem";

        protected override RemoveSpreadChartRequest CreateRequest(
            IDataPipeReader reader)
                => new RemoveSpreadChartRequest(reader);

        protected override RemoveSpreadChartResponse CreateResponse(
            IDataPipeReader reader)
                => new RemoveSpreadChartResponse(reader);
    }
}
