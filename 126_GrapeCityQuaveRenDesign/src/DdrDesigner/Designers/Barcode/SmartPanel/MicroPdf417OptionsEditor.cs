/*
 * Builds the MicroPDF417 section of the barcode smart panel: five labelled editors for compaction
 * mode, version, segment index, segment count and file ID. The constructor resolves each property
 * name from isPageBarcode once and stores it in a read-only field, together with the shared parent
 * name. CreateControls then passes those names to the editors at index pairs within 0–1 and 0–2,
 * matching the 2 and 3 given to the base.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel {
    internal sealed class MicroPdf417OptionsEditor : TableLayoutContainer {
        private readonly string _compactionModeProperty;
        private readonly string _versionProperty;
        private readonly string _segmentIndexProperty;
        private readonly string _segmentCountProperty;
        private readonly string _fileIDProperty;
        private readonly string _parentPropertyName;
        /// <summary>
        /// Each pair of names differs only by the MicroPDF417 prefix, for example SegmentCount
        /// versus MicroPDF417SegmentCount. The base still always receives isPageBarcode: false.
        /// </summary>
        public MicroPdf417OptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode) : base(serviceProvider, owner, isPageBarcode: false, 2, 3) {
            _compactionModeProperty = isPageBarcode ? "MicroPDF417CompactionMode" : "CompactionMode";
            _versionProperty = isPageBarcode ? "MicroPDF417Version" : "Version";
            _segmentIndexProperty = isPageBarcode ? "MicroPDF417SegmentIndex" : "SegmentIndex";
            _segmentCountProperty = isPageBarcode ? "MicroPDF417SegmentCount" : "SegmentCount";
            _fileIDProperty = isPageBarcode ? "MicroPDF417FileID" : "FileID";
            // Page barcodes pass an empty parent alongside the prefixed names, while nested names
            // sit under MicroPDF417.
            _parentPropertyName = isPageBarcode ? string.Empty : "MicroPDF417";
            InitializeComponent();
            this.AccessibleName = "MicroPdf417Panel";
        }
        protected override void CreateControls(object owner) {
            this.LabelText = BarcodeSmartPanel.MicroPDF417Options;
            this.Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.MicroPDF417OptionsCompactionMode, owner, _compactionModeProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.MicroPDF417OptionsVersion, owner, _versionProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.MicroPDF417OptionsSegmentIndex, owner, _segmentIndexProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            this.Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.MicroPDF417OptionsSegmentCount, owner, _segmentCountProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
            // The file ID editor takes [0, 2], so [1, 2] stays unset.
            this.Editors[0, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.MicroPDF417OptionsFileID, owner, _fileIDProperty, _parentPropertyName){Indentions = 1, Dock = System.Windows.Forms.DockStyle.Fill};
        }
    }
}
