/*
 * Picks out one rule by view model and position so that its refreshed data can be fetched. Both
 * values travel under their property names.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedSmartPrintRuleRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        public GetUpdatedSmartPrintRuleRequest(
            object viewModel,
            int index)
        {
            // Null view models are refused here.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is not range-checked: a value such as -1 is sent unchanged.
            this.Index = index;
        }

        /// <summary>
        /// Builds the request from the pipe; the properties are set only in ReadProperties.
        /// </summary>
        public GetUpdatedSmartPrintRuleRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read order follows write order: ViewModel first, then Index as a 32-bit integer.
            this.Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), this.ViewModel);
            writer.Write(nameof(Index), this.Index);
        }
    }
}
