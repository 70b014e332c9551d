/*
 * Builds the barcode general page. It holds a name and tooltip editor, editors for the component's
 * "Value" and "InvalidBarcodeText", and a caption heading over indented editors for
 * "CaptionLocation" and text alignment. Unlike the pages derived from BarcodePageBase, it builds
 * its controls directly in the constructor.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using BarcodeSmartPanel = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal class BarcodeGeneralPage : ReportItemPageBase
	{
		private readonly ReportItemNameAndToolTipEditor _reportItemNameAndToolTipEditor;

		public BarcodeGeneralPage(BarcodeDesigner designer)
			: base(designer, "General_Panel")
		{
			// Created before the layout scope and kept in a field, while the other editors are
			// locals.
			_reportItemNameAndToolTipEditor = new ReportItemNameAndToolTipEditor(ServiceProvider, ReportItem);

			using (new SuspendLayoutTransaction(this, true))
			{
				var styleDesigner = Designer.StyleDesigner;
				var valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
					BarcodeSmartPanel.BarcodeValue, Designer.Component, "Value");
				var invalidTextEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
					BarcodeSmartPanel.InvalidBarcodeText, Designer.Component, "InvalidBarcodeText");
				var captionTitle = new ControlGroupHeadingLabel(ServiceProvider) {Text = BarcodeSmartPanel.Caption};
				// Indentions = 1 nests this editor and the alignment editor under the caption
				// heading.
				var captionLocationEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
					BarcodeSmartPanel.CaptionLocation, Designer.Component, "CaptionLocation"){Indentions = 1};
				// Text alignment is a style property, so it binds to the style designer through
				// that property's name instead of to the component.
				var alignmentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
					BarcodeSmartPanel.TextAlignment, styleDesigner, styleDesigner.TextAlignProperty.Name)
					{Indentions = 1};
				
				// The order of these calls sets the order of the controls in the page's Controls
				// collection.
				Controls.Add(_reportItemNameAndToolTipEditor);
				Controls.Add(valueEditor);
				Controls.Add(invalidTextEditor);
				Controls.Add(captionTitle);
				Controls.Add(captionLocationEditor);
				Controls.Add(alignmentEditor);
			}
		}

		public override System.Guid UserContext => SmartPanelHelpConstants.BarcodeSPGeneralContext;
	}
}
