/*
 * Defines the empty reply for the touch zoom snap points editor's OK click. It carries no data, so
 * the static Empty instance serves every reply, and the reader constructor rebuilds one from the
 * pipe.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints
{
    public class TouchZoomSnapPointsOKClickResponse : Response.Empty
    {
        private TouchZoomSnapPointsOKClickResponse() { }

        public TouchZoomSnapPointsOKClickResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        public static TouchZoomSnapPointsOKClickResponse Empty { get; } =
            new TouchZoomSnapPointsOKClickResponse();
    }
}
