/*
 * Returns the SheetItemData produced by the add-sheet-item call. It is written as a nested data
 * pipe object, so the receiver gets back a typed item rather than a plain object.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class AddSheetItemResponse : Response
    {
        public SheetItemData Item { get; private set; }

        public AddSheetItemResponse(SheetItemData item)
        {
            // Null is refused, so a response built through this constructor always carries an
            // item.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddSheetItemResponse(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The generic argument and the name must match what WriteProperties writes below, or
            // the item cannot be read back.
            Item = reader.ReadDataPipeObject<SheetItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
