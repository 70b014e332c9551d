/*
 * Handles the sheet editor's OK click by calling the view model's OKClick and returning an empty
 * response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
	/// <summary>
	/// The key ends in SheetCollectionOKClick, which keeps it apart from the named style and smart
	/// print OK routes that also call OKClick.
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/SheetCollectionOKClick")]
	internal class SheetCollectionOKClickHandler : RequestHandler<SheetCollectionOKClickRequest, SheetCollectionOKClickResponse>
	{
		public override SheetCollectionOKClickResponse HandleRequest(SheetCollectionOKClickRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			viewModel.OKClick();

			return SheetCollectionOKClickResponse.Empty;
		}
	}
}
