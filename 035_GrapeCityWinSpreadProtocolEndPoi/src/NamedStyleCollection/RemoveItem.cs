/*
 * Defines the messages for removing one named style, chosen by position, from a named-style
 * collection editor. The shared, exported endpoint is found by its Name and builds both messages
 * from a pipe reader. The request carries the view-model object and the Index of the style. The
 * response is a fieldless Response.Empty subtype shared through its static Empty instance.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection
{
    [Shared, ExportEndpoint]
    public class RemoveNamedStyleEndpoint : Endpoint<RemoveNamedStyleRequest, RemoveNamedStyleResponse>
    {
        /// <summary>
        /// Unlike the marker and line-series routes, this string is under the Spread design
        /// namespace; it must match the handler exactly.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/RemoveItem";

        protected override RemoveNamedStyleRequest CreateRequest(IDataPipeReader reader)
        {
            return new RemoveNamedStyleRequest(reader);
        }
		
        protected override RemoveNamedStyleResponse CreateResponse(IDataPipeReader reader)
        {
            return new RemoveNamedStyleResponse(reader);
        }
    }
	
    public class RemoveNamedStyleRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Index of the style to remove; any int is accepted and sent unchecked.
        /// </summary>
        public int Index { get; private set; }
		
        public RemoveNamedStyleRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public RemoveNamedStyleRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read in the same order WriteProperties writes, ViewModel then Index.
            Index = reader.ReadInt32(nameof(Index));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
	
    public class RemoveNamedStyleResponse : Response.Empty
    {
        private RemoveNamedStyleResponse() : base() { }
		
        /// <summary>
        /// Reused for every reply because the response has no data.
        /// </summary>
        public static RemoveNamedStyleResponse Empty { get; } = new RemoveNamedStyleResponse();

        public RemoveNamedStyleResponse(IDataPipeReader reader) : base(reader) { }
    }
}
