/*
 * Request for the sheet-list query. Its only payload is the view model object, written with
 * WriteObject, so its runtime type is not fixed here.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetSheetItemsRequest : Request
    {
        public object ViewModel { get; private set; }

        public GetSheetItemsRequest(object viewModel)
        {
            // Null is refused up front with ArgumentNullException, before the request can be
            // written.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetSheetItemsRequest(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // This reads the value back under the same name that WriteProperties uses, and the two
            // names must stay in step.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
