/*
 * Handles the fill-collection editor's add-item request: it passes the request's Type to the view
 * model's AddItem and returns the value AddItem gives back inside the response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.FillCollection
{
	using GrapeCity.Win.Spread.Protocol.Endpoints;

	/// <summary>
	/// AddFillHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.FillCollectionEditor/AddItem")]
	internal class AddFillHandler : RequestHandler<AddFillRequest, AddFillResponse>
	{
		/// <inheritdoc/>
		public override AddFillResponse HandleRequest(AddFillRequest request)
		{
			var vm = (Editors.FillCollectionEditor.ViewModel)request.ViewModel;
			// Unlike the double-collection add handler, this AddItem call takes an argument, which
			// is the Type field carried by the request.
			var added = vm.AddItem(request.Type);
			return new AddFillResponse(added);
		}
	}
}
