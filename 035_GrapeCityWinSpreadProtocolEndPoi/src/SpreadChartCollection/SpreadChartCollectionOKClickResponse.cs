/*
 * Acknowledges the OK-click without returning data. Local code reuses the single Empty instance,
 * and the reader constructor rebuilds the response on the receiving side.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class SpreadChartCollectionOKClickResponse : Response.Empty
    {
        public static SpreadChartCollectionOKClickResponse Empty { get; } = new SpreadChartCollectionOKClickResponse();

        /// <summary>
        /// Private, so local code can only obtain the shared Empty instance.
        /// </summary>
        private SpreadChartCollectionOKClickResponse()
        {
        }

        public SpreadChartCollectionOKClickResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }
    }
}
