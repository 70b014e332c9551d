/*
 * Handles the fill-collection editor's get-items request by wrapping the view model's GetItems
 * result in a new response.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.FillCollection
{
	/// <summary>
	/// GetFillCollectionHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.FillCollectionEditor/GetItems")]
	internal class GetFillCollectionHandler : RequestHandler<GetFillCollectionRequest, GetFillCollectionResponse>
	{
		/// <inheritdoc/>
		public override GetFillCollectionResponse HandleRequest(GetFillCollectionRequest request)
		{
			// This is a direct cast, so a request whose view model belongs to another editor
			// throws InvalidCastException here.
			var vm = (Editors.FillCollectionEditor.ViewModel)request.ViewModel;
			var items = vm.GetItems();
			return new GetFillCollectionResponse(items);
		}
	}
}
