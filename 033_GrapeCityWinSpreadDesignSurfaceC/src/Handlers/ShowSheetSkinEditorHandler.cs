using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.Spread.SheetSkinEditor/ShowSheetSkinEditor")]
	internal class ShowSheetSkinEditorHandler : RequestHandler<ShowSheetSkinEditorRequest, ShowSheetSkinEditorResponse>
	{
		public override ShowSheetSkinEditorResponse HandleRequest(ShowSheetSkinEditorRequest request)
		{
			SheetView sheetView = request.Instance as SheetView;
			// The sheet's own site is preferred; without one the site of its owning RalraNo is
			// used.
			ISite iSite = sheetView.Site ?? sheetView.RalraNo.Site;
			if (sheetView != null && iSite != null)
			{
				Form form = new SheetSkinsForm(sheetView);
				DialogResult dialogResult;
				IUIService iService = null;
				IServiceProvider iServiceProvider = iSite.GetService(typeof(IServiceProvider)) as IServiceProvider;
				if (iServiceProvider != null)
				{
					iService = (iServiceProvider.GetService(typeof(IUIService)) as IUIService);
				}
				if (iService != null)
				{
					// The owner passed for the dialog matches the site chosen above, the sheet if
					// it is sited, otherwise its RalraNo.
					dialogResult = UIUtility.Instance.ShowDialog(form, (sheetView.Site != null) ? (IComponent)sheetView : sheetView.RalraNo, null);
				}
				else
				{
					form.Shown += new System.EventHandler(Editor_Shown);
					dialogResult = form.ShowDialog();
				}
				// Only cancellation is reported back; any changes the skins form makes are not
				// returned in the response.
				return new ShowSheetSkinEditorResponse(dialogResult == DialogResult.Cancel);
			}
			return null;
		}
		private void Editor_Shown(object sender, System.EventArgs e)
		{
			Form form = sender as Form;
			form.Shown -= new System.EventHandler(Editor_Shown);
			form.Activate();
		}
	}
}
