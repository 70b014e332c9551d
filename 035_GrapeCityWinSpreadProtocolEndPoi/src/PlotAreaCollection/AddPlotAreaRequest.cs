/*
 * Carries the editor's view model and the name of a plot area type for an add-item call. Both are
 * serialized as named properties on the data pipe.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection
{
    /// <summary>
    /// プロットエリアエディタのプロットエリアの要素追加リクエスト。
    /// </summary>
    public class AddPlotAreaRequest : Request
    {
        public object ViewModel { get; private set; }
        public string Type { get; private set; }

        public AddPlotAreaRequest() { }

        public AddPlotAreaRequest(object viewModel, string type)
        {
            // ViewModel must not be null, but Type is passed through unchecked and may be null.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Type = type;
        }

        public AddPlotAreaRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reads the same two names, in the same order, that WriteProperties writes: ViewModel
            // first, then Type.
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
