/*
 * Names the legend-area item to move down by its position. It sends the view model and an integer
 * index over the data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveDownLegendAreaRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Any int is accepted, including a negative index or one past the last item. This class
        /// does no range check.
        /// </summary>
        public int Index { get; private set; }

        public MoveDownLegendAreaRequest(object viewModel, int index)
        {
            // A null view model throws ArgumentNullException, and the index is stored exactly as
            // given.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public MoveDownLegendAreaRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads the index after the view model, matching the order in which WriteProperties
            // writes them, each under its nameof key.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
