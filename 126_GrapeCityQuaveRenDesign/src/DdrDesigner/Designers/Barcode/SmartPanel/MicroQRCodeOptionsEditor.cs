/*
 * Builds the Micro QR Code section of the barcode smart panel and keeps its error level consistent
 * with the chosen version. Four editors bind to error level, mask, encoding code page and version.
 * The error level and version editors are held in locals so that a ValueChanged handler on the
 * version editor can enable, disable or reset the error level. A shared resetValue action writes
 * the default level to the visible control and also pushes it through the presenter, so the stored
 * property follows what is displayed.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel {
    internal sealed class MicroQRCodeOptionsEditor : TableLayoutContainer {
        private readonly bool _isPageBarcode;
        private readonly string _parentPropertyName;
        /// <summary>
        /// The base gets the sizes 2 and 4, but CreateControls fills only index pairs [0..1, 0..1].
        /// </summary>
        public MicroQRCodeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, isPageBarcode: false, 2, 4) {
            _isPageBarcode = isPageBarcode;
            _parentPropertyName = isPageBarcode ? string.Empty : "MicroQRCode";
            InitializeComponent();
            this.AccessibleName = "MicroQRCodePanel";
        }
        protected override void CreateControls(object owner) {
            this.LabelText = BarcodeSmartPanel.MicroQRCodeOptions;
            var propertyNamePrefix = _isPageBarcode ? "MicroQRCode" : string.Empty;
            // These editors are kept in locals, rather than assigned straight into Editors, so the
            // closures below can reach them.
            var errorLevelEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsErrorLevel, owner, $"{propertyNamePrefix}ErrorLevel", _parentPropertyName){Indentions = 1, Dock = DockStyle.Fill};
            var versionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsVersion, owner, $"{propertyNamePrefix}Version", _parentPropertyName){Indentions = 1, Dock = DockStyle.Fill};
            this.Editors[0, 0] = errorLevelEditor;
            this.Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsMask, owner, $"{propertyNamePrefix}Mask", _parentPropertyName){Indentions = 1, Dock = DockStyle.Fill};
            this.Editors[1, 1] = versionEditor;
            this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsEncoding, owner, $"{propertyNamePrefix}EncodingCodePage", _parentPropertyName){Indentions = 1, Dock = DockStyle.Fill};
            // Forces the error level to None when the version text is M1, and to L for any other
            // version text. The combo is repopulated before its text is set. The same value is
            // then passed through IPresenter.SetValueFromUI, so the owner's property changes as
            // well as the displayed text.
            Action resetValue = () => {
                if (errorLevelEditor.EditControl is TypedValueEditControlFactory.ComboBoxControl combo) {
                    combo.PopulateCombo();
                }
                errorLevelEditor.EditControl.Control.Text = versionEditor.ControlText == "M1" ? "None" : "L";
                object value = versionEditor.ControlText == "M1" ? "None" : "L";
                ((IPresenter) errorLevelEditor).SetValueFromUI(errorLevelEditor.EditControl, ref value, out _);
            };
            // Applies the M1 lock once, at build time, by disabling the editor without resetting
            // it. Later version changes are handled by the ValueChanged handler below.
            if (versionEditor.ControlText == "M1") {
                errorLevelEditor.SetEnabled(false);
            }
            versionEditor.ValueChanged += (sender, args) => {
                // Worked cases: M2 or M3 with level Q or None resets the level to L. M4 or Auto
                // with None resets to L but leaves Q alone. M1 always resets to None and disables
                // the editor. Any other version text matches no case and leaves the error level
                // untouched.
                switch (versionEditor.ControlText) {
                    case "M1":
                        resetValue();
                        errorLevelEditor.SetEnabled(false);
                        break;
                    case "M2":
                    case "M3":
                        // The editor is re-enabled first, because the previous version may have
                        // been M1.
                        errorLevelEditor.SetEnabled(true);
                        if (errorLevelEditor.ControlText == "Q" || errorLevelEditor.ControlText == "None") {
                            resetValue();
                        }
                        break;
                    case "M4":
                    case "Auto":
                        errorLevelEditor.SetEnabled(true);
                        if (errorLevelEditor.ControlText == "None") {
                            resetValue();
                        }
                        break;
                }
            };
        }
    }
}
