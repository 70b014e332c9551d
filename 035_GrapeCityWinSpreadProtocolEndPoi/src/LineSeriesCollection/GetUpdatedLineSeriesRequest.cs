/*
 * Sends an object and an int index across the data pipe so one line series item can be fetched
 * again.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class GetUpdatedLineSeriesRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }
        
        /// <summary>
        /// Only the object is null-checked; the index passes unchecked, so a negative value reaches
        /// the handler.
        /// </summary>
        public GetUpdatedLineSeriesRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }
        
        public GetUpdatedLineSeriesRequest(IDataPipeReader reader) : base(reader) {}
        
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // nameof makes the property names the pipe keys, so renaming a property changes the
            // key on the wire.
            Index = reader.ReadInt32(nameof(Index));
        }
        
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
