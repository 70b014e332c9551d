using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.SeriesCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.SeriesCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection.SeriesCollectionOKClickRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.SeriesEditor/SeriesCollectionOKClick")]
	class SeriesCollectionOKClickHandler : RequestHandler<SeriesCollectionOKClickRequest, SeriesCollectionOKClickResponse>
	{
		/// <summary>
		/// Handle the SeriesCollectionOKClickRequest and return a <see cref="SeriesCollectionOKClickResponse"/> as the response.
		/// </summary>
		public override SeriesCollectionOKClickResponse HandleRequest(SeriesCollectionOKClickRequest request)
		{
			// Casting throws InvalidCastException if another editor's view model is attached, so
			// confirmation only ever applies to a series editor session.
			var viewModel = (ViewModel)request.ViewModel;
			// Nothing from OKClick is returned; the client receives the shared empty response
			// whatever the view model does on commit.
			viewModel.OKClick();
			return SeriesCollectionOKClickResponse.Empty;
		}
	}
}
