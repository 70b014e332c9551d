/*
 * Carries the view model and the index of the group info item to move down.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class MoveDownGroupInfoRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// Rejects a null view model. The index is stored without a range check, so for example 0
        /// or the last position is sent unchanged, and no bound is applied here.
        /// </summary>
        public MoveDownGroupInfoRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public MoveDownGroupInfoRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads ViewModel first and Index second, the order WriteProperties writes them, so a
        /// change to one method needs the same change in the other.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
