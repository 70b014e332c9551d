using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.StringCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.StringCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.StringCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.StringCollection.StringCollectionOKClickRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.StringCollectionEditor/StringCollectionOKClick")]
	class StringCollectionOKClickHandler : RequestHandler<StringCollectionOKClickRequest, StringCollectionOKClickResponse>
	{
		/// <summary>
		/// Handle the StringCollectionOKClickRequest and return a <see cref="StringCollectionOKClickResponse"/> as the response.
		/// </summary>
		public override StringCollectionOKClickResponse HandleRequest(StringCollectionOKClickRequest request)
		{
			// The cast throws InvalidCastException if the request carries another kind of view
			// model, so this endpoint only serves sessions opened by the string collection editor.
			var viewModel = (StringCollectionViewModel)request.ViewModel;
			// Whatever OKClick returns for the submitted text is passed back unchanged to the
			// client, so the client sees exactly the view model's verdict.
			return new StringCollectionOKClickResponse(viewModel.OKClick(request.Text));
		}
	}
}
