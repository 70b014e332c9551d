/*
 * Returns one refreshed LineItemData, written as a nested data pipe object under the key Item.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class GetUpdatedLineResponse : Response
    {
        public LineItemData Item { get; private set; }
        
        /// <summary>
        /// Rejects null, so a response built here always holds an item; one read from a pipe is not
        /// checked.
        /// </summary>
        public GetUpdatedLineResponse(LineItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }
        
        public GetUpdatedLineResponse(IDataPipeReader reader) : base(reader) {}
        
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
