/*
 * Builds the data output page: an element name and output editor, then a "Render as" label and
 * three radio buttons for Auto, Element and Attribute. Each button starts checked only if the
 * designer's current DataElementStyle equals its value, so another value leaves all three
 * unchecked. All three share one handler that writes the chosen style back to the designer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using ComponentId = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;
using CommonResources = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class BarcodeDataOutputPage : BarcodePageBase
	{
		internal BarcodeDataOutputPage(BarcodeDesigner designer)
			: base(designer, "DataOutput_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				var labelRenderAs = new LabelEx(ServiceProvider, null) {Text = TextBoxSmartPanel.RenderAs,
					TextAlign = ContentAlignment.BottomLeft};
				autoRenderButton = new RadioButtonEx(ServiceProvider) {Text = CommonResources.Auto};
				autoRenderButton.Checked = Designer.DataElementStyle == DataElementStyle.Auto;
				autoRenderButton.CheckedChanged += RenderAsChangedHandler;
				autoRenderButton.Indentions = 1;
				elementRenderButton = new RadioButtonEx(ServiceProvider) {Text = CommonResources.Element};
				elementRenderButton.Checked = Designer.DataElementStyle == DataElementStyle.ElementNormal;
				elementRenderButton.CheckedChanged += RenderAsChangedHandler;
				elementRenderButton.Indentions = 1;
				attributeRenderButton = new RadioButtonEx(ServiceProvider) {Text = CommonResources.Attribute};
				attributeRenderButton.Checked = Designer.DataElementStyle == DataElementStyle.AttributeNormal;
				attributeRenderButton.CheckedChanged += RenderAsChangedHandler;
				attributeRenderButton.Indentions = 1;

				Controls.Add(new ElementNameAndOutputEditor(ServiceProvider, ReportItem));
				Controls.Add(labelRenderAs);
				Controls.Add(autoRenderButton);
				Controls.Add(elementRenderButton);
				Controls.Add(attributeRenderButton);
			}
		}

		/// <summary>
		/// Ignores the sender and tests the buttons in the order Auto, Element, Attribute, writing
		/// the first checked one's style. If none is checked, the designer's style is left
		/// unchanged.
		/// </summary>
		private void RenderAsChangedHandler(object sender, EventArgs e)
		{
			if (autoRenderButton.Checked)
			{
				Designer.DataElementStyle = DataElementStyle.Auto;
			}
			else if (elementRenderButton.Checked)
			{
				Designer.DataElementStyle = DataElementStyle.ElementNormal;
			}
			else if (attributeRenderButton.Checked)
			{
				Designer.DataElementStyle = DataElementStyle.AttributeNormal;
			}
		}

		/// <summary>
		/// Assigned in InitializeComponent before the handler is attached, and read by
		/// RenderAsChangedHandler.
		/// </summary>
		private RadioButtonEx autoRenderButton;
		private RadioButtonEx elementRenderButton;
		private RadioButtonEx attributeRenderButton;

		public override Guid UserContext => SmartPanelHelpConstants.BarcodeSPDataOutputContext;
	}
}
