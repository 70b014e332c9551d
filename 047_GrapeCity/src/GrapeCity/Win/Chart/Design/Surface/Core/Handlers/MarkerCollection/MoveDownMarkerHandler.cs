using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.MarkerCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.MarkerCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection.MoveDownMarkerRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.MarkerCollectionEditor/MoveDown")]
	class MoveDownMarkerHandler : RequestHandler<MoveDownMarkerRequest, MoveDownMarkerResponse>
	{
		/// <summary>
		/// Handle the MoveDownMarkerRequest and return a <see cref="MoveDownMarkerResponse"/> as the response.
		/// </summary>
		public override MoveDownMarkerResponse HandleRequest(MoveDownMarkerRequest request)
		{
			// The cast fails unless the marker editor's view model is attached, so a misrouted
			// request reorders nothing.
			var viewModel = (ViewModel)request.ViewModel;
			// No bounds check here; moving down the last marker is left to MoveDown to ignore or
			// reject.
			viewModel.MoveDown(request.Index);
			return MoveDownMarkerResponse.Empty;
		}
	}
}
