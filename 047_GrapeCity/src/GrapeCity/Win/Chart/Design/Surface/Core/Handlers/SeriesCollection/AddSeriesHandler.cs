using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.SeriesCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.SeriesCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection.AddSeriesRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.SeriesEditor/AddItem")]
	class AddSeriesHandler : RequestHandler<AddSeriesRequest, AddSeriesResponse>
	{
		/// <summary>
		/// Handle the AddSeriesRequest and return a <see cref="AddSeriesResponse"/> as the response.
		/// </summary>
		public override AddSeriesResponse HandleRequest(AddSeriesRequest request)
		{
			// The explicit cast fails with InvalidCastException unless the request's view model is
			// the series editor's ViewModel, which ties this handler to that editor's session.
			var viewModel = (ViewModel)request.ViewModel;
			// The requested type goes straight to the view model; any check of unknown or empty
			// types is left to AddItem.
			var result = viewModel.AddItem(request.Type);
			return new AddSeriesResponse(result);
		}
	}
}
