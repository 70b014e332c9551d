/*
 * Names the series item to remove by view model and index. The two values are written as ViewModel
 * then Index on the pipe and read back in the same order.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズの要素削除リクエスト。
    /// </summary>
    public class RemoveSeriesRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public RemoveSeriesRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is not validated here, so an out-of-range value is written unchanged.
            Index = index;
        }

        public RemoveSeriesRequest(IDataPipeReader reader) : base(reader) { }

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
