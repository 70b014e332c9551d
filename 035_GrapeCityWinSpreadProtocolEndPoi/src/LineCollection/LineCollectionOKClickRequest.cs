/*
 * Sends only the object across the data pipe for the OK-click call, keyed by the property name
 * ViewModel.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class LineCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }
        
        /// <summary>
        /// Rejects null; a request read from the pipe gets whatever object the reader returns.
        /// </summary>
        public LineCollectionOKClickRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }
        
        public LineCollectionOKClickRequest(IDataPipeReader reader) : base(reader) {}
        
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
