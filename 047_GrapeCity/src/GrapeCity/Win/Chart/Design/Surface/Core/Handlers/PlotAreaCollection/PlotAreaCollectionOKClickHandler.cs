using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.PlotAreaCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.PlotAreaCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection.PlotAreaCollectionOKClickRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/PlotAreaCollectionOKClick")]
	class PlotAreaCollectionOKClickHandler : RequestHandler<PlotAreaCollectionOKClickRequest, PlotAreaCollectionOKClickResponse>
	{
		/// <summary>
		/// Handle the PlotAreaCollectionOKClickRequest and return a <see cref="PlotAreaCollectionOKClickResponse"/> as the response.
		/// </summary>
		public override PlotAreaCollectionOKClickResponse HandleRequest(PlotAreaCollectionOKClickRequest request)
		{
			// Casting throws InvalidCastException if the request holds another editor's view
			// model, so only plot area sessions can be confirmed here.
			var viewModel = (ViewModel)request.ViewModel;
			// The commit result is not reported; the client always receives the shared empty
			// response after OKClick returns without throwing.
			viewModel.OKClick();
			return PlotAreaCollectionOKClickResponse.Empty;
		}
	}
}
