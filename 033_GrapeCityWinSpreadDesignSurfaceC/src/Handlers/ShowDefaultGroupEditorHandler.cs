/*
 * Answers the default-group editor request by opening the group footer editor for a SheetView
 * instance and reporting whether the user cancelled it. It asks the sheet's site for an
 * IServiceProvider and asks that provider for IUIService. If an IUIService is found, the dialog
 * goes through UIUtility. Otherwise the dialog is shown directly with ShowDialog and activated on
 * its first display. A request whose instance is not a SheetView gets a null response.
 */
using System.Windows.Forms;

using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using FarPoint.Win.Spread.Design;
using System.Windows.Forms.Design;
using System;
using FarPoint.Win.Spread.Commands;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.Spread.DefaultGroupEditor/ShowDefaultGroupEditor")]
	internal class ShowDefaultGroupEditorHandler : RequestHandler<ShowDefaultGroupEditorRequest, ShowDefaultGroupEditorResponse>
	{
		public ShowDefaultGroupEditorHandler() : base()
		{
		}

		public override ShowDefaultGroupEditorResponse HandleRequest(ShowDefaultGroupEditorRequest request)
		{
			var instance = request.Instance as FarPoint.Win.Spread.SheetView;

			if (instance != null)
			{
				var editor = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.GroupFooterEditor(instance);
				DialogResult dialogResult;
				IUIService uiservice = null;
				if (instance.Site != null)
				{
					// The site is queried for an IServiceProvider service, and IUIService is then
					// requested from that provider, not from the site itself.
					IServiceProvider provider = ((IServiceProvider)instance.Site).GetService(typeof(IServiceProvider)) as IServiceProvider;
					if (provider != null)
					{
						uiservice = provider.GetService(typeof(IUIService)) as IUIService;
					}
				}
				if (uiservice != null)
				{
					dialogResult = UIUtility.Instance.ShowDialog(editor, instance, null);
				}
				else
				{
					// Used only on the direct ShowDialog path.
					editor.Shown += Editor_Shown;
					dialogResult = editor.ShowDialog();
				}
				// Only DialogResult.Cancel yields true; OK or any other result reports the editor
				// as not cancelled.
				return new ShowDefaultGroupEditorResponse( dialogResult == DialogResult.Cancel );
			}
			return null;
		}

		private void Editor_Shown(object sender, EventArgs e)
		{
			// The handler unhooks itself before activating, so the dialog is activated only on its
			// first Shown event.
			Form form = sender as Form;
			((Form)form).Shown -= new EventHandler(Editor_Shown);
			((Form)form).Activate();		
		}
	}
}
