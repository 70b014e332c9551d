/*
 * Acknowledges a move-down without carrying any data. Local code reuses the single Empty instance,
 * and the reader constructor rebuilds the response on the pipe side.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveDownSpreadChartResponse : Response.Empty
    {
        public static MoveDownSpreadChartResponse Empty { get; } = new MoveDownSpreadChartResponse();

        /// <summary>
        /// Private, so local code can only obtain the shared Empty instance.
        /// </summary>
        private MoveDownSpreadChartResponse()
        {
        }

        public MoveDownSpreadChartResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }
    }
}
