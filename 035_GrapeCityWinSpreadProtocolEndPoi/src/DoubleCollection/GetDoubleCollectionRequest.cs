/*
 * Request for the double collection's items, carrying just the view model object under the key
 * ViewModel in both WriteProperties and ReadProperties.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class GetDoubleCollectionRequest : Request
    {
        /// <summary>
        /// Creates a request whose ViewModel stays null, unlike the checked constructor below.
        /// </summary>
        public GetDoubleCollectionRequest() { }
        public object ViewModel { get; private set; }

        public GetDoubleCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetDoubleCollectionRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads the same single key that WriteProperties writes.
        /// </summary>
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
