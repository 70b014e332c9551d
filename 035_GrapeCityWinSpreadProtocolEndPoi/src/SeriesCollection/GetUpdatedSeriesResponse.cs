/*
 * Returns a single series item as SeriesItemData under the name Item. Unlike AddSeriesResponse, it
 * has no parameterless constructor.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタの指定された項目の更新取得レスポンス。
    /// </summary>
    public class GetUpdatedSeriesResponse : Response
    {
        public SeriesItemData Item { get; private set; }

        public GetUpdatedSeriesResponse(SeriesItemData item)
        {
            // A response built locally must hold an item, so null throws.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public GetUpdatedSeriesResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Mirrors WriteProperties in both name and element type.
            Item = reader.ReadDataPipeObject<SeriesItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject<SeriesItemData>(nameof(Item), Item);
        }
    }
}
