/*
 * Returns the plot area item created by an add-item call as a PlotAreaItemData. It is written to
 * and read from the data pipe as a nested data-pipe object under the name Item.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection
{
    /// <summary>
    /// プロットエリアエディタのプロットエリアの要素追加レスポンス。
    /// </summary>
    public class AddPlotAreaResponse : Response
    {
        public PlotAreaItemData Item { get; private set; }

        public AddPlotAreaResponse() { }

        public AddPlotAreaResponse(PlotAreaItemData item)
        {
            // A response built locally must carry an item, so a null item throws before anything
            // is written.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddPlotAreaResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<PlotAreaItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject<PlotAreaItemData>(nameof(Item), Item);
        }
    }
}
