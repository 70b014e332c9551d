/*
 * Sends only the object across the data pipe for the OK-click call, under the key ViewModel taken
 * from the property name.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class LineSeriesCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }
        
        /// <summary>
        /// Rejects null; a request read from a pipe takes the object as the reader returns it.
        /// </summary>
        public LineSeriesCollectionOKClickRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }
        
        public LineSeriesCollectionOKClickRequest(IDataPipeReader reader) : base(reader) {}
        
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
