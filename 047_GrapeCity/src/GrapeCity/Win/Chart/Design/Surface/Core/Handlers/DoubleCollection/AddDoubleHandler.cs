/*
 * Handles the double-collection editor's add-item request on the design surface: it casts the
 * request's view model and returns whatever AddItem gives back inside the response.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.DoubleCollection
{
	using GrapeCity.Win.Spread.Protocol.Endpoints;

	/// <summary>
	/// AddDoubleHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.DoubleCollectionEditor/AddItem")]
	internal class AddDoubleHandler : RequestHandler<AddDoubleRequest, AddDoubleResponse>
	{
		/// <inheritdoc/>
		public override AddDoubleResponse HandleRequest(AddDoubleRequest request)
		{
			// This is an explicit cast, so a view model of any other type throws
			// InvalidCastException here.
			var vm = (Editors.DoubleCollectionEditor.ViewModel)request.ViewModel;
			var added = vm.AddItem();
			return new AddDoubleResponse(added);
		}
	}
}
