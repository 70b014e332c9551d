/*
 * Answers the OK-click operation with a response that carries no data.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class LabelAreaCollectionOKClickResponse : Response.Empty
    {
        /// <summary>
        /// Because this constructor is private, code obtains an instance only from the shared Empty
        /// property below, and the reader constructor serves deserialization.
        /// </summary>
        private LabelAreaCollectionOKClickResponse()
        {
        }

        public LabelAreaCollectionOKClickResponse(IDataPipeReader reader) : base(reader)
        {
        }

        public static LabelAreaCollectionOKClickResponse Empty { get; } = new LabelAreaCollectionOKClickResponse();
    }
}
