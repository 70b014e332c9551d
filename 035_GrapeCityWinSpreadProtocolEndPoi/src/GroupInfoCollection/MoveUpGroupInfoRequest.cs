/*
 * Carries the view model and the index of the group info item to move up.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class MoveUpGroupInfoRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// Only the view model is null-checked. The index is kept as given, so a value of 0 or a
        /// negative number is sent unchanged, since no range check is made here.
        /// </summary>
        public MoveUpGroupInfoRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public MoveUpGroupInfoRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads ViewModel and then Index, matching the write order in WriteProperties, so keep
        /// both methods aligned when adding a field.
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
