/*
 * Names the chart to move up by view model and index. Both values travel through the pipe under
 * their property names.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveUpSpreadChartRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        public MoveUpSpreadChartRequest(
            object viewModel,
            int index)
        {
            // Null view models throw here.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is stored unchecked, so index 0, the first chart, is still sent.
            this.Index = index;
        }

        /// <summary>
        /// Builds the request from the pipe; both properties are assigned only in ReadProperties.
        /// </summary>
        public MoveUpSpreadChartRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads in the same order WriteProperties writes: the object first, then a 32-bit
            // integer.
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
