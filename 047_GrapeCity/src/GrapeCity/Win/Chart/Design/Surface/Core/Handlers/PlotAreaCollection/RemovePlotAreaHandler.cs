using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.PlotAreaCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.PlotAreaCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection.RemovePlotAreaRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/RemoveItem")]
	class RemovePlotAreaHandler : RequestHandler<RemovePlotAreaRequest, RemovePlotAreaResponse>
	{
		/// <summary>
		/// Handle the RemovePlotAreaRequest and return a <see cref="RemovePlotAreaResponse"/> as the response.
		/// </summary>
		public override RemovePlotAreaResponse HandleRequest(RemovePlotAreaRequest request)
		{
			// The cast throws for any view model other than the plot area editor's, so a misrouted
			// removal changes nothing.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is passed through unchecked; out-of-range or repeated removals are left to
			// RemoveItem.
			viewModel.RemoveItem(request.Index);
			return RemovePlotAreaResponse.Empty;
		}
	}
}
