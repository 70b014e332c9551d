/*
 * Returns the newly added series as SeriesItemData, serialized under the name Item as a nested
 * data-pipe object. GetUpdatedSeriesResponse carries the same type under the same wire name.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズの要素追加レスポンス。
    /// </summary>
    public class AddSeriesResponse : Response
    {
        public SeriesItemData Item { get; private set; }

        public AddSeriesResponse() { }

        public AddSeriesResponse(SeriesItemData item)
        {
            // A locally built response must hold an item, so a null item throws
            // ArgumentNullException.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddSeriesResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The generic argument must match the type written in WriteProperties.
            Item = reader.ReadDataPipeObject<SeriesItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject<SeriesItemData>(nameof(Item), Item);
        }
    }
}
