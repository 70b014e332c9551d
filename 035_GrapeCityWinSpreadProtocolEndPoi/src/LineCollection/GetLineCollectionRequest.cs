/*
 * Sends one object across the data pipe to ask for the full item list, keyed by the property name
 * ViewModel.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class GetLineCollectionRequest : Request
    {
        public GetLineCollectionRequest() { }
        public object ViewModel { get; private set; }

        /// <summary>
        /// Rejects a null object, while the reader path and the parameterless constructor can leave
        /// ViewModel null.
        /// </summary>
        public GetLineCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }
        
        public GetLineCollectionRequest(IDataPipeReader reader) : base(reader) { }
        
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
