/*
 * Builds the smart-panel group that edits Aztec barcode options: error correction, layers and
 * encoding code page. The isPageBarcode flag fixed at construction decides how every editor's
 * property path is formed: either an Aztec-prefixed option name, or a bare name reached through
 * the Aztec parent property.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class AztecOptionsEditor : TableLayoutContainer
	{
		private readonly bool _isPageBarcode;
		private readonly string _parentPropertyName;

		public AztecOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) 
			: base(serviceProvider, owner, false, 2, 4)
		{
			_isPageBarcode = isPageBarcode;
			// For a report barcode the parent is the Aztec property, so ErrorCorrection resolves
			// under it. For a page barcode the parent is empty and the prefixed name
			// AztecErrorCorrection is used instead.
			_parentPropertyName = isPageBarcode ? string.Empty : nameof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCode.Aztec);
			// Both fields are set before this call because CreateControls reads them to build the
			// property paths.
			InitializeComponent();
			AccessibleName = "AztecPanel";
		}

		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.AztecOptions;
			// The prefix is placed directly before the option name with no separator, so a report
			// barcode edits the bare option name through its parent property and a page barcode
			// edits "Aztec" plus the option name.
			var prefix = _isPageBarcode ? nameof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCode.Aztec) : string.Empty;
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.AztecOptionsErrorCorrection, owner, prefix + nameof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.AztecOptions.ErrorCorrection), _parentPropertyName) { Indentions = 1, Dock = DockStyle.Top };
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.AztecOptionsLayers, owner, prefix + nameof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.AztecOptions.Layers), _parentPropertyName) { Indentions = 1, Dock = DockStyle.Top };
			Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.AztecOptionsEncoding, owner, prefix + nameof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.AztecOptions.EncodingCodePage), _parentPropertyName) { Indentions = 1, Dock = DockStyle.Top };
		}
	}
}
