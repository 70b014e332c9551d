/*
 * Identifies one series item by view model and integer index for the get-updated-item call. It has
 * no parameterless constructor, so it is built either with both values or from the pipe.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタの指定された項目の更新取得リクエスト。
    /// </summary>
    public class GetUpdatedSeriesRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public GetUpdatedSeriesRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Index is not range-checked here, so any int, including a negative one, is written as
            // is.
            Index = index;
        }

        public GetUpdatedSeriesRequest(IDataPipeReader reader) : base(reader) { }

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
