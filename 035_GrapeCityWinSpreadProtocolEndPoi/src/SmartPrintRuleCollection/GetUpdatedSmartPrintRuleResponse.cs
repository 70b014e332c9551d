/*
 * Returns the current data of a single smart print rule as one nested data-pipe object stored
 * under the key Item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedSmartPrintRuleResponse : Response
    {
        public SmartPrintRuleItemData Item { get; private set; }

        public GetUpdatedSmartPrintRuleResponse(
            SmartPrintRuleItemData item)
        {
            // Null item data is refused when the response is built locally.
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        /// <summary>
        /// Builds the response from the pipe; Item is assigned only in ReadProperties.
        /// </summary>
        public GetUpdatedSmartPrintRuleResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Uses the same key that WriteProperties writes, so the two must stay in step.
            this.Item = reader.ReadDataPipeObject<SmartPrintRuleItemData>(nameof(Item));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), this.Item);
        }
    }
}
