/*
 * Handles the label-area collection editor's get-items request by returning the view model's
 * GetItems result inside a new response.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LabelAreaCollection
{
	/// <summary>
	/// GetLabelAreaCollectionHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/GetItems")]
	internal class GetLabelAreaCollectionHandler : RequestHandler<GetLabelAreaCollectionRequest, GetLabelAreaCollectionResponse>
	{
		/// <inheritdoc/>
		public override GetLabelAreaCollectionResponse HandleRequest(GetLabelAreaCollectionRequest request)
		{
			var vm = (Editors.LabelAreaCollectionEditor.ViewModel)request.ViewModel;
			// The result is passed on exactly as returned; this handler does no copying or
			// filtering.
			var items = vm.GetItems();
			return new GetLabelAreaCollectionResponse(items);
		}
	}
}
