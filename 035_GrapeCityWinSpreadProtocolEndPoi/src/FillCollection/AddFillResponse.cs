/*
 * Returns the fill item created by an add request, sent as a nested FillItemData data pipe object
 * under the Item name.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class AddFillResponse : Response
    {
        public AddFillResponse() { }

        public FillItemData Item { get; private set; }

        /// <summary>
        /// Throws on a null item. The parameterless constructor and the reader constructor skip
        /// this check, so Item can still be null there.
        /// </summary>
        public AddFillResponse(FillItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddFillResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads back the single nested object that WriteProperties writes.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<FillItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
