/*
 * Reply to the double add-item call, carrying one DoubleItemData as a nested data pipe object
 * under the key Item.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class AddDoubleResponse : Response
    {
        public AddDoubleResponse() { }
        /// <summary>
        /// Set by the constructor that refuses null, or by ReadProperties; the parameterless
        /// constructor leaves it null.
        /// </summary>
        public DoubleItemData Item { get; private set; }

        public AddDoubleResponse(DoubleItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddDoubleResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<DoubleItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject<DoubleItemData>(nameof(Item), Item);
        }
    }
}
