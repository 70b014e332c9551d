/*
 * Handles the double-collection editor's get-items request: the view model's GetItems result goes
 * unchanged into the response constructor.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.DoubleCollection
{
	/// <summary>
	/// GetDoubleCollectionHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.DoubleCollectionEditor/GetItems")]
	internal class GetDoubleCollectionHandler : RequestHandler<GetDoubleCollectionRequest, GetDoubleCollectionResponse>
	{
		/// <inheritdoc/>
		public override GetDoubleCollectionResponse HandleRequest(GetDoubleCollectionRequest request)
		{
			// Because this is a cast rather than "as", a mismatched view model type fails here
			// with InvalidCastException instead of becoming null.
			var vm = (Editors.DoubleCollectionEditor.ViewModel)request.ViewModel;
			var items = vm.GetItems();
			return new GetDoubleCollectionResponse(items);
		}
	}
}
