/*
 * Names the chart to move down by view model and index. Both values are written to and read from
 * the pipe under their property names.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveDownSpreadChartRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        public MoveDownSpreadChartRequest(
            object viewModel,
            int index)
        {
            // Null view models throw at once.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is not range-checked, so an index pointing at the last chart is still
            // sent.
            this.Index = index;
        }

        /// <summary>
        /// Builds the request from the pipe; ViewModel and Index are set only by ReadProperties.
        /// </summary>
        public MoveDownSpreadChartRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads the object and then a 32-bit integer, in write order and under the same keys.
            this.Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), this.ViewModel);
            writer.Write(nameof(Index), this.Index);
        }
    }
}
