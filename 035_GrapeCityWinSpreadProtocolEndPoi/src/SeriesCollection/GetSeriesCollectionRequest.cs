/*
 * Sends the editor's view model for a series get-items call as its only property, under the name
 * ViewModel.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズコレクション取得リクエスト。
    /// </summary>
    public class GetSeriesCollectionRequest : Request
    {
        public object ViewModel { get; private set; }

        /// <summary>
        /// Leaves ViewModel null; only the typed constructor enforces a non-null view model.
        /// </summary>
        public GetSeriesCollectionRequest() { }

        public GetSeriesCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetSeriesCollectionRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Assigns the private setter from the pipe; the name must match the one
            // WriteProperties uses.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
