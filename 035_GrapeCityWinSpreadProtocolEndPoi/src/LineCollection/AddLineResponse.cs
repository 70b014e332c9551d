/*
 * Returns one LineItemData, written as a nested data pipe object under the key Item and read back
 * the same way.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class AddLineResponse : Response
    {
        /// <summary>
        /// Leaves Item null; only the item constructor rejects a null value.
        /// </summary>
        public AddLineResponse() { }

        public LineItemData Item { get; private set; }

        public AddLineResponse(LineItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddLineResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<LineItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
