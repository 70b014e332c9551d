using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.MarkerCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.MarkerCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection.RemoveMarkerRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.MarkerCollectionEditor/RemoveItem")]
	class RemoveMarkerHandler : RequestHandler<RemoveMarkerRequest, RemoveMarkerResponse>
	{
		/// <summary>
		/// Handle the RemoveMarkerRequest and return a <see cref="RemoveMarkerResponse"/> as the response.
		/// </summary>
		public override RemoveMarkerResponse HandleRequest(RemoveMarkerRequest request)
		{
			// The cast throws unless the marker editor's view model arrives, so a misrouted
			// removal fails before the collection changes.
			var viewModel = (ViewModel)request.ViewModel;
			// The index goes to RemoveItem unchecked; out-of-range or repeated removals are left
			// to it.
			viewModel.RemoveItem(request.Index);
			return RemoveMarkerResponse.Empty;
		}
	}
}
