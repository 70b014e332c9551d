/*
 * Carries the view model whose group info items are being requested. It has no parameterless
 * constructor, so callers either pass a non-null view model or rebuild the request from a reader.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class GetGroupInfoCollectionRequest : Request
    {
        public object ViewModel { get; private set; }

        public GetGroupInfoCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetGroupInfoCollectionRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads the single ViewModel field that WriteProperties writes.
        /// </summary>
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
