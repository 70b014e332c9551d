/*
 * Returns the current data of one chart as a single nested data-pipe object stored under the key
 * Item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedSpreadChartResponse : Response
    {
        public SpreadChartItemData Item { get; private set; }

        public GetUpdatedSpreadChartResponse(
            SpreadChartItemData item)
        {
            // Null item data is refused when the response is built locally.
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        /// <summary>
        /// Builds the response from the pipe; Item is assigned only in ReadProperties.
        /// </summary>
        public GetUpdatedSpreadChartResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Must use the same key that WriteProperties writes.
            this.Item = reader.ReadDataPipeObject<SpreadChartItemData>(nameof(Item));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), this.Item);
        }
    }
}
