/*
 * Defines the messages for adding one line series to a line-series collection editor over the
 * designer data pipe. The endpoint is exported for composition as a shared instance and is matched
 * to its handler by its Name string. It rebuilds requests and responses from a pipe reader. The
 * request sends one view-model object, and the response returns the new item as
 * LineSeriesItemData. Each message writes its fields in WriteProperties and reads them back in
 * ReadProperties under the same names, so both methods must change together.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    [Shared, ExportEndpoint]
    public class AddLineSeriesEndpoint : Endpoint<AddLineSeriesRequest, AddLineSeriesResponse>
    {
        /// <summary>
        /// Sender and handler must use this exact string, or the request will not reach this
        /// endpoint's handler.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/AddItem";

        protected override AddLineSeriesRequest CreateRequest(IDataPipeReader reader)
        {
            return new AddLineSeriesRequest(reader);
        }
		
        protected override AddLineSeriesResponse CreateResponse(IDataPipeReader reader)
        {
            return new AddLineSeriesResponse(reader);
        }
    }
	
    public class AddLineSeriesRequest : Request
    {
        public object ViewModel { get; private set; }
		
        public AddLineSeriesRequest() { }
		
        public AddLineSeriesRequest(object viewModel)
        {
            // Only this constructor rejects null; an instance built from a reader holds whatever
            // ReadObject returned.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public AddLineSeriesRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
	
    public class AddLineSeriesResponse : Response
    {
        public AddLineSeriesResponse() { }
		
        public LineSeriesItemData Item { get; private set; }

        public AddLineSeriesResponse(LineSeriesItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddLineSeriesResponse(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The item is rebuilt as a LineSeriesItemData, the counterpart of WriteDataPipeObject
            // below.
            Item = reader.ReadDataPipeObject<LineSeriesItemData>(nameof(Item));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
