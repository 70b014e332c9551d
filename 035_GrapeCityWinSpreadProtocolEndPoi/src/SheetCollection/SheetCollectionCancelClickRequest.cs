/*
 * Carries only the sheet editor's view model when Cancel is clicked, serialized as a single named
 * object property.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    /// <summary>
    /// ダイアログのキャンセルボタンがクリックされた際のリクエスト。
    /// </summary>
    public class SheetCollectionCancelClickRequest : Request
    {
        public object ViewModel { get; private set; }

        public SheetCollectionCancelClickRequest(object viewModel)
        {
            // No parameterless constructor exists, so locally built requests must supply a
            // non-null view model.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public SheetCollectionCancelClickRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The name and read method must match those in WriteProperties.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
