/*
 * Picks out one chart by view model and position so that its current data can be fetched. Both
 * values are sent under their property names.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedSpreadChartRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        public GetUpdatedSpreadChartRequest(
            object viewModel,
            int index)
        {
            // Null view models throw here.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is not checked, so a value such as -1 is sent unchanged.
            this.Index = index;
        }

        /// <summary>
        /// Builds the request from the pipe; both properties are set only in ReadProperties.
        /// </summary>
        public GetUpdatedSpreadChartRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads in the order WriteProperties writes: the view model first, then a 32-bit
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
