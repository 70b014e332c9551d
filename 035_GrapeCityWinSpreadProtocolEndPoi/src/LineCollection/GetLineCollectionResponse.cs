/*
 * Returns every item as a LineItemData array, written and read as an array of nested data pipe
 * objects under the key Items.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class GetLineCollectionResponse : Response
    {
        public GetLineCollectionResponse() { }
        public LineItemData[] Items { get; private set; }

        public GetLineCollectionResponse(LineItemData[] items)
        {
            // Only a null array is rejected; an empty array is accepted, and elements are not
            // checked.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetLineCollectionResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Items = reader.ReadDataPipeObjectArray<LineItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }
}
