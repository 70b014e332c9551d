/*
 * Builds the QR Code section of the barcode smart panel: seven editors for connection, connection
 * number, error level, mask, model, version and encoding code page. The connection editor's
 * ValueChanged event decides whether the connection number editor is enabled. The constructor also
 * calls the same handler once, so the initial state matches the stored value. Both of these
 * editors are kept in fields because the handler reads them outside CreateControls.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel {
    // ReSharper disable once InconsistentNaming
    internal sealed class QRCodeOptionsEditor : TableLayoutContainer  {
        /// <summary>
        /// The caller's page-barcode flag, which CreateControls turns into the QRCode prefix or no
        /// prefix.
        /// </summary>
        private readonly bool _isPageBarcode;
        // ReSharper disable once InconsistentNaming
        private TypedValueEditor _connectionCheckbox;
        // ReSharper disable once InconsistentNaming
        private TypedValueEditor _connectionNumberEditor;
        private readonly string _parentPropertyName;
        /// <summary>
        /// The base gets the same fixed isPageBarcode: false and sizes 2 and 4 as in the other
        /// panels. Seven of the eight index pairs are filled below, and [1, 3] stays unset.
        /// </summary>
        public QRCodeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, isPageBarcode: false, 2, 4){
            _isPageBarcode = isPageBarcode;
            // Page barcodes bind to QRCode-prefixed properties with no parent; other barcodes
            // bind to unprefixed properties nested under the QRCode parent.
            _parentPropertyName = isPageBarcode ? string.Empty : "QRCode";
            InitializeComponent();
            // Syncs the connection number editor with the stored connection value before any user
            // change. It dereferences both editor fields, so it can only run after CreateControls
            // has assigned them. The null sender and args are never read.
            OnConnectionCheckboxValueChanged(null, null);
            this.AccessibleName = "QRCodePanel";
        }
        protected override void CreateControls(object owner) {
            this.LabelText = BarcodeSmartPanel.QRCodeOptions;
            var propertyNamePrefix = _isPageBarcode ? "QRCode" : string.Empty;
            // The chained assignment places the editor in the grid and also keeps it in a field
            // for the handler.
            this.Editors[0, 0] = _connectionCheckbox = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsConnection, owner, $"{propertyNamePrefix}Connection", _parentPropertyName){
                Indentions = 1,
                Dock = DockStyle.Fill
            };
            // After this, each change of the connection value re-runs the enable rule in
            // OnConnectionCheckboxValueChanged.
            _connectionCheckbox.ValueChanged += OnConnectionCheckboxValueChanged;
            // Kept in a field so the handler can toggle its Enabled state.
            this.Editors[1, 0] = _connectionNumberEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsConnectionNumber, owner, $"{propertyNamePrefix}ConnectionNumber", _parentPropertyName){
                Indentions = 1,
                Dock = DockStyle.Fill
            };
            this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsErrorLevel, owner, $"{propertyNamePrefix}ErrorLevel", _parentPropertyName){
                Indentions = 1,
                Dock = DockStyle.Fill
            };
            this.Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsMask, owner, $"{propertyNamePrefix}Mask", _parentPropertyName){
                Indentions = 1,
                Dock = DockStyle.Fill
            };
            this.Editors[0, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsModel, owner, $"{propertyNamePrefix}Model", _parentPropertyName){
                Indentions = 1,
                Dock = DockStyle.Fill
            };
            this.Editors[1, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsVersion, owner, $"{propertyNamePrefix}Version", _parentPropertyName){
                Indentions = 1,
                Dock = DockStyle.Fill
            };
            this.Editors[0, 3] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsEncoding, owner, $"{propertyNamePrefix}EncodingCodePage", _parentPropertyName){
                Indentions = 1,
                Dock = DockStyle.Fill
            };
        }

        private void OnConnectionCheckboxValueChanged(object sender, EventArgs e) {
            // Unboxes the connection value directly, so Value must be a boxed bool: null throws
            // NullReferenceException and any other type throws InvalidCastException. True enables
            // the connection number editor and false disables it.
            _connectionNumberEditor.Enabled = (bool) _connectionCheckbox.Value;
        }
    }
}
