/*
 * Answers the legend-area remove operation with no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class RemoveLegendAreaResponse : Response.Empty
    {
        /// <summary>
        /// The private constructor makes the static Empty property the only way to get an instance
        /// in code, besides deserialization through the reader constructor.
        /// </summary>
        private RemoveLegendAreaResponse()
        {
        }

        public RemoveLegendAreaResponse(IDataPipeReader reader) : base(reader)
        {
        }

        public static RemoveLegendAreaResponse Empty { get; } = new RemoveLegendAreaResponse();
    }
}
