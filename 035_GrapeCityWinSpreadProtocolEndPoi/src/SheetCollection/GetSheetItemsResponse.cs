/*
 * Returns the editor's sheet entries as an array of SheetItemData. Each element is written as a
 * nested data pipe object and rebuilt as one.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetSheetItemsResponse : Response
    {
        public SheetItemData[] Items { get; private set; }

        public GetSheetItemsResponse(SheetItemData[] items)
        {
            // A null array is refused, but an empty array is accepted, so zero items is a valid
            // answer.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetSheetItemsResponse(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The array read must use the same element type and name that WriteDataPipeObjectArray
            // writes below.
            Items = reader.ReadDataPipeObjectArray<SheetItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }
}
