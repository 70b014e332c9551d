/*
 * Defines the messages for adding a marker through a marker collection editor over the data pipe.
 * The shared, exported endpoint is found by its Name and builds each message from a pipe reader.
 * The request carries the view-model object plus a Type string. The response returns the created
 * MarkerItemData. WriteProperties and ReadProperties move the fields in the same order under the
 * same names, ViewModel first and then Type.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection
{
    [Shared, ExportEndpoint]
    public class AddMarkerEndpoint : Endpoint<AddMarkerRequest, AddMarkerResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.MarkerCollectionEditor/AddItem";

        protected override AddMarkerRequest CreateRequest(IDataPipeReader reader)
        {
            return new AddMarkerRequest(reader);
        }
		
        protected override AddMarkerResponse CreateResponse(IDataPipeReader reader)
        {
            return new AddMarkerResponse(reader);
        }
    }
	
    public class AddMarkerRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Unlike ViewModel, this string gets no null check, so a null Type is stored and written
        /// as given.
        /// </summary>
        public string Type { get; private set; }
		
        public AddMarkerRequest() { }
		
        public AddMarkerRequest(object viewModel, string type)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Type = type;
        }

        public AddMarkerRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read after ViewModel, matching the order in WriteProperties, under the same property
            // name.
            Type = reader.ReadString(nameof(Type));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Type), Type);
        }
    }
	
    public class AddMarkerResponse : Response
    {
        public AddMarkerResponse() { }
		
        public MarkerItemData Item { get; private set; }

        public AddMarkerResponse(MarkerItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddMarkerResponse(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The marker comes back as a MarkerItemData through its own data-pipe deserialization,
            // matching WriteDataPipeObject below.
            Item = reader.ReadDataPipeObject<MarkerItemData>(nameof(Item));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}
