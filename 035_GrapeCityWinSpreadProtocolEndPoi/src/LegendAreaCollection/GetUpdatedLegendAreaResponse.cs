/*
 * Holds the single LegendAreaItemData that the legend-area get-updated-item operation returns and
 * serializes it as a nested data-pipe object under the key Item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedLegendAreaResponse : Response
    {
        public LegendAreaItemData Item { get; private set; }

        public GetUpdatedLegendAreaResponse(LegendAreaItemData item)
        {
            // A null item throws ArgumentNullException. Without a parameterless constructor, only
            // the reader constructor can leave Item unset.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public GetUpdatedLegendAreaResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Rebuilds the item as a LegendAreaItemData under the same key that
            // WriteDataPipeObject writes.
            Item = reader.ReadDataPipeObject<LegendAreaItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
