/*
 * Builds the barcode format page. It stacks a format code editor and a padding heading with its
 * padding editor, both bound to the style designer, and a rotation editor bound to the barcode
 * component's "Rotation" property.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using ChartDataSmartPanel = GrapeCity.QuaveRen.Design.Resources.ChartDataSmartPanel;
using ComponentId = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;
using TextBoxSmartPanel = GrapeCity.QuaveRen.Design.Resources.TextBoxSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class BarcodeFormatPage : BarcodePageBase
	{
		internal BarcodeFormatPage(BarcodeDesigner designer)
			: base(designer, "Format_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				var styleDesigner = Designer.StyleDesigner;
				formatCodeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
					ChartDataSmartPanel.FormatCode, styleDesigner, styleDesigner.FormatProperty.Name);
				var paddingTitle = new ControlGroupHeadingLabel(ServiceProvider)
					{Text = TextBoxSmartPanel.PaddingEditorTitle};
				paddingEditor = new PaddingEditControl(ServiceProvider, Designer.StyleDesigner);
				rotationEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ComponentId.Rotation,
					Designer.Component, "Rotation");
				Controls.Add(formatCodeEditor);
				Controls.Add(paddingTitle);
				Controls.Add(paddingEditor);
				Controls.Add(rotationEditor);
			}
		}

		private TypedValueEditor formatCodeEditor;
		private TypedValueEditor rotationEditor;
		private PaddingEditControl paddingEditor;
		public override System.Guid UserContext => SmartPanelHelpConstants.BarcodeSPFormatContext;
	}
}
