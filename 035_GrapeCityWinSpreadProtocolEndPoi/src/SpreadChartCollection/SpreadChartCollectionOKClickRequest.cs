/*
 * Carries the view model for an OK-click of the chart collection editor, which is the only value
 * sent through the pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class SpreadChartCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        public SpreadChartCollectionOKClickRequest(
            object viewModel)
        {
            // A locally built request must have a view model; null throws.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Builds the request from the pipe; ViewModel stays unset until ReadProperties runs.
        /// </summary>
        public SpreadChartCollectionOKClickRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // Reads the same key that WriteProperties writes, so the two must change together.
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), this.ViewModel);
        }
    }
}
