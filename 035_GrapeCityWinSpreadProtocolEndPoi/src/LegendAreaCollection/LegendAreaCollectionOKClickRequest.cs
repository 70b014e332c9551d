/*
 * Carries the legend-area editor's view model to the OK-click operation as a plain object under
 * the key ViewModel.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class LegendAreaCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        public LegendAreaCollectionOKClickRequest(object viewModel)
        {
            // The view model is mandatory: null throws ArgumentNullException, and no parameterless
            // constructor exists to skip it.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public LegendAreaCollectionOKClickRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads under the nameof key that WriteProperties also writes, so both sides stay in
            // step if the property is renamed.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
