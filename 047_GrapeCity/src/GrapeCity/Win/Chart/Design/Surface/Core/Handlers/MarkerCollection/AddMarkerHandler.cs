using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.MarkerCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.MarkerCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection.AddMarkerRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.MarkerCollectionEditor/AddItem")]
	class AddMarkerHandler : RequestHandler<AddMarkerRequest, AddMarkerResponse>
	{
		/// <summary>
		/// Handle the AddMarkerRequest and return a <see cref="AddMarkerResponse"/> as the response.
		/// </summary>
		public override AddMarkerResponse HandleRequest(AddMarkerRequest request)
		{
			// The cast throws InvalidCastException unless the marker editor's ViewModel is
			// attached, keeping this endpoint bound to that editor.
			var viewModel = (ViewModel)request.ViewModel;
			// The requested type goes to AddItem unchanged; handling unknown or empty types is
			// left to the view model.
			var result = viewModel.AddItem(request.Type);
			return new AddMarkerResponse(result);
		}
	}
}
