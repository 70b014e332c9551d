/*
 * Answers the move-up operation with a response that carries no data.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveUpLabelAreaResponse : Response.Empty
    {
        /// <summary>
        /// Being private, this constructor leaves code only the shared Empty instance, while the
        /// reader constructor handles deserialization.
        /// </summary>
        private MoveUpLabelAreaResponse()
        {
        }

        public MoveUpLabelAreaResponse(IDataPipeReader reader) : base(reader)
        {
        }

        public static MoveUpLabelAreaResponse Empty { get; } = new MoveUpLabelAreaResponse();
    }
}
