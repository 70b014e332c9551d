/*
 * Request for removing a line, carrying a view-model object and the Index of the item. A null
 * object throws ArgumentNullException, while Index is written and read without bounds checking, so
 * its validity is left to whatever handles the request.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class RemoveLineRequest : Request
    {
        public Object ViewModel { get; private set; }
        public Int32 Index { get; private set; }

        public RemoveLineRequest(Object viewModel, Int32 index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public RemoveLineRequest(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// The order ViewModel then Index must stay identical to WriteProperties.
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
