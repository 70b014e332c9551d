/*
 * Response with one updated LightItemData under the key "Item". It has no parameterless
 * constructor, so it is built either from a non-null item, where null throws
 * ArgumentNullException, or from a pipe reader, where ReadProperties reads the item back as a
 * nested data pipe object.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class GetUpdatedLightResponse : Response
    {
        public LightItemData Item { get; private set; }

        public GetUpdatedLightResponse(LightItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public GetUpdatedLightResponse(IDataPipeReader reader) : base(reader)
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
