/*
 * Carries only the series editor's view model when OK is clicked. There is no parameterless
 * constructor, so a locally built instance holds a non-null view model.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズコレクションのOKボタンクリックリクエスト。
    /// </summary>
    public class SeriesCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        public SeriesCollectionOKClickRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public SeriesCollectionOKClickRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads the single property under the same name that WriteProperties writes.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
