/*
 * Handles the fill-collection editor's OK-click request by passing it to the view model's OKClick
 * and answering with the shared empty response instance.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.FillCollection
{
	/// <summary>
	/// FillCollectionOKClickHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.FillCollectionEditor/FillCollectionOKClick")]
	internal class FillCollectionOKClickHandler : RequestHandler<FillCollectionOKClickRequest, FillCollectionOKClickResponse>
	{
		/// <inheritdoc/>
		public override FillCollectionOKClickResponse HandleRequest(FillCollectionOKClickRequest request)
		{
			var vm = (Editors.FillCollectionEditor.ViewModel)request.ViewModel;
			// The empty response is returned only once OKClick completes; an exception thrown by
			// OKClick leaves HandleRequest.
			vm.OKClick();
			return FillCollectionOKClickResponse.Empty;
		}
	}
}
