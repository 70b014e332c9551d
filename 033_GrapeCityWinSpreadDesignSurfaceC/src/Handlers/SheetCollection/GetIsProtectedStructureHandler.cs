/*
 * Reports the IsProtectedStructure flag of the control that owns the edited sheet collection,
 * reached by way of the view model's EditValue.
 */
using FarPoint.Win.Spread;
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/GetIsProtectedStructure")]
	internal class GetIsProtectedStructureHandler : RequestHandler<GetIsProtectedStructureRequest, GetIsProtectedStructureResponse>
	{
		public override GetIsProtectedStructureResponse HandleRequest(GetIsProtectedStructureRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			// EditValue must be a SheetViewCollection; otherwise as yields null, and reading
			// SpreadView on the next line throws NullReferenceException.
			var sheets = viewModel.EditValue as FarPoint.Win.Spread.SheetViewCollection;
			// SpreadView and Owner must also be set, since the chain is read without null checks.
			bool isProtectedStructure = sheets.SpreadView.Owner.IsProtectedStructure;

			return new GetIsProtectedStructureResponse(isProtectedStructure);
		}
	}
}
