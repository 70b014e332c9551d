/*
 * Sends an object and the index of the line series item to move down, both keyed by their property
 * names.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class MoveDownLineSeriesRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }
        
        /// <summary>
        /// Only the object is null-checked; an index such as -1 or one past the end is passed on
        /// unchanged.
        /// </summary>
        public MoveDownLineSeriesRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }
        
        public MoveDownLineSeriesRequest(IDataPipeReader reader) : base(reader) {}
        
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads in the same order and under the same keys as the writes below.
            Index = reader.ReadInt32(nameof(Index));
        }
        
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
