using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Designer panel to configure QR Code barcode options.
	/// </summary>
	internal sealed class GS1QRCodeOptionsEditor : TableLayoutContainer
	{
		/// <summary>
		/// Selects the property naming scheme; CreateControls reads it, so it must be set before
		/// InitializeComponent runs.
		/// </summary>
		private readonly bool _isPageBarcode;

		private readonly string _parentPropertyName;

		/// <summary>Initializes a new instance of the 
		/// <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel.GS1QRCodeOptionsEditor"/> class.</summary>
		/// <param name="serviceProvider">Provides runtime services for this component.</param>
		/// <param name="owner">The property's owner.</param>
		/// <param name="isPageBarcode">Indicates whether the editor is used for PageBarcode element.</param>
		public GS1QRCodeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode)
			: base(serviceProvider, owner, false, 2, 2)
		{
			_isPageBarcode = isPageBarcode;
			// A page barcode holds the QR options as flat properties on the owner, so there is no
			// parent; otherwise they sit under the "QRCode" sub-object.
			_parentPropertyName = isPageBarcode ? string.Empty : "QRCode";
			InitializeComponent();
		}

		/// <summary>Called when SectionReportModel text domains are initialized (to override in child control as necessary)</summary>
		/// <param name="owner">The property's owner.</param>
		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.GS1QRCodeOptions;
			// The prefix and the parent name are mutually exclusive: a page barcode uses
			// "QRCodeErrorLevel" and the like with no parent, any other barcode uses "ErrorLevel"
			// under "QRCode".
			string prefix = _isPageBarcode ? "QRCode" : string.Empty;

			// The grid is 2 columns by 2 rows and indexed as [column, row], so all four cells are
			// filled.
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsErrorLevel, owner, prefix + "ErrorLevel", _parentPropertyName) { Indentions = 1 };
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsMask, owner, prefix + "Mask", _parentPropertyName){ Indentions = 1 };
			Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsEncoding, owner, prefix + "EncodingCodePage", _parentPropertyName) { Indentions = 1 };
			Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsVersion, owner, prefix + "Version", _parentPropertyName) { Indentions = 1 };
		}
	}
}
