/*
 * Defines the messages sent when the OK action of a marker collection editor is taken. The shared,
 * exported endpoint is matched by its Name and builds messages from a pipe reader. The request
 * carries only the view-model object. The response derives from Response.Empty and has no fields,
 * so a handler can reply with the single static Empty instance.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection
{
    [Shared, ExportEndpoint]
    public class MarkerCollectionOKClickEndpoint : Endpoint<MarkerCollectionOKClickRequest, MarkerCollectionOKClickResponse>
    {
        /// <summary>
        /// This route string must match the handler's registration exactly.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.MarkerCollectionEditor/MarkerCollectionOKClick";

        protected override MarkerCollectionOKClickRequest CreateRequest(IDataPipeReader reader)
        {
            return new MarkerCollectionOKClickRequest(reader);
        }
		
        protected override MarkerCollectionOKClickResponse CreateResponse(IDataPipeReader reader)
        {
            return new MarkerCollectionOKClickResponse(reader);
        }
    }
	
    public class MarkerCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }
		
        public MarkerCollectionOKClickRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public MarkerCollectionOKClickRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
	
    public class MarkerCollectionOKClickResponse : Response.Empty
    {
        /// <summary>
        /// The private constructor means code outside the class can only use the static Empty
        /// instance or the reader constructor.
        /// </summary>
        private MarkerCollectionOKClickResponse() : base() { }
		
        /// <summary>
        /// Created once when the type is initialized; the same instance can be returned every time
        /// because it has no payload.
        /// </summary>
        public static MarkerCollectionOKClickResponse Empty { get; } = new MarkerCollectionOKClickResponse();

        public MarkerCollectionOKClickResponse(IDataPipeReader reader) : base(reader) { }
    }
}
