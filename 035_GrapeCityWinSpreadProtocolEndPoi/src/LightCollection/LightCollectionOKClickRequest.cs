/*
 * Request sent for the light editor's OK action, carrying only a view-model object under the key
 * "ViewModel". Besides the pipe-reader constructor, it can be built only from a non-null object,
 * since null throws ArgumentNullException.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class LightCollectionOKClickRequest : Request
    {
        public Object ViewModel { get; private set; }

        public LightCollectionOKClickRequest(Object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public LightCollectionOKClickRequest(IDataPipeReader reader) : base(reader)
        {
        }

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
