using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.MarkerCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.MarkerCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection.MarkerCollectionOKClickRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.MarkerCollectionEditor/MarkerCollectionOKClick")]
	class MarkerCollectionOKClickHandler : RequestHandler<MarkerCollectionOKClickRequest, MarkerCollectionOKClickResponse>
	{
		/// <summary>
		/// Handle the MarkerCollectionOKClickRequest and return a <see cref="MarkerCollectionOKClickResponse"/> as the response.
		/// </summary>
		public override MarkerCollectionOKClickResponse HandleRequest(MarkerCollectionOKClickRequest request)
		{
			// The cast throws InvalidCastException for another editor's view model, so
			// confirmation only applies to a marker editor session.
			var viewModel = (ViewModel)request.ViewModel;
			// Any result of OKClick is discarded; the client receives the shared empty response
			// once it returns without throwing.
			viewModel.OKClick();
			return MarkerCollectionOKClickResponse.Empty;
		}
	}
}
