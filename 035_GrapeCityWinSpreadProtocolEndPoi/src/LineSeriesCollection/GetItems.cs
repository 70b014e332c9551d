/*
 * Defines the messages for fetching every item of a line-series collection editor in one call. The
 * shared, exported endpoint is found by its Name and builds both messages from a pipe reader. The
 * request carries only the opaque view-model object. The response carries a LineSeriesItemData
 * array, sent as a data-pipe object array so each element is serialized through its own data-pipe
 * logic. Field names used in WriteProperties and ReadProperties must stay equal, or a value
 * written on one side is not found on the other.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    [Shared, ExportEndpoint]
    public class GetLineSeriesCollectionEndpoint : Endpoint<GetLineSeriesCollectionRequest, GetLineSeriesCollectionResponse>
    {
        /// <summary>
        /// The route string ties this endpoint to its handler, so it must match on both sides.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/GetItems";

        protected override GetLineSeriesCollectionRequest CreateRequest(IDataPipeReader reader)
        {
            return new GetLineSeriesCollectionRequest(reader);
        }
		
        protected override GetLineSeriesCollectionResponse CreateResponse(IDataPipeReader reader)
        {
            return new GetLineSeriesCollectionResponse(reader);
        }
    }
	
    public class GetLineSeriesCollectionRequest : Request
    {
        public object ViewModel { get; private set; }
		
        public GetLineSeriesCollectionRequest() { }
		
        public GetLineSeriesCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetLineSeriesCollectionRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
	
    public class GetLineSeriesCollectionResponse : Response
    {
        public GetLineSeriesCollectionResponse() { }
		
        /// <summary>
        /// The array constructor accepts an empty array, which sends zero items; only null is
        /// refused.
        /// </summary>
        public LineSeriesItemData[] Items { get; private set; }

        public GetLineSeriesCollectionResponse(LineSeriesItemData[] items)
        {
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetLineSeriesCollectionResponse(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The explicit element type makes each entry come back as LineSeriesItemData; it must
            // match the type used in WriteProperties.
            Items = reader.ReadDataPipeObjectArray<LineSeriesItemData>(nameof(Items));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray<LineSeriesItemData>(nameof(Items), Items);
        }
    }
}
