/*
 * Acknowledges a move-up without carrying any data. Callers reuse the single Empty instance, and
 * the reader constructor rebuilds the response on the pipe side.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveUpSpreadChartResponse : Response.Empty
    {
        public static MoveUpSpreadChartResponse Empty { get; } = new MoveUpSpreadChartResponse();

        /// <summary>
        /// Private, so local code can only obtain the shared Empty instance.
        /// </summary>
        private MoveUpSpreadChartResponse()
        {
        }

        public MoveUpSpreadChartResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }
    }
}
