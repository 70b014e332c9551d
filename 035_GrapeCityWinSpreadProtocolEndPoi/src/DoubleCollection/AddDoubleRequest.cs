/*
 * Request for the double add-item call, holding one view model object that WriteProperties and
 * ReadProperties move through the data pipe under the key ViewModel.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class AddDoubleRequest : Request
    {
        /// <summary>
        /// Leaves ViewModel null, which skips the null check in the constructor below.
        /// </summary>
        public AddDoubleRequest() { }
        public object ViewModel { get; private set; }

        public AddDoubleRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public AddDoubleRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
