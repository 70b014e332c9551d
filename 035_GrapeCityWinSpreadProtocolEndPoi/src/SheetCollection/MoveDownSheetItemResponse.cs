/*
 * Reply to the sheet move-down request. It derives from Response.Empty and adds no properties of
 * its own.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveDownSheetItemResponse : Response.Empty
    {
        /// <summary>
        /// Because this constructor is private, outside code uses the shared Empty instance.
        /// </summary>
        private MoveDownSheetItemResponse()
        {
        }

        public MoveDownSheetItemResponse(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// One shared instance, created once when the type is initialized.
        /// </summary>
        public static MoveDownSheetItemResponse Empty { get; } = new MoveDownSheetItemResponse();
    }
}
