/*
 * Carries the view model and a requested series type for a series add-item call. It has the same
 * shape and wire names as the plot area add request.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズの要素追加リクエスト。
    /// </summary>
    public class AddSeriesRequest : Request
    {
        public object ViewModel { get; private set; }
        public string Type { get; private set; }

        public AddSeriesRequest() { }

        public AddSeriesRequest(object viewModel, string type)
        {
            // Only ViewModel is null-checked, so a null Type is not rejected here.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Type = type;
        }

        public AddSeriesRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Read order mirrors WriteProperties: ViewModel first, then Type under its own name.
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Type = reader.ReadString(nameof(Type));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Type), Type);
        }
    }
}
