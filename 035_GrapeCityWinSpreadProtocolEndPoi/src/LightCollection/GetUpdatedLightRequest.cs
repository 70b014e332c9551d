/*
 * Request naming one light by Index, together with a view-model object. It has only two
 * constructors, one requiring a non-null object and one taking a pipe reader. Index is stored
 * without any bounds check.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class GetUpdatedLightRequest : Request
    {
        public Object ViewModel { get; private set; }
        public Int32 Index { get; private set; }

        public GetUpdatedLightRequest(Object viewModel, Int32 index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public GetUpdatedLightRequest(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// The read order, ViewModel then Index, mirrors WriteProperties; reordering one without
        /// the other would mismatch the pipe.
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
