/*
 * Opens the scroll bar buttons dialog for a scroll bar at design time and writes the edited button
 * collection back to it. The design site comes from the scroll bar, or from its parent if the
 * scroll bar has no site. Without a site the handler returns null. When the site supplies an
 * IUIService, UIUtility shows the dialog; otherwise it is a plain modal form that activates itself
 * once shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.Spread.ScrollBarButtonsEditor/ShowScrollBarButtonsEditor")]
	internal class ShowScrollBarButtonsEditorHandler : RequestHandler<ShowScrollBarButtonsEditorRequest, ShowScrollBarButtonsEditorResponse>
	{
		public override ShowScrollBarButtonsEditorResponse HandleRequest(ShowScrollBarButtonsEditorRequest request)
		{
			FpScrollBar fpScrollBar = request.Instance as FpScrollBar;
			ISite iSite;
			IComponent component;
			// The component chosen here is also the owner UIUtility gets for the dialog.
			if (fpScrollBar.Site != null)
			{
				iSite = fpScrollBar.Site;
				component = fpScrollBar;
			}
			else
			{
				iSite = fpScrollBar.Parent.Site;
				component = fpScrollBar.Parent;
			}
			FpScrollBarButtonCollection fpScrollBarButtonCollection = null;
			if (fpScrollBar != null && iSite != null)
			{
				FpScrollBarButtonCollection editValue = fpScrollBar.Buttons;
				Form dialog = BuiltInDialogs.ScrollBarButtonsEditor(editValue);
				DialogResult dialogResult;
				IUIService iService = null;
				IServiceProvider iServiceProvider = iSite.GetService(typeof(IServiceProvider)) as IServiceProvider;
				if (iServiceProvider != null)
				{
					iService = (iServiceProvider.GetService(typeof(IUIService)) as IUIService);
				}
				if (iService != null)
				{
					dialogResult = UIUtility.Instance.ShowDialog(dialog, component, null);
				}
				else
				{
					dialog.Shown += new System.EventHandler(Editor_Shown);
					dialogResult = dialog.ShowDialog();
				}
				// Buttons is replaced only on OK with a form that exposes IEditorForm; on Cancel
				// or any other result the returned collection stays null.
				if (dialogResult == DialogResult.OK)
				{
					IEditorForm editorForm = dialog as IEditorForm;
					if (editorForm != null)
					{
						fpScrollBarButtonCollection = (editorForm.EditValue as FpScrollBarButtonCollection);
                        fpScrollBar.Buttons = fpScrollBarButtonCollection;
					}
				}
				// The cancel flag is true only for Cancel.
				return new ShowScrollBarButtonsEditorResponse(fpScrollBarButtonCollection, dialogResult == DialogResult.Cancel);
			}
			return null;
		}
		/// <summary>
		/// Unhooks itself before activating, so it runs once per show.
		/// </summary>
		private void Editor_Shown(object sender, System.EventArgs e)
		{
			Form form = sender as Form;
			form.Shown -= new System.EventHandler(Editor_Shown);
			form.Activate();
		}
	}
}
