/*
 * Empty reply to a touch zoom snap point update. It has no properties of its own, so code returns
 * the static Empty instance, and the reader constructor rebuilds a reply from the pipe.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints
{
    public class UpdateTouchZoomSnapPointResponse : Response.Empty
    {
        private UpdateTouchZoomSnapPointResponse() { }

        public UpdateTouchZoomSnapPointResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        public static UpdateTouchZoomSnapPointResponse Empty { get; } =
            new UpdateTouchZoomSnapPointResponse();
    }
}
