/*
 * Request naming one fill collection item to fetch, carrying the view model and the item's Index,
 * written and read in the order ViewModel then Index.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class GetUpdatedFillRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public GetUpdatedFillRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Index is not range-checked here; only a null view model is refused.
            Index = index;
        }

        public GetUpdatedFillRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads the keys in the order WriteProperties writes them.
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
