/*
 * Returns one refreshed LineSeriesItemData, written as a nested data pipe object under the key
 * Item and read back the same way.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class GetUpdatedLineSeriesResponse : Response
    {
        public LineSeriesItemData Item { get; private set; }
        
        /// <summary>
        /// Rejects null; only the reader path can leave Item unset or null.
        /// </summary>
        public GetUpdatedLineSeriesResponse(LineSeriesItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }
        
        public GetUpdatedLineSeriesResponse(IDataPipeReader reader) : base(reader) {}
        
        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<LineSeriesItemData>(nameof(Item));
        }
        
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
