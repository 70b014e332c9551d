/*
 * Request to move one double collection item up, holding the view model and the item's Index,
 * serialized as ViewModel followed by Index in both directions.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class MoveUpDoubleRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public MoveUpDoubleRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // There is no range check: an Index below 0 or past the last item is sent unchanged.
            Index = index;
        }

        public MoveUpDoubleRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
