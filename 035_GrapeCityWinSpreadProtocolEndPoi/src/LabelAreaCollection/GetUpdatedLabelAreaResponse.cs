/*
 * Holds the single LabelAreaItemData that the get-updated-item operation returns and serializes it
 * as a nested data-pipe object under the key Item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedLabelAreaResponse : Response
    {
        public LabelAreaItemData Item { get; private set; }

        public GetUpdatedLabelAreaResponse(LabelAreaItemData item)
        {
            // A null item throws ArgumentNullException. With no parameterless constructor, only
            // the reader constructor can leave Item unset.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public GetUpdatedLabelAreaResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Rebuilds the item as a LabelAreaItemData, using the same key that
            // WriteDataPipeObject writes.
            Item = reader.ReadDataPipeObject<LabelAreaItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
