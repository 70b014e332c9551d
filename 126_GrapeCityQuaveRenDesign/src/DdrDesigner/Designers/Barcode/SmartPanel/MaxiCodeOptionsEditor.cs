/*
 * Builds the MaxiCode section of the barcode smart panel: a single editor for the owner's MaxiCode
 * mode, whose property and parent names the constructor chooses from isPageBarcode.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel {
    internal sealed class MaxiCodeOptionsEditor : TableLayoutContainer {
        private readonly string _modeProperty;
        private readonly string _parentPropertyName;
        public MaxiCodeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, isPageBarcode: false, 1, 1) {
            // Page barcodes bind to MaxiCodeMode with no parent. Others bind to Mode under the
            // MaxiCode parent.
            _modeProperty = isPageBarcode ? "MaxiCodeMode" : "Mode";
            _parentPropertyName = isPageBarcode ? string.Empty : "MaxiCode";
            InitializeComponent();
            this.AccessibleName = "MaxiCodePanel";
        }
        protected override void CreateControls(object owner) {
            this.LabelText = BarcodeSmartPanel.MaxiCodeOptions;
            // Unlike the editors in the other panels, this one sets no Dock, so it keeps the
            // default DockStyle.None.
            this.Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.MaxiCodeOptionsMode, owner, _modeProperty, _parentPropertyName){Indentions = 1};
        }
    }
}
