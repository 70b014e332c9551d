/*
 * Returns the data of an added chart as one nested data-pipe object stored under the key Item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class AddSpreadChartResponse : Response
    {
        public SpreadChartItemData Item { get; private set; }

        public AddSpreadChartResponse(
            SpreadChartItemData item)
        {
            // Null is refused here; the reader constructor path does not check it.
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        /// <summary>
        /// Builds the response from the pipe; Item is assigned only in ReadProperties.
        /// </summary>
        public AddSpreadChartResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Reads back the key that WriteProperties writes.
            this.Item = reader.ReadDataPipeObject<SpreadChartItemData>(nameof(Item));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), this.Item);
        }
    }
}
