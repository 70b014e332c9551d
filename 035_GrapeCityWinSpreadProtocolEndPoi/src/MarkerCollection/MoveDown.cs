/*
 * Defines the messages for moving a marker down one place in a marker collection editor. The
 * shared, exported endpoint is found by its Name and rebuilds messages from a pipe reader. The
 * request carries the view-model object and the marker's Index. The response is a data-free
 * Response.Empty subtype, so success is signalled only by a reply arriving.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection
{
    [Shared, ExportEndpoint]
    public class MoveDownMarkerEndpoint : Endpoint<MoveDownMarkerRequest, MoveDownMarkerResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.MarkerCollectionEditor/MoveDown";

        protected override MoveDownMarkerRequest CreateRequest(IDataPipeReader reader)
        {
            return new MoveDownMarkerRequest(reader);
        }
		
        protected override MoveDownMarkerResponse CreateResponse(IDataPipeReader reader)
        {
            return new MoveDownMarkerResponse(reader);
        }
    }
	
    public class MoveDownMarkerRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Position of the marker to move; any int is accepted and sent without a bounds check.
        /// </summary>
        public int Index { get; private set; }
		
        public MoveDownMarkerRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public MoveDownMarkerRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read in the same order as written: ViewModel first, then Index.
            Index = reader.ReadInt32(nameof(Index));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
	
    public class MoveDownMarkerResponse : Response.Empty
    {
        private MoveDownMarkerResponse() : base() { }
		
        /// <summary>
        /// Single shared instance for handlers to return, since the response has no data.
        /// </summary>
        public static MoveDownMarkerResponse Empty { get; } = new MoveDownMarkerResponse();

        public MoveDownMarkerResponse(IDataPipeReader reader) : base(reader) { }
    }
}
