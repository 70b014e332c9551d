/*
 * Answers the move-down operation with no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveDownLabelAreaResponse : Response.Empty
    {
        /// <summary>
        /// The private constructor leaves the static Empty property as the only way to get an
        /// instance in code, besides deserialization through the reader constructor.
        /// </summary>
        private MoveDownLabelAreaResponse()
        {
        }

        public MoveDownLabelAreaResponse(IDataPipeReader reader) : base(reader)
        {
        }

        public static MoveDownLabelAreaResponse Empty { get; } = new MoveDownLabelAreaResponse();
    }
}
