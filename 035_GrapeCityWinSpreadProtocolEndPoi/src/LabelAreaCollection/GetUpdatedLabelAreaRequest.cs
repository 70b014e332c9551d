/*
 * Names one label-area item by its position for the get-updated-item operation. It sends the view
 * model and an integer index over the data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetUpdatedLabelAreaRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// The index is any int, negative included. Nothing in this class checks its range against
        /// the collection.
        /// </summary>
        public int Index { get; private set; }

        public GetUpdatedLabelAreaRequest(object viewModel, int index)
        {
            // A null view model throws ArgumentNullException. There is no parameterless
            // constructor, so a request built in code always carries one.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public GetUpdatedLabelAreaRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // The index is read after the view model, in the same order WriteProperties writes
            // them, each under its nameof key.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
