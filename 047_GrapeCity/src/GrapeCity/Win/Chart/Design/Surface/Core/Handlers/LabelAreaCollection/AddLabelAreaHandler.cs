/*
 * Handles the label-area collection editor's add-item request: AddItem is called on the view model
 * with no arguments, and its return value is wrapped in the response sent to the client.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LabelAreaCollection
{
	using GrapeCity.Win.Spread.Protocol.Endpoints;

	/// <summary>
	/// AddLabelAreaHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/AddItem")]
	internal class AddLabelAreaHandler : RequestHandler<AddLabelAreaRequest, AddLabelAreaResponse>
	{
		/// <inheritdoc/>
		public override AddLabelAreaResponse HandleRequest(AddLabelAreaRequest request)
		{
			// This is an explicit cast, so a view model of another type throws
			// InvalidCastException.
			var vm = (Editors.LabelAreaCollectionEditor.ViewModel)request.ViewModel;
			var added = vm.AddItem();
			return new AddLabelAreaResponse(added);
		}
	}
}
