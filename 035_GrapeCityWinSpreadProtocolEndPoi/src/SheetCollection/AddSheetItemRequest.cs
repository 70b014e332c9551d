/*
 * Carries the editor's view model to the add-sheet-item endpoint. The sender builds it directly,
 * and the receiving side rebuilds it from a data pipe reader.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class AddSheetItemRequest : Request
    {
        public object ViewModel { get; private set; }

        public AddSheetItemRequest(object viewModel)
        {
            // A null view model fails here with ArgumentNullException, before anything can be
            // written to the pipe.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// The body is empty, so on this path ViewModel is set only by ReadProperties.
        /// </summary>
        public AddSheetItemRequest(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // This must use the same property name that WriteProperties writes, or the view model
            // is lost in the round trip.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
