/*
 * Registers the endpoint that adds an item through the label-area collection editor. It pairs
 * AddLabelAreaRequest with AddLabelAreaResponse and rebuilds each one from an incoming data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// With Shared, the composition container hands out a single instance. ExportEndpoint marks the
    /// class for discovery as an endpoint.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class AddLabelAreaEndpoint : Endpoint<AddLabelAreaRequest, AddLabelAreaResponse>
    {
        /// <summary>
        /// The editor prefix in this name groups the endpoint with the other label-area editor
        /// operations.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/AddItem";

        protected override AddLabelAreaRequest CreateRequest(IDataPipeReader reader)
        {
            return new AddLabelAreaRequest(reader);
        }
        protected override AddLabelAreaResponse CreateResponse(IDataPipeReader reader)
        {
            return new AddLabelAreaResponse(reader);
        }
    }
}
