/*
 * Sends the view model and the index of the series item to move up. Its wire layout matches
 * MoveDownSeriesRequest, writing ViewModel then Index.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタの項目を上に移動するリクエスト。
    /// </summary>
    public class MoveUpSeriesRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public MoveUpSeriesRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Index is stored without a bounds check, so zero or a negative value is passed on
            // unchanged.
            Index = index;
        }

        public MoveUpSeriesRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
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
