/*
 * Opens the spread skins dialog for a sited RalraNo at design time and reports back only whether
 * the user cancelled. When the site provides an IUIService, UIUtility shows the dialog; otherwise
 * it is a plain modal form.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.Spread.SpreadSkinEditor/ShowSpreadSkinEditor")]
	internal class ShowSpreadSkinEditorHandler : RequestHandler<ShowSpreadSkinEditorRequest, ShowSpreadSkinEditorResponse>
	{
		public override ShowSpreadSkinEditorResponse HandleRequest(ShowSpreadSkinEditorRequest request)
		{
			RalraNo ralraNo = request.Instance as RalraNo;
			// Only a sited RalraNo can host the editor; anything else gets a null response.
			if (ralraNo != null && ralraNo.Site != null)
			{
				Form form = new SpreadSkinsForm(ralraNo);
				DialogResult dialogResult;
				IUIService iService = null;
				IServiceProvider iServiceProvider = ralraNo.Site.GetService(typeof(IServiceProvider)) as IServiceProvider;
				if (iServiceProvider != null)
				{
					iService = (iServiceProvider.GetService(typeof(IUIService)) as IUIService);
				}
				if (iService != null)
				{
					// With an IUIService the dialog is shown through UIUtility with the RalraNo
					// as owner.
					dialogResult = UIUtility.Instance.ShowDialog(form, ralraNo, null);
				}
				else
				{
					// On this path the Shown handler activates the form once it appears.
					form.Shown += new System.EventHandler(Editor_Shown);
					dialogResult = form.ShowDialog();
				}
				// Any result other than Cancel, OK included, yields false; skin changes are not
				// part of the response.
				return new ShowSpreadSkinEditorResponse(dialogResult == DialogResult.Cancel);
			}
			return null;
		}
		/// <summary>
		/// Unhooks itself first, so activation happens only on the first Shown.
		/// </summary>
		private void Editor_Shown(object sender, System.EventArgs e)
		{
			Form form = sender as Form;
			form.Shown -= new System.EventHandler(Editor_Shown);
			form.Activate();
		}
	}
}
