/*
 * Acknowledges a removal without carrying any data. Local code reuses the single Empty instance,
 * and the reader constructor rebuilds the response from the pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class RemoveSpreadChartResponse : Response.Empty
    {
        public static RemoveSpreadChartResponse Empty { get; } = new RemoveSpreadChartResponse();

        /// <summary>
        /// Private, so local code can only obtain the shared Empty instance.
        /// </summary>
        private RemoveSpreadChartResponse()
        {
        }

        public RemoveSpreadChartResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }
    }
}
