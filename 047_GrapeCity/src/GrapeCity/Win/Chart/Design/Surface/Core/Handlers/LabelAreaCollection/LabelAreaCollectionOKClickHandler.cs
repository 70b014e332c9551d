/*
 * Handles the label-area collection editor's OK-click request by passing it to the view model's
 * OKClick and returning the shared empty response, so only completion is reported back.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LabelAreaCollection
{
	/// <summary>
	/// LabelAreaCollectionOKClickHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/LabelAreaCollectionOKClick")]
	internal class LabelAreaCollectionOKClickHandler : RequestHandler<LabelAreaCollectionOKClickRequest, LabelAreaCollectionOKClickResponse>
	{
		/// <inheritdoc/>
		public override LabelAreaCollectionOKClickResponse HandleRequest(LabelAreaCollectionOKClickRequest request)
		{
			var vm = (Editors.LabelAreaCollectionEditor.ViewModel)request.ViewModel;
			// If OKClick throws, the exception leaves HandleRequest before the empty response is
			// returned.
			vm.OKClick();
			return LabelAreaCollectionOKClickResponse.Empty;
		}
	}
}
