using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.MarkerCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.MarkerCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection.GetUpdatedMarkerRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.MarkerCollectionEditor/GetUpdatedItem")]
	class GetUpdatedMarkerHandler : RequestHandler<GetUpdatedMarkerRequest, GetUpdatedMarkerResponse>
	{
		/// <summary>
		/// Handle the GetUpdatedMarkerRequest and return a <see cref="GetUpdatedMarkerResponse"/> as the response.
		/// </summary>
		public override GetUpdatedMarkerResponse HandleRequest(GetUpdatedMarkerRequest request)
		{
			// Casting throws unless the marker editor's view model is attached, so a misrouted
			// lookup fails before using the index.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is not range-checked here; an index outside the collection is left to
			// GetItem to handle.
			var result = viewModel.GetItem(request.Index);
			return new GetUpdatedMarkerResponse(result);
		}
	}
}
