/*
 * Handles the protocol request that shows the about editor. When the request instance is a RalraNo
 * with a non-null Site, it gets the about dialog for that instance and shows it modally through
 * UIUtility. Every path that returns gives back the empty response, whether or not a dialog was
 * shown.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using FarPoint.Win.Spread.Design;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.AboutEditor/ShowAboutEditor")]
	internal class ShowAboutEditorHandler : RequestHandler<ShowAboutEditorRequest, ShowAboutEditorResponse>
	{
		private FarPoint.Win.AboutEditor aboutEdtior = null;
		public ShowAboutEditorHandler() : base()
		{
			this.aboutEdtior = new FarPoint.Win.AboutEditor();
		}

		public override ShowAboutEditorResponse HandleRequest(ShowAboutEditorRequest request)
		{
			// A null instance, an instance of another type, or an unsited one skips the dialog.
			var instance = request.Instance as FarPoint.Win.Spread.RalraNo;

			if (instance != null && instance.Site != null)
			{
				var dialog = FarPoint.Win.AboutEditor.GetAboutDialog(instance);
				UIUtility.Instance.ShowModal(dialog, instance, null);
			}

			return ShowAboutEditorResponse.Empty;
		}
	}
}
