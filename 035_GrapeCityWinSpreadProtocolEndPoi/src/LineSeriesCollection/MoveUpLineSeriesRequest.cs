/*
 * Sends an object and the index of the line series item to move up, both written and read under
 * keys named after the properties.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    public class MoveUpLineSeriesRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }
        
        /// <summary>
        /// The object must not be null, but the index is not range-checked; 0 or a negative value
        /// is sent as given.
        /// </summary>
        public MoveUpLineSeriesRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }
        
        public MoveUpLineSeriesRequest(IDataPipeReader reader) : base(reader) {}
        
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Matches the write order: ViewModel first, then Index.
            Index = reader.ReadInt32(nameof(Index));
        }
        
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
