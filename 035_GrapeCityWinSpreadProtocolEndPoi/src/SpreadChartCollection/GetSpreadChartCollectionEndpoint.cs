/*
 * Registers the get-items call of the chart collection editor. The request carries only a view
 * model, and the response returns an array of chart item data.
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
    public class GetSpreadChartCollectionEndpoint
        : Endpoint<GetSpreadChartCollectionRequest, GetSpreadChartCollectionResponse>
    {
        /// <summary>
        /// Identifies this endpoint on the pipe; callers must use this exact key.
        /// </summary>
        public override string Name { get; } = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/GetItems";

        protected override GetSpreadChartCollectionRequest CreateRequest(
            IDataPipeReader reader)
                => new GetSpreadChartCollectionRequest(reader);

        protected override GetSpreadChartCollectionResponse CreateResponse(
            IDataPipeReader reader)
                => new GetSpreadChartCollectionResponse(reader);
    }
}
