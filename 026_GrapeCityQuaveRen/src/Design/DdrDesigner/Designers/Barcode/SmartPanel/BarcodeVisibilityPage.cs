/*
 * Builds the barcode smart panel's visibility page: a single visibility editor bound through a
 * VisibilityWrapper to the report item's Visibility, under the barcode visibility help context.
 * The editor is added inside a layout-suspending scope.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal class BarcodeVisibilityPage : BarcodePageBase
	{
		private VisibilityEditor _visibilityEditor;

		public BarcodeVisibilityPage(BarcodeDesigner designer)
			: base(designer, "Visibility_Panel")
		{
			_visibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(ReportItem.Visibility, ReportItem));
			using (new Controls.SuspendLayoutTransaction(this, true))
			{
				this.Controls.Add(_visibilityEditor);
			}
		}

		public override Guid UserContext => SmartPanelHelpConstants.BarcodeSPVisibilityContext;
	}
}
