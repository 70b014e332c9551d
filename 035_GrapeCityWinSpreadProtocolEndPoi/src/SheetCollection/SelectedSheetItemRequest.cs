/*
 * Carries the view model and the index of the selected sheet item. Both values are written in a
 * fixed order and read back in that same order.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class SelectedSheetItemRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// No range check is made here, so any int, including a negative value, is sent exactly as
        /// given.
        /// </summary>
        public int Index { get; private set; }

        public SelectedSheetItemRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public SelectedSheetItemRequest(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // ViewModel is read first and Index second, mirroring WriteProperties, so the two
            // methods must change together.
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
