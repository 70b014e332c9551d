/*
 * Builds the PDF417 section of the barcode smart panel: editors for columns, rows, error
 * correction level and type at index pairs [0..1, 0..1]. The constructor resolves each property
 * name from isPageBarcode into a read-only field, along with the parent name. CreateControls binds
 * one editor to each stored name under that parent.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel {
    internal sealed class Pdf417OptionsEditor : TableLayoutContainer {
        private readonly string _columnsProperty;
        private readonly string _rowsProperty;
        private readonly string _errorLevelProperty;
        private readonly string _typeProperty;
        private readonly string _parentPropertyName;
        public Pdf417OptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, isPageBarcode: false, 2, 2) {
            // The page-barcode names are not just prefixed versions of the nested ones.
            // Pdf417OptionsColumns pairs with the singular Column, and
            // Pdf417OptionsErrorCorrectionLevel pairs with ErrorLevel, so each side must be
            // changed by its own exact name.
            _columnsProperty = isPageBarcode ? "Pdf417OptionsColumns" : "Column";
            _rowsProperty = isPageBarcode ? "Pdf417OptionsRows" : "Row";
            _errorLevelProperty = isPageBarcode ? "Pdf417OptionsErrorCorrectionLevel" : "ErrorLevel";
            _typeProperty = isPageBarcode ? "Pdf417OptionsType" : "Type";
            // Nested names sit under the upper-case PDF417 parent, unlike the Pdf417Options prefix
            // used for page barcodes.
            _parentPropertyName = isPageBarcode ? string.Empty : "PDF417";
            InitializeComponent();
            this.AccessibleName = "Pdf417Panel";
        }
        protected override void CreateControls(object owner) {
            this.LabelText = BarcodeSmartPanel.Pdf417Options;
            this.Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Pdf417OptionsColumns, owner, _columnsProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Pdf417OptionsRows, owner, _rowsProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Pdf417OptionsErrorCorrectionLevel, owner, _errorLevelProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Pdf417OptionsType, owner, _typeProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
        }
    }
}
