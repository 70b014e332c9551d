/*
 * Builds the GS1 QR Code section of the barcode smart panel: four labelled editors for the owner's
 * error level, mask, encoding code page and version, placed at index pairs [0..1, 0..1]. The
 * constructor fixes the parent name from isPageBarcode and keeps the flag. CreateControls turns
 * the flag into a name prefix and passes each joined name with the parent to its editor.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel {
    internal sealed class GS1QRCodeOptionsEditor : TableLayoutContainer {
        private readonly bool _isPageBarcode;
        private readonly string _parentPropertyName;
        public GS1QRCodeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, isPageBarcode: false, 2, 2) {
            _isPageBarcode = isPageBarcode;
            // Page barcodes use an empty parent and QRCode-prefixed names. Other barcodes use
            // plain names under the QRCode parent, the same scheme the plain QR Code panel uses.
            _parentPropertyName = isPageBarcode ? string.Empty : "QRCode";
            InitializeComponent();
            this.AccessibleName = "GS1QRCodePanel";
        }
        protected override void CreateControls(object owner) {
            this.LabelText = BarcodeSmartPanel.GS1QRCodeOptions;

            // Example: Mask resolves to QRCodeMask for a page barcode, and to Mask under QRCode
            // otherwise.
            var propertyNamePrefix = _isPageBarcode ? "QRCode" : string.Empty;
            this.Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsErrorLevel, owner, $"{propertyNamePrefix}ErrorLevel", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsMask, owner, $"{propertyNamePrefix}Mask", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            // The label is the encoding resource, while the bound property is EncodingCodePage.
            this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsEncoding, owner, $"{propertyNamePrefix}EncodingCodePage", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsVersion, owner, $"{propertyNamePrefix}Version", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
        }
    }
}
