/*
 * Defines the messages for asking a marker collection editor for the current data of one marker,
 * chosen by position. The shared, exported endpoint is found by its Name and rebuilds messages
 * from a pipe reader. The request carries the view-model object and an integer Index. The response
 * returns that marker as MarkerItemData. Neither message has a parameterless constructor, so
 * instances come only from the typed constructors or from a reader.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection
{
    [Shared, ExportEndpoint]
    public class GetUpdatedMarkerEndpoint : Endpoint<GetUpdatedMarkerRequest, GetUpdatedMarkerResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.MarkerCollectionEditor/GetUpdatedItem";

        protected override GetUpdatedMarkerRequest CreateRequest(IDataPipeReader reader)
        {
            return new GetUpdatedMarkerRequest(reader);
        }
		
        protected override GetUpdatedMarkerResponse CreateResponse(IDataPipeReader reader)
        {
            return new GetUpdatedMarkerResponse(reader);
        }
    }
	
    public class GetUpdatedMarkerRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Not range-checked here; any int, including a negative one, is written and read
        /// unchanged.
        /// </summary>
        public int Index { get; private set; }
		
        public GetUpdatedMarkerRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public GetUpdatedMarkerRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read after ViewModel, in the same order WriteProperties writes them.
            Index = reader.ReadInt32(nameof(Index));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
	
    public class GetUpdatedMarkerResponse : Response
    {
        public MarkerItemData Item { get; private set; }

        public GetUpdatedMarkerResponse(MarkerItemData item)
        {
            // Only this constructor refuses a null item; the reader path keeps whatever was
            // deserialized.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public GetUpdatedMarkerResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<MarkerItemData>(nameof(Item));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
