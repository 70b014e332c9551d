/*
 * Names the legend-area item to move up by its position. It sends the view model and an integer
 * index over the data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveUpLegendAreaRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// The index is not range-checked here. Zero, negative or out-of-range values are
        /// serialized unchanged.
        /// </summary>
        public int Index { get; private set; }

        public MoveUpLegendAreaRequest(object viewModel, int index)
        {
            // A null view model throws ArgumentNullException. No parameterless constructor exists,
            // so built requests always have one.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public MoveUpLegendAreaRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // The read order, view model then index, matches the write order in WriteProperties,
            // and the keys come from nameof on both sides.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
