/*
 * Asks for all charts of one view model, which is the only value written to the pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetSpreadChartCollectionRequest : Request
    {
        public object ViewModel { get; private set; }

        public GetSpreadChartCollectionRequest(
            object viewModel)
        {
            // A locally built request must have a view model; null throws.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Builds the request from the pipe; ViewModel stays unset until ReadProperties runs.
        /// </summary>
        public GetSpreadChartCollectionRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Uses the same key as WriteProperties, so the two must change together.
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), this.ViewModel);
        }
    }
}
