/*
 * Asks for the whole rule list of one view model, which is the only value sent through the pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetSmartPrintRuleCollectionRequest : Request
    {
        public object ViewModel { get; private set; }

        public GetSmartPrintRuleCollectionRequest(
            object viewModel)
        {
            // A locally built request must name a view model; null throws at once.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Builds the request from the pipe; ViewModel stays unset until ReadProperties runs.
        /// </summary>
        public GetSmartPrintRuleCollectionRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Reads the same key that WriteProperties writes, so the two methods must change
            // together.
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), this.ViewModel);
        }
    }
}
