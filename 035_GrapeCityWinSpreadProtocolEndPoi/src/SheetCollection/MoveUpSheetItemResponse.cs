/*
 * Reply to the sheet move-up request. It derives from Response.Empty and adds no properties.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveUpSheetItemResponse : Response.Empty
    {
        /// <summary>
        /// Because this constructor is private, outside code reuses the Empty instance.
        /// </summary>
        private MoveUpSheetItemResponse()
        {
        }

        public MoveUpSheetItemResponse(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Shared instance, created once when the type is initialized.
        /// </summary>
        public static MoveUpSheetItemResponse Empty { get; } = new MoveUpSheetItemResponse();
    }
}
