/*
 * Holds the LabelAreaItemData array that the get-items operation returns and moves it across the
 * data pipe as an array of nested data-pipe objects.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetLabelAreaCollectionResponse : Response
    {
        public GetLabelAreaCollectionResponse()
        {
        }

        public LabelAreaItemData[] Items { get; private set; }

        public GetLabelAreaCollectionResponse(LabelAreaItemData[] items)
        {
            // Only null is rejected, with ArgumentNullException. An empty array is accepted and
            // stands for a collection with no items.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetLabelAreaCollectionResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads the whole array back under the key Items, matching WriteDataPipeObjectArray in
            // WriteProperties.
            Items = reader.ReadDataPipeObjectArray<LabelAreaItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }
}
