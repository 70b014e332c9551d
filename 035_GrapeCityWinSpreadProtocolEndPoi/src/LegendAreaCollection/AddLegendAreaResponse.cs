/*
 * Response for the legend area add call, holding the LegendAreaItemData it returns as a nested
 * data pipe object under the key "Item". Building it from an item rejects null, while the
 * parameterless constructor leaves Item null. The reader constructor defers to the base Response
 * and ReadProperties.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    public class AddLegendAreaResponse : Response
    {
        public AddLegendAreaResponse()
        {
        }

        public LegendAreaItemData Item { get; private set; }

        public AddLegendAreaResponse(LegendAreaItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddLegendAreaResponse(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<LegendAreaItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
