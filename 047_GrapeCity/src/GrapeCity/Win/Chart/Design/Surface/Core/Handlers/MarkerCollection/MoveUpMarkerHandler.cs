using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.MarkerCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.MarkerCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection.MoveUpMarkerRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.MarkerCollectionEditor/MoveUp")]
	class MoveUpMarkerHandler : RequestHandler<MoveUpMarkerRequest, MoveUpMarkerResponse>
	{
		/// <summary>
		/// Handle the MoveUpMarkerRequest and return a <see cref="MoveUpMarkerResponse"/> as the response.
		/// </summary>
		public override MoveUpMarkerResponse HandleRequest(MoveUpMarkerRequest request)
		{
			// Casting throws InvalidCastException for any view model other than the marker
			// editor's, so nothing moves on a mismatch.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is forwarded unchecked, so moving up the first marker is left to MoveUp.
			viewModel.MoveUp(request.Index);
			return MoveUpMarkerResponse.Empty;
		}
	}
}
