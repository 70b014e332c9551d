using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.SeriesCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.SeriesCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection.RemoveSeriesRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.SeriesEditor/RemoveItem")]
	class RemoveSeriesHandler : RequestHandler<RemoveSeriesRequest, RemoveSeriesResponse>
	{
		/// <summary>
		/// Handle the RemoveSeriesRequest and return a <see cref="RemoveSeriesResponse"/> as the response.
		/// </summary>
		public override RemoveSeriesResponse HandleRequest(RemoveSeriesRequest request)
		{
			// The cast fails for any view model but the series editor's, so a misrouted removal
			// throws before touching the collection.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is forwarded unchecked; an out-of-range or repeated removal is left to
			// RemoveItem to handle.
			viewModel.RemoveItem(request.Index);
			return RemoveSeriesResponse.Empty;
		}
	}
}
