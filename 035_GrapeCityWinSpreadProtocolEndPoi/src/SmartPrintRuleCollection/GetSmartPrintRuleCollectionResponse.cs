/*
 * Sends the smart print rules back as an array of item data. The array is written and read as one
 * data-pipe object array under the key Items.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetSmartPrintRuleCollectionResponse : Response
    {
        /// <summary>
        /// Leaves Items null; only the array constructor and ReadProperties assign it.
        /// </summary>
        public GetSmartPrintRuleCollectionResponse()
        {
        }

        public SmartPrintRuleItemData[] Items { get; private set; }

        public GetSmartPrintRuleCollectionResponse(
            SmartPrintRuleItemData[] items)
        {
            // An empty array is accepted and yields zero items; only null is refused.
            this.Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        /// <summary>
        /// Builds the response from the pipe; Items is filled only by ReadProperties.
        /// </summary>
        public GetSmartPrintRuleCollectionResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Mirrors WriteProperties key for key, so both must use the same property name.
            this.Items = reader.ReadDataPipeObjectArray<SmartPrintRuleItemData>(nameof(Items));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), this.Items);
        }
    }
}
