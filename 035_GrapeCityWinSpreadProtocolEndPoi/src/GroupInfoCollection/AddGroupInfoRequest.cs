/*
 * Carries only the view model for adding a group info item. Unlike the fill add request, it sends
 * no type string and has no parameterless constructor.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class AddGroupInfoRequest : Request
    {
        public object ViewModel { get; private set; }

        /// <summary>
        /// A null view model throws ArgumentNullException before anything is written to the pipe.
        /// </summary>
        public AddGroupInfoRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public AddGroupInfoRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
