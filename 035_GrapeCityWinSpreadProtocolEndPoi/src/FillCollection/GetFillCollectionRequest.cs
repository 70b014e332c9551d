/*
 * Carries the view model whose fill items are being requested; it is the only field written to the
 * pipe.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class GetFillCollectionRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Leaves ViewModel null, because only the view model constructor rejects null.
        /// </summary>
        public GetFillCollectionRequest() { }

        public GetFillCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetFillCollectionRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads ViewModel under the same name that WriteProperties writes it.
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
