/*
 * Carries the editor's view model, as an untyped object, to the add operation and moves it across
 * the data pipe under the key ViewModel.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class AddLabelAreaRequest : Request
    {
        public object ViewModel { get; private set; }

        public AddLabelAreaRequest()
        {
        }

        public AddLabelAreaRequest(object viewModel)
        {
            // A null view model throws ArgumentNullException. Only the parameterless constructor
            // leaves ViewModel null.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public AddLabelAreaRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The nameof key here is the same one WriteProperties uses, so renaming the property
            // changes both ends together.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
