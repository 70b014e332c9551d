/*
 * Returns the fill editor's items as an array of nested FillItemData data pipe objects.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class GetFillCollectionResponse : Response
    {
        public GetFillCollectionResponse() { }

        public FillItemData[] Items { get; private set; }

        /// <summary>
        /// A null array throws ArgumentNullException, while an empty array is accepted as it is.
        /// The parameterless and reader constructors perform no check.
        /// </summary>
        public GetFillCollectionResponse(FillItemData[] items)
        {
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetFillCollectionResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads the array that WriteProperties writes under the Items name, so the two names must
        /// stay the same.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            Items = reader.ReadDataPipeObjectArray<FillItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }
}
