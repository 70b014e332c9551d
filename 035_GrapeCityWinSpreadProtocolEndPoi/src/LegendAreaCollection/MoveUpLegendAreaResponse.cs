/*
 * Answers the legend-area move-up operation with a response that carries no data.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveUpLegendAreaResponse : Response.Empty
    {
        /// <summary>
        /// Being private, this constructor leaves code only the shared Empty instance, while the
        /// reader constructor handles deserialization.
        /// </summary>
        private MoveUpLegendAreaResponse()
        {
        }

        public MoveUpLegendAreaResponse(IDataPipeReader reader) : base(reader)
        {
        }

        public static MoveUpLegendAreaResponse Empty { get; } = new MoveUpLegendAreaResponse();
    }
}
