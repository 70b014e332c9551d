/*
 * Defines the messages for moving a marker up one place in a marker collection editor. The shared,
 * exported endpoint is matched by its Name and builds requests and responses from a pipe reader.
 * The request sends the view-model object with the marker's Index. The reply is an empty response
 * type whose static Empty instance stands for a completed call.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection
{
    [Shared, ExportEndpoint]
    public class MoveUpMarkerEndpoint : Endpoint<MoveUpMarkerRequest, MoveUpMarkerResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.MarkerCollectionEditor/MoveUp";

        protected override MoveUpMarkerRequest CreateRequest(IDataPipeReader reader)
        {
            return new MoveUpMarkerRequest(reader);
        }
		
        protected override MoveUpMarkerResponse CreateResponse(IDataPipeReader reader)
        {
            return new MoveUpMarkerResponse(reader);
        }
    }
	
    public class MoveUpMarkerRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// Index of the marker to move; not validated here, so range checks are left to the
        /// handler.
        /// </summary>
        public int Index { get; private set; }
		
        public MoveUpMarkerRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public MoveUpMarkerRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Read under the same names and in the same order WriteProperties uses.
            Index = reader.ReadInt32(nameof(Index));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
	
    public class MoveUpMarkerResponse : Response.Empty
    {
        /// <summary>
        /// Private, so code outside the class uses Empty or the reader constructor.
        /// </summary>
        private MoveUpMarkerResponse() : base() { }
		
        public static MoveUpMarkerResponse Empty { get; } = new MoveUpMarkerResponse();

        public MoveUpMarkerResponse(IDataPipeReader reader) : base(reader) { }
    }
}
