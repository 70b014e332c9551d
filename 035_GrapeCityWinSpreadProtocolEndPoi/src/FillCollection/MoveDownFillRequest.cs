/*
 * Request to move one fill collection item down, carrying the view model and the item's Index;
 * both pipe methods handle ViewModel first, then Index.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class MoveDownFillRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public MoveDownFillRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Index is stored unchecked, so a value such as -1 reaches the receiver unchanged.
            Index = index;
        }

        public MoveDownFillRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read after ViewModel to match the write order.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
