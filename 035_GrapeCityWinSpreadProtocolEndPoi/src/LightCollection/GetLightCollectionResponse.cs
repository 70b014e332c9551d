/*
 * Response that returns the light items as an array of LightItemData, serialized as a data pipe
 * object array under the key "Items". A null array passed to the constructor throws
 * ArgumentNullException, but an empty array is accepted and sent with length zero.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class GetLightCollectionResponse : Response
    {
        public GetLightCollectionResponse()
        {
        }

        public LightItemData[] Items { get; private set; }

        public GetLightCollectionResponse(LightItemData[] items)
        {
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetLightCollectionResponse(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Items = reader.ReadDataPipeObjectArray<LightItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }
}
