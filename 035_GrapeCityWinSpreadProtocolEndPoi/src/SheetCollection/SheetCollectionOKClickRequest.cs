/*
 * Carries only the sheet editor's view model when OK is clicked. Its constructors and wire layout
 * match SheetCollectionCancelClickRequest.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    /// <summary>
    /// ダイアログのOKボタンがクリックされた際のリクエスト。
    /// </summary>
    public class SheetCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        public SheetCollectionOKClickRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public SheetCollectionOKClickRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads back the single object under the name that WriteProperties uses.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
