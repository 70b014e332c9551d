/*
 * Registers the OK-click call of the chart collection editor. A request carrying only the view
 * model is answered with an empty response.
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
    public class SpreadChartCollectionOKClickEndpoint
        : Endpoint<SpreadChartCollectionOKClickRequest, SpreadChartCollectionOKClickResponse>
    {
        /// <summary>
        /// This is the key under which the endpoint is found; both sides of the pipe must use it
        /// unchanged.
        /// </summary>
        public override string Name { get; }
            = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/SpreadChartCollectionOKClick";

        protected override SpreadChartCollectionOKClickRequest CreateRequest(
            IDataPipeReader reader)
                => new SpreadChartCollectionOKClickRequest(reader);

        protected override SpreadChartCollectionOKClickResponse CreateResponse(
            IDataPipeReader reader)
                => new SpreadChartCollectionOKClickResponse(reader);
    }
}
