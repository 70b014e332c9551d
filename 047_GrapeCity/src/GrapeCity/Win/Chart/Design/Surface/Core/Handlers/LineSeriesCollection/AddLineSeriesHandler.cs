using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineSeriesCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LineSeriesCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection.AddLineSeriesRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/AddItem")]
	class AddLineSeriesHandler : RequestHandler<AddLineSeriesRequest, AddLineSeriesResponse>
	{
		/// <summary>
		/// Handle the AddLineSeriesRequest and return a <see cref="AddLineSeriesResponse"/> as the response.
		/// </summary>
		public override AddLineSeriesResponse HandleRequest(AddLineSeriesRequest request)
		{
			// The cast throws InvalidCastException unless the line series editor's ViewModel is
			// attached, tying this endpoint to that editor.
			var viewModel = (ViewModel)request.ViewModel;
			// Unlike the other add handlers, no type is passed; AddItem takes no arguments, so the
			// request's contents are not read here.
			var result = viewModel.AddItem();
			return new AddLineSeriesResponse(result);
		}
	}
}
