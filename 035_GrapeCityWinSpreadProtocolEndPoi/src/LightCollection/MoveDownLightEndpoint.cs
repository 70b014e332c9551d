/*
 * Declares the shared, exported endpoint for the light move-down call. It supplies only the
 * endpoint name and the factories that rebuild MoveDownLightRequest and MoveDownLightResponse from
 * a data pipe reader.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    [ExportEndpoint]
    [Shared]
    public class MoveDownLightEndpoint : Endpoint<MoveDownLightRequest, MoveDownLightResponse>
    {
        public override String Name => "FarPoint.Win.Chart.Design.LightEditor/MoveDown";

        protected override MoveDownLightRequest CreateRequest(IDataPipeReader reader)
            => new MoveDownLightRequest(reader);

        protected override MoveDownLightResponse CreateResponse(IDataPipeReader reader) 
            => new MoveDownLightResponse(reader);
    }
}
