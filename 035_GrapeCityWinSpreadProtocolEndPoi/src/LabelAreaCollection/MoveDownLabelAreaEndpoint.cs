/*
 * Registers the endpoint that moves a label-area item down. It pairs MoveDownLabelAreaRequest with
 * MoveDownLabelAreaResponse and builds both from a data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared yields one instance per composition container, and ExportEndpoint marks the class for
    /// discovery.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class MoveDownLabelAreaEndpoint : Endpoint<MoveDownLabelAreaRequest, MoveDownLabelAreaResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/MoveDown";

        protected override MoveDownLabelAreaRequest CreateRequest(IDataPipeReader reader)
        {
            return new MoveDownLabelAreaRequest(reader);
        }
        protected override MoveDownLabelAreaResponse CreateResponse(IDataPipeReader reader)
        {
            return new MoveDownLabelAreaResponse(reader);
        }
    }
}
