/*
 * Returns the series list for a get-items call as a SeriesItemData array. The array is written and
 * read as a data-pipe object array under the name Items.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズコレクション取得レスポンス。
    /// </summary>
    public class GetSeriesCollectionResponse : Response
    {
        public SeriesItemData[] Items { get; private set; }

        public GetSeriesCollectionResponse() { }

        public GetSeriesCollectionResponse(SeriesItemData[] items)
        {
            // An empty array passes this check; only a null array is rejected.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetSeriesCollectionResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads the array back under the same name and element type that WriteProperties uses.
            Items = reader.ReadDataPipeObjectArray<SeriesItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray<SeriesItemData>(nameof(Items), Items);
        }
    }
}
