/*
 * Reply to the select-sheet-item request. It derives from Response.Empty and adds no properties.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class SelectedSheetItemResponse : Response.Empty
    {
        /// <summary>
        /// This constructor is public, unlike those of the move responses, so callers can create
        /// instances besides the shared Empty one.
        /// </summary>
        public SelectedSheetItemResponse()
        {
        }

        public SelectedSheetItemResponse(IDataPipeReader reader) : base(reader)
        {
        }

        public static SelectedSheetItemResponse Empty { get; } = new SelectedSheetItemResponse();
    }
}
