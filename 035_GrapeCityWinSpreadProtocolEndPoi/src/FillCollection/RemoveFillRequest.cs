/*
 * Request to remove one fill collection item, holding the view model and the item's Index, written
 * and read in the order ViewModel then Index.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class RemoveFillRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public RemoveFillRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Index is kept as given; only a null view model is refused here.
            Index = index;
        }

        public RemoveFillRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read after ViewModel, the same order that WriteProperties uses.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
