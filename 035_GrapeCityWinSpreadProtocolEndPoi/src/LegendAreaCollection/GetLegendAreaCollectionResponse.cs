/*
 * Response that returns the legend area items as an array of LegendAreaItemData, written as a data
 * pipe object array under the key "Items". The array constructor rejects a null array but accepts
 * an empty one.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    public class GetLegendAreaCollectionResponse : Response
    {
        public GetLegendAreaCollectionResponse()
        {
        }

        public LegendAreaItemData[] Items { get; private set; }

        public GetLegendAreaCollectionResponse(LegendAreaItemData[] items)
        {
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetLegendAreaCollectionResponse(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // With zero items the array comes back with length zero; a response built with the
            // parameterless constructor writes a null Items instead.
            Items = reader.ReadDataPipeObjectArray<LegendAreaItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }
}
