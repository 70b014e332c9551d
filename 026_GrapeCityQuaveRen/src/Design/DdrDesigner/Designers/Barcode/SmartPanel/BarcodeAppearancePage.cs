/*
 * Builds the barcode smart panel's appearance page by stacking three style editors for font,
 * border and background. Each editor is bound to the designer's style designer and the report
 * item, and they are added inside one layout-suspension scope.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using ComponentId = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;
using Pages = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	using StyleFontEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.StyleFontEditor;
	internal sealed class BarcodeAppearancePage : BarcodePageBase
	{
		internal BarcodeAppearancePage(BarcodeDesigner designer)
			: base(designer, "Appearance_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (SuspendLayoutTransaction.Create(this))
			{
				var fontEditor = new StyleFontEditor(ServiceProvider, Designer.StyleDesigner, ReportItem, true, true);
				Controls.Add(fontEditor);
				var borderEditor = new StyleBorderEditor(ServiceProvider, Designer.StyleDesigner, ReportItem);
				Controls.Add(borderEditor);
				var backgroundEditor = new StyleBackgroundEditor(ServiceProvider, Designer.StyleDesigner, ReportItem, false);
				Controls.Add(backgroundEditor);
			}
		}

		/// <summary>
		/// Help context reported for this page, taken from the shared smart panel help constants.
		/// </summary>
		public override Guid UserContext => SmartPanelHelpConstants.BarcodeSPAppearanceContext;
	}
}
