/*
 * Sends an object and the index of the item to move down, writing and reading both under keys
 * named after the properties.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class MoveDownLineRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }
        
        /// <summary>
        /// Only the object is null-checked; Index is passed on unchecked, so for example 0 or -1
        /// both go through.
        /// </summary>
        public MoveDownLineRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }
        
        public MoveDownLineRequest(IDataPipeReader reader) : base(reader) {}
        
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Must stay in the same order as the writes below.
            Index = reader.ReadInt32(nameof(Index));
        }
        
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
