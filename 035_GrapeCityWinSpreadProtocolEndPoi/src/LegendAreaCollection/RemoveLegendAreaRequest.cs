/*
 * Names the legend-area item to remove by its position. It sends the view model and an integer
 * index over the data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class RemoveLegendAreaRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// The index is any int. Nothing in this class checks it against the collection's bounds.
        /// </summary>
        public int Index { get; private set; }

        public RemoveLegendAreaRequest(object viewModel, int index)
        {
            // A null view model throws ArgumentNullException. With no parameterless constructor,
            // every request built in code carries one.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public RemoveLegendAreaRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads the view model and then the index, the same order WriteProperties writes them,
            // each under its nameof key.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
