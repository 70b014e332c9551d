/*
 * Sends an object and an int index across the data pipe so one item can be fetched again after an
 * edit.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class GetUpdatedLineRequest : Request
    {
        /// <summary>
        /// There is no parameterless constructor, so instances come from the value constructor or
        /// from a reader.
        /// </summary>
        public object ViewModel { get; private set; }
        public int Index { get; private set; }
        
        public GetUpdatedLineRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is not range-checked here; a negative or too-large value is sent as is.
            Index = index;
        }
        
        public GetUpdatedLineRequest(IDataPipeReader reader) : base(reader) {}
        
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads in the same order and under the same keys that WriteProperties writes.
            Index = reader.ReadInt32(nameof(Index));
        }
        
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
