/*
 * Returns the single SheetItemData for the updated-item query. It is written as a nested data pipe
 * object under the name Item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedSheetItemResponse : Response
    {
        public SheetItemData Item { get; private set; }

        public GetUpdatedSheetItemResponse(SheetItemData item)
        {
            // Null is refused, so a response built through this constructor always holds an item.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public GetUpdatedSheetItemResponse(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The type and name here must match the WriteDataPipeObject call below, or the item is
            // not rebuilt.
            Item = reader.ReadDataPipeObject<SheetItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
