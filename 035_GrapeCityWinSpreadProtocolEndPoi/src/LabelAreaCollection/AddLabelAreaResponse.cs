/*
 * Holds the LabelAreaItemData that the add operation returns and sends it over the data pipe as a
 * nested data-pipe object under the key Item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class AddLabelAreaResponse : Response
    {
        public AddLabelAreaResponse()
        {
        }

        public LabelAreaItemData Item { get; private set; }

        public AddLabelAreaResponse(LabelAreaItemData item)
        {
            // A null item throws ArgumentNullException, while the parameterless constructor leaves
            // Item null.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddLabelAreaResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Rebuilds the item as a LabelAreaItemData under the key Item, the same key
            // WriteDataPipeObject uses in WriteProperties.
            Item = reader.ReadDataPipeObject<LabelAreaItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
