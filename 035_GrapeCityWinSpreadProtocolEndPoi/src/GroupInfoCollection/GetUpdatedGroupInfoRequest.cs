/*
 * Carries the view model and the position of the group info item to fetch again.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class GetUpdatedGroupInfoRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// Only the view model is checked for null. The index is stored unchanged, so a value such
        /// as -1 is sent as it is, because no range check is made here.
        /// </summary>
        public GetUpdatedGroupInfoRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public GetUpdatedGroupInfoRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads ViewModel and then Index, the same order WriteProperties writes them, so keep both
        /// methods in step when adding a field.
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
