/*
 * Response for the light add call, holding the LightItemData it returns as a nested data pipe
 * object under the key "Item". The item constructor throws ArgumentNullException on null, and the
 * parameterless one leaves Item null. The reader constructor defers to the base Response and
 * ReadProperties.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class AddLightResponse : Response
    {
        public AddLightResponse()
        {
        }

        public LightItemData Item { get; private set; }

        public AddLightResponse(LightItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddLightResponse(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<LightItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
