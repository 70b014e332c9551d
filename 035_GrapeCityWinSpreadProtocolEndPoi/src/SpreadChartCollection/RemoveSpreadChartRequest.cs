/*
 * Names the chart to remove by view model and position. Both values are written to and read from
 * the pipe under their property names.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class RemoveSpreadChartRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        public RemoveSpreadChartRequest(
            object viewModel,
            int index)
        {
            // Null view models throw at once.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is not range-checked, so a negative value is sent as is.
            this.Index = index;
        }

        /// <summary>
        /// Builds the request from the pipe; ViewModel and Index are set only in ReadProperties.
        /// </summary>
        public RemoveSpreadChartRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads the keys in the order WriteProperties writes them, with Index read as a 32-bit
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
