/*
 * Registers the endpoint that moves a label-area item up. It pairs MoveUpLabelAreaRequest with
 * MoveUpLabelAreaResponse and rebuilds each from a data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared keeps one instance per composition container, and ExportEndpoint exposes the class
    /// for discovery.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class MoveUpLabelAreaEndpoint : Endpoint<MoveUpLabelAreaRequest, MoveUpLabelAreaResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/MoveUp";

        protected override MoveUpLabelAreaRequest CreateRequest(IDataPipeReader reader)
        {
            return new MoveUpLabelAreaRequest(reader);
        }
        protected override MoveUpLabelAreaResponse CreateResponse(IDataPipeReader reader)
        {
            return new MoveUpLabelAreaResponse(reader);
        }
    }
}
