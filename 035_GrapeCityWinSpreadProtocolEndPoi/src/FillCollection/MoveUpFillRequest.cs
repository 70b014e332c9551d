/*
 * Request to move one fill collection item up, holding the view model and the item's Index,
 * serialized as ViewModel followed by Index when written and when read.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class MoveUpFillRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public MoveUpFillRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // No bounds check on Index: moving item 0 up, or an index past the end, is passed on
            // as given.
            Index = index;
        }

        public MoveUpFillRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read second, matching the position WriteProperties gives Index.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
