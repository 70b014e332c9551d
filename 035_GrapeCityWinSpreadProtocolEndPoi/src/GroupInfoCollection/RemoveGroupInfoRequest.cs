/*
 * Carries the view model and the index of the group info item to remove.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class RemoveGroupInfoRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// A null view model throws ArgumentNullException. The index is stored as given with no
        /// bound check, so for example an index past the end is still sent unchanged.
        /// </summary>
        public RemoveGroupInfoRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public RemoveGroupInfoRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads ViewModel and then Index in the same order WriteProperties uses, so add any new
        /// field to both methods in matching order.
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
