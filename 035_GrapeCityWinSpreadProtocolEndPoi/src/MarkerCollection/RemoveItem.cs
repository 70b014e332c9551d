/*
 * Defines the messages for removing one marker, chosen by position, from a marker collection
 * editor. The shared, exported endpoint is matched by its Name and rebuilds messages from a pipe
 * reader. The request holds the view-model object and the Index of the marker to drop. The
 * response carries no data and is shared through its static Empty instance.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection
{
    [Shared, ExportEndpoint]
    public class RemoveMarkerEndpoint : Endpoint<RemoveMarkerRequest, RemoveMarkerResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.MarkerCollectionEditor/RemoveItem";

        protected override RemoveMarkerRequest CreateRequest(IDataPipeReader reader)
        {
            return new RemoveMarkerRequest(reader);
        }
		
        protected override RemoveMarkerResponse CreateResponse(IDataPipeReader reader)
        {
            return new RemoveMarkerResponse(reader);
        }
    }
	
    public class RemoveMarkerRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Sent as is; nothing here checks it against the collection's size.
        /// </summary>
        public int Index { get; private set; }
		
        public RemoveMarkerRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public RemoveMarkerRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // ViewModel is read before Index, mirroring the write order below.
            Index = reader.ReadInt32(nameof(Index));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
	
    public class RemoveMarkerResponse : Response.Empty
    {
        private RemoveMarkerResponse() : base() { }
		
        /// <summary>
        /// One instance built at type initialization and reused for every empty reply.
        /// </summary>
        public static RemoveMarkerResponse Empty { get; } = new RemoveMarkerResponse();

        public RemoveMarkerResponse(IDataPipeReader reader) : base(reader) { }
    }
}
