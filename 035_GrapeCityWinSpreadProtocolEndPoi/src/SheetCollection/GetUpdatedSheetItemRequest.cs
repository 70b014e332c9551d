/*
 * Carries the view model and an integer index for the updated-item query. Both values are written
 * in a fixed order and read back in that same order.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedSheetItemRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// No range check is made here, so any int, including a negative value, is sent exactly as
        /// given.
        /// </summary>
        public int Index { get; private set; }

        public GetUpdatedSheetItemRequest(object viewModel, int index)
        {
            // Only the view model is checked for null here, because the index is a value type.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public GetUpdatedSheetItemRequest(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // ViewModel is read first and Index second, mirroring WriteProperties. Keep the order
            // and the names matched when adding a field.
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
