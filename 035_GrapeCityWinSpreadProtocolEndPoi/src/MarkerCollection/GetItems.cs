/*
 * Defines the messages for reading all entries of a marker collection editor. The shared, exported
 * endpoint is matched by its Name and builds both messages from a pipe reader. The request holds
 * only the opaque view-model object. The response holds a MarkerItemData array, sent as a
 * data-pipe object array so each marker is serialized by its own data-pipe logic. Property names
 * in each Read/Write pair must stay identical for a round trip to succeed.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection
{
    [Shared, ExportEndpoint]
    public class GetMarkerCollectionEndpoint : Endpoint<GetMarkerCollectionRequest, GetMarkerCollectionResponse>
    {
        /// <summary>
        /// The handler is bound through this string, so both sides must spell it the same way.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.MarkerCollectionEditor/GetItems";

        protected override GetMarkerCollectionRequest CreateRequest(IDataPipeReader reader)
        {
            return new GetMarkerCollectionRequest(reader);
        }
		
        protected override GetMarkerCollectionResponse CreateResponse(IDataPipeReader reader)
        {
            return new GetMarkerCollectionResponse(reader);
        }
    }
	
    public class GetMarkerCollectionRequest : Request
    {
        public object ViewModel { get; private set; }
		
        public GetMarkerCollectionRequest() { }
		
        public GetMarkerCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetMarkerCollectionRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
	
    public class GetMarkerCollectionResponse : Response
    {
        public GetMarkerCollectionResponse() { }
		
        public MarkerItemData[] Items { get; private set; }

        public GetMarkerCollectionResponse(MarkerItemData[] items)
        {
            // Null is rejected, but an empty array passes and sends an empty list.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetMarkerCollectionResponse(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The element type given here must match the one passed in WriteProperties so each
            // marker is rebuilt as MarkerItemData.
            Items = reader.ReadDataPipeObjectArray<MarkerItemData>(nameof(Items));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray<MarkerItemData>(nameof(Items), Items);
        }
    }
}
