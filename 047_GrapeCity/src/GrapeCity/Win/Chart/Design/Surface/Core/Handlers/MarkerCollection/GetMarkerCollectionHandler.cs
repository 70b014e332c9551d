using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.MarkerCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.MarkerCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection.GetMarkerCollectionRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.MarkerCollectionEditor/GetItems")]
	class GetMarkerCollectionHandler : RequestHandler<GetMarkerCollectionRequest, GetMarkerCollectionResponse>
	{
		/// <summary>
		/// Handle the GetMarkerCollectionRequest and return a <see cref="GetMarkerCollectionResponse"/> as the response.
		/// </summary>
		public override GetMarkerCollectionResponse HandleRequest(GetMarkerCollectionRequest request)
		{
			// The cast fails for any view model other than the marker editor's, so a mismatched
			// request throws before reading items.
			var viewModel = (ViewModel)request.ViewModel;
			// Items are read fresh for each request, so the client sees the collection after
			// earlier add, remove and move calls.
			var result = viewModel.GetItems();
			return new GetMarkerCollectionResponse(result);
		}
	}
}
