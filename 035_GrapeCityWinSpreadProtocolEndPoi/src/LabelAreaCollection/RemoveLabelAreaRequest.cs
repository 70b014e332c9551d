/*
 * Defines the request and the empty response for removing a label area item. The request carries
 * the view model and an int index, and it is built either from those values or from a data pipe
 * reader. The response holds nothing and is either the shared Empty instance or rebuilt from a
 * reader.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    public class RemoveLabelAreaRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// Rejects a null view model but keeps the index unchanged. A value such as -1 is therefore
        /// written as it is, because no range check is made here.
        /// </summary>
        public RemoveLabelAreaRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public RemoveLabelAreaRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads ViewModel first and Index second, the same order WriteProperties writes them.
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

    /// <summary>
    /// Has a private constructor, so the static Empty instance is the only response built on the
    /// sending side, while the reader constructor rebuilds it on receipt.
    /// </summary>
    public class RemoveLabelAreaResponse : Response.Empty
    {
        private RemoveLabelAreaResponse() { }

        public RemoveLabelAreaResponse(IDataPipeReader reader) : base(reader) { }

        public static RemoveLabelAreaResponse Empty { get; } = new RemoveLabelAreaResponse();
    }
}
