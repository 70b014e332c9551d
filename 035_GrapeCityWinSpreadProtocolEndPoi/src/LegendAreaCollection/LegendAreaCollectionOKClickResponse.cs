/*
 * Answers the legend-area OK-click operation with a response that carries no data.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class LegendAreaCollectionOKClickResponse : Response.Empty
    {
        /// <summary>
        /// Because this constructor is private, code obtains an instance only from the shared Empty
        /// property, and the reader constructor serves deserialization.
        /// </summary>
        private LegendAreaCollectionOKClickResponse()
        {
        }

        public LegendAreaCollectionOKClickResponse(IDataPipeReader reader) : base(reader)
        {
        }

        public static LegendAreaCollectionOKClickResponse Empty { get; } = new LegendAreaCollectionOKClickResponse();
    }
}
