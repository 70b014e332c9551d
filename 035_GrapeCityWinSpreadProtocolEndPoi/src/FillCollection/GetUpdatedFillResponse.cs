/*
 * Reply carrying one FillItemData as a nested data pipe object under the key Item.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class GetUpdatedFillResponse : Response
    {
        public FillItemData Item { get; private set; }

        /// <summary>
        /// With no parameterless constructor, this and the reader constructor are the only ways to
        /// build the reply; a null item throws ArgumentNullException.
        /// </summary>
        public GetUpdatedFillResponse(FillItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public GetUpdatedFillResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<FillItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject<FillItemData>(nameof(Item), Item);
        }
    }
}
