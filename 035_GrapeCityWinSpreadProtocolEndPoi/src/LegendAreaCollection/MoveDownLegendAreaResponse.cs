/*
 * Answers the legend-area move-down operation with no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveDownLegendAreaResponse : Response.Empty
    {
        /// <summary>
        /// The private constructor leaves the static Empty property as the only way to get an
        /// instance in code, besides deserialization through the reader constructor.
        /// </summary>
        private MoveDownLegendAreaResponse()
        {
        }

        public MoveDownLegendAreaResponse(IDataPipeReader reader) : base(reader)
        {
        }

        public static MoveDownLegendAreaResponse Empty { get; } = new MoveDownLegendAreaResponse();
    }
}
