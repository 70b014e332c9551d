/*
 * Returns the data of the added rule to the caller as a single nested data-pipe object stored
 * under the key Item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class AddSmartPrintRuleResponse : Response
    {
        public SmartPrintRuleItemData Item { get; private set; }

        public AddSmartPrintRuleResponse(
            SmartPrintRuleItemData item)
        {
            // Null is refused here, but the reader constructor path performs no such check.
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        /// <summary>
        /// Builds the response from the pipe; Item is assigned only in ReadProperties.
        /// </summary>
        public AddSmartPrintRuleResponse(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Reads back the nested object under the same key that WriteProperties uses.
            this.Item = reader.ReadDataPipeObject<SmartPrintRuleItemData>(nameof(Item));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), this.Item);
        }
    }
}
