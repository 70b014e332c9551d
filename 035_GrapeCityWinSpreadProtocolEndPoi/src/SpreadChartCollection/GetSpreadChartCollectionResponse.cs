/*
 * Sends the charts back as an array of item data, written and read as one data-pipe object array
 * under the key Items.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetSpreadChartCollectionResponse : Response
    {
        /// <summary>
        /// Leaves Items null; only the array constructor and ReadProperties assign it.
        /// </summary>
        public GetSpreadChartCollectionResponse()
        {
        }

        public SpreadChartItemData[] Items { get; private set; }

        public GetSpreadChartCollectionResponse(
            SpreadChartItemData[] items)
        {
            // An empty array is valid and yields zero charts; only null is refused.
            this.Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        /// <summary>
        /// Builds the response from the pipe; Items is filled only by ReadProperties.
        /// </summary>
        public GetSpreadChartCollectionResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Mirrors the key that WriteProperties writes.
            this.Items = reader.ReadDataPipeObjectArray<SpreadChartItemData>(nameof(Items));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), this.Items);
        }
    }
}
