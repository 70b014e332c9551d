/*
 * Carries the editor's view model to the OK-click operation as a plain object under the key
 * ViewModel.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class LabelAreaCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        public LabelAreaCollectionOKClickRequest(object viewModel)
        {
            // The view model is mandatory: null throws ArgumentNullException, and no parameterless
            // constructor exists to skip it.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public LabelAreaCollectionOKClickRequest(IDataPipeReader reader)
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
