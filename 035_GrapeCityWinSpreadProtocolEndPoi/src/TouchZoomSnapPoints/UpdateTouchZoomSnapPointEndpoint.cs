/*
 * Registers the designer protocol endpoint that updates one touch zoom snap point. Its Name routes
 * calls to it. It pairs UpdateTouchZoomSnapPointRequest with UpdateTouchZoomSnapPointResponse,
 * which CreateRequest and CreateResponse rebuild from the data pipe.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints
{
    [Shared, ExportEndpoint]
    public class UpdateTouchZoomSnapPointEndpoint : Endpoint<UpdateTouchZoomSnapPointRequest, UpdateTouchZoomSnapPointResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/UpdateItem";

        protected override UpdateTouchZoomSnapPointRequest CreateRequest(IDataPipeReader reader) => new UpdateTouchZoomSnapPointRequest(reader);

        protected override UpdateTouchZoomSnapPointResponse CreateResponse(IDataPipeReader reader) => new UpdateTouchZoomSnapPointResponse(reader);
    }
}
