/*
 * Request sent for the double collection editor's OK click, carrying only the view model object,
 * which is written and read under the key ViewModel.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class DoubleCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        /// <summary>
        /// Refuses a null view model, while the reader constructor accepts whatever the pipe holds.
        /// </summary>
        public DoubleCollectionOKClickRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public DoubleCollectionOKClickRequest(IDataPipeReader reader) : base(reader) { }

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
