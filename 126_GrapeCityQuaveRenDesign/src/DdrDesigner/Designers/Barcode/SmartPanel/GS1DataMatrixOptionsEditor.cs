/*
 * Builds the GS1 Data Matrix section of the barcode smart panel as a grid of seven labelled
 * editors. Each editor is bound by name to one Data Matrix property of the owner object. The
 * constructor uses the isPageBarcode flag to set the parent property name and keeps the flag.
 * CreateControls reads both fields to build each editor's property name and parent, so the
 * constructor assigns them before calling anything else.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel {
    internal sealed class GS1DataMatrixOptionsEditor : TableLayoutContainer {
        /// <summary>
        /// The caller's page-barcode flag. CreateControls reads it to choose between the DataMatrix
        /// prefix and no prefix.
        /// </summary>
        private readonly bool _isPageBarcode;
        private readonly string _parentPropertyName;
        /// <summary>
        /// The base always receives isPageBarcode: false and the sizes 2 and 4; the caller's flag
        /// is kept here only to pick property names. The editor indices used below stay within 0–1
        /// for the first index and 0–3 for the second.
        /// </summary>
        public GS1DataMatrixOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, isPageBarcode: false, 2, 4) {
            _isPageBarcode = isPageBarcode;
            // Page barcodes use DataMatrix-prefixed property names with no parent; others use
            // unprefixed names under the DataMatrix parent, the same parent the plain
            // Data Matrix settings use.
            _parentPropertyName = isPageBarcode ? string.Empty : "DataMatrix";
            InitializeComponent();
            this.AccessibleName = "GS1DataMatrixPanel";
        }
        protected override void CreateControls(object owner) {
            this.LabelText = BarcodeSmartPanel.GS1DataMatrixOptions;

            // Example: for a page barcode, EccMode becomes DataMatrixEccMode with an empty parent.
            // Otherwise it stays EccMode under the DataMatrix parent.
            var propertyNamePrefix = _isPageBarcode ? "DataMatrix" : string.Empty;
            this.Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEccMode, owner, $"{propertyNamePrefix}EccMode", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEcc200SymbolSize, owner, $"{propertyNamePrefix}Ecc200SymbolSize", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEcc200EncodingMode, owner, $"{propertyNamePrefix}Ecc200EncodingMode", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsStructuredAppend, owner, $"{propertyNamePrefix}StructuredAppend", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[0, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsStructureNumber, owner, $"{propertyNamePrefix}StructureNumber", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsFileIdentifier, owner, $"{propertyNamePrefix}FileIdentifier", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            // Only seven of the eight index pairs are filled, and [1, 3] is left unset. The label
            // comes from the encoding resource, but the bound property is EncodingCodePage.
            this.Editors[0, 3] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.DataMatrixOptionsEncoding, owner, $"{propertyNamePrefix}EncodingCodePage", _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
        }
    }
}
