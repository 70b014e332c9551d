/*
 * Reply listing the double collection's items as an array of DoubleItemData, sent as a data pipe
 * object array under the key Items.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class GetDoubleCollectionResponse : Response
    {
        public GetDoubleCollectionResponse() { }
        /// <summary>
        /// Non-null when set by the checked constructor, though an empty array passes that check;
        /// the parameterless constructor leaves it null.
        /// </summary>
        public DoubleItemData[] Items { get; private set; }

        public GetDoubleCollectionResponse(DoubleItemData[] items)
        {
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetDoubleCollectionResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Replaces Items with the array read from the pipe.
            Items = reader.ReadDataPipeObjectArray<DoubleItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray<DoubleItemData>(nameof(Items), Items);
        }
    }
}
