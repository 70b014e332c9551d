/*
 * Sends only the editor's view model for a plot area get-items call. The parameterless constructor
 * leaves ViewModel null, while the typed constructor rejects null.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection
{
    /// <summary>
    /// プロットエリアエディタのプロットエリアコレクション取得リクエスト。
    /// </summary>
    public class GetPlotAreaCollectionRequest : Request
    {
        public object ViewModel { get; private set; }

        public GetPlotAreaCollectionRequest() { }

        public GetPlotAreaCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Called by GetPlotAreaCollectionEndpoint.CreateRequest on the receiving side. Apart from
        /// the typed constructor, ReadProperties is the only place ViewModel is assigned.
        /// </summary>
        public GetPlotAreaCollectionRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
