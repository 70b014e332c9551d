/*
 * Handles the double-collection editor's OK-click request by passing it to the view model's
 * OKClick and replying with the shared empty response, so the client gets no data back.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.DoubleCollection
{
	/// <summary>
	/// DoubleCollectionOKClickHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.DoubleCollectionEditor/DoubleCollectionOKClick")]
	internal class DoubleCollectionOKClickHandler : RequestHandler<DoubleCollectionOKClickRequest, DoubleCollectionOKClickResponse>
	{
		/// <inheritdoc/>
		public override DoubleCollectionOKClickResponse HandleRequest(DoubleCollectionOKClickRequest request)
		{
			var vm = (Editors.DoubleCollectionEditor.ViewModel)request.ViewModel;
			// The response is returned only after OKClick finishes; an exception from OKClick
			// leaves HandleRequest instead.
			vm.OKClick();
			return DoubleCollectionOKClickResponse.Empty;
		}
	}
}
