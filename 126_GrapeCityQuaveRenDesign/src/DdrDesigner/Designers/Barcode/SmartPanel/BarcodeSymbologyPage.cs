/*
 * Builds the barcode smart panel's symbology settings page. A fixed stack holds the symbology,
 * settings, quiet zone and checksum editors, and per-symbology option editors are added to or
 * removed from that stack to match Designer.Symbology. All option editors are created once in
 * InitializeComponent and kept in fields. A change in the symbology editor runs UpdateUI, which
 * sets which editors are in the stack, and then UpdateLayout, which resizes the stack. The
 * _initialized flag is first set true by the UpdateCode49Options call made during construction;
 * while it is false, UpdateLayout and the Code49 grouping handler do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DatabindingManager;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
    internal sealed class BarcodeSymbologyPage : BarcodePageBase
    {
        private SupplementOptionsEditor _supplementOptionsEditor;

        private Pdf417OptionsEditor _pdf417OptionsEditor;

        private MicroPdf417OptionsEditor _microPDF417OptionsEditor;

        private GS1CompositeOptionsEditor _gs1CompositeOptionsEditor;

        private ControlGroupHeadingLabel _rssExpandedStackedOptionsLabel;

        private TypedValueEditor _rssExpandedStackedRowCount;

        private QRCodeOptionsEditor _qrCodeOptionsEditor;

        private GS1QRCodeOptionsEditor _gs1QrCodeOptionsEditor;

        private MicroQRCodeOptionsEditor _microQRCodeOptionsEditor;

        private DataMatrixOptionsEditor _dataMatrixOptionsEditor;

        private GS1DataMatrixOptionsEditor _gs1DataMatrixOptionsEditor;

        private AztecOptionsEditor _aztecOptionsEditor;

        private Ean128Fnc1OptionsEditor _ean128Fnc1OptionsEditor;

        private MaxiCodeOptionsEditor _maxiCodeOptionsEditor;

        private ControlGroupHeadingLabel _code49OptionsLabel;

        private TypedValueEditor _code49Grouping;

        private TypedValueEditor _code49GroupNumber;

        /// <summary>
        /// Doubles as a reentrancy guard: UpdateLayout and UpdateCode49Options clear it while they
        /// work and restore it in a finally block.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Unlike the four editors stacked at construction, this one is only placed in the stack by
        /// UpdateUI, and only for symbologies with caption grouping.
        /// </summary>
        private BarcodeCaptionGroupingEditor _captionGroupingEditor;

        private Control _layout;

        internal BarcodeSymbologyPage(BarcodeDesigner designer)
            : base(designer, false, "BarcodeSettings_Panel")
        {
            InitializeComponent();
        }

        /// <summary>
        /// The closing UpdateUI call adds whichever option editors match the current symbology, so
        /// the page opens already showing them.
        /// </summary>
        private void InitializeComponent()
        {
            AutoScroll = true;
            Control barcodeSymbologyEditor = new BarcodeSymbologyEditor(ServiceProvider,
                Designer.BarcodeComponent, BarcodeSmartPanel.Symbology, "Symbology");
            (barcodeSymbologyEditor as BarcodeSymbologyEditor).SymbologyEditor.ValueChanged +=
                OnSymbologyEditorValueChanged;
            Control barcodeSettingsEditor = new BarcodeSettingsEditor(ServiceProvider, Designer.BarcodeComponent);
            Control quietZoneEditor = new QuietZoneEditor(ServiceProvider, Designer.BarcodeComponent);
            Control barcodeChecksumEditor = new BarcodeChecksumEditor(
                ServiceProvider, Designer.BarcodeComponent, BarcodeSmartPanel.ComputeChecksum, "CheckSum");
            _captionGroupingEditor = new BarcodeCaptionGroupingEditor(
                ServiceProvider, Designer.BarcodeComponent, BarcodeSmartPanel.CaptionGroupingLabel, "CaptionGrouping");
            _layout = Stack(new[]
            {
                barcodeSymbologyEditor, barcodeSettingsEditor, quietZoneEditor,
                barcodeChecksumEditor
            });
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Add(_layout);
            }

            _supplementOptionsEditor = new SupplementOptionsEditor(ServiceProvider, Designer.BarcodeComponent,
                "SupplementValue", "SupplementCaptionLocation", false);
            _pdf417OptionsEditor = new Pdf417OptionsEditor(
                ServiceProvider, Designer.BarcodeComponent, true);
            _microPDF417OptionsEditor = new MicroPdf417OptionsEditor(
                ServiceProvider, Designer.BarcodeComponent, true);
            _gs1CompositeOptionsEditor = new GS1CompositeOptionsEditor(
                ServiceProvider, Designer.BarcodeComponent, true);
            _rssExpandedStackedOptionsLabel = new ControlGroupHeadingLabel(ServiceProvider);
            _rssExpandedStackedOptionsLabel.Text = BarcodeSmartPanel.RssExpandedStackedOptions;
            _rssExpandedStackedOptionsLabel.Dock = DockStyle.Top;
            _rssExpandedStackedRowCount =
                new TypedValueEditor(ServiceProvider,
                    LayoutStyle.LabelAbove,
                    BarcodeSmartPanel.RssExpandedStackedOptionsRowCount,
                    Designer.BarcodeComponent, "RssExpandedStackedRowCount");
            _rssExpandedStackedRowCount.Indentions = 1;
            _rssExpandedStackedRowCount.Dock = DockStyle.Top;
            _qrCodeOptionsEditor =
                new QRCodeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
            _gs1QrCodeOptionsEditor = new GS1QRCodeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
            _microQRCodeOptionsEditor = new MicroQRCodeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
            _dataMatrixOptionsEditor = new DataMatrixOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
            _gs1DataMatrixOptionsEditor = new GS1DataMatrixOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
            _ean128Fnc1OptionsEditor =
                new Ean128Fnc1OptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
            _maxiCodeOptionsEditor = new MaxiCodeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
            _aztecOptionsEditor =
                new AztecOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
            _code49OptionsLabel = new ControlGroupHeadingLabel(ServiceProvider);
            _code49OptionsLabel.Text = BarcodeSmartPanel.Code49Options;
            _code49OptionsLabel.Dock = DockStyle.Top;
            _code49Grouping = new TypedValueEditor(ServiceProvider,
                LayoutStyle.NoLabel, BarcodeSmartPanel.Code49OptionsGrouping,
                Designer.BarcodeComponent, "Code49Grouping");
            _code49Grouping.Dock = DockStyle.Top;
            _code49Grouping.Indentions = 1;
            _code49Grouping.ValueChanged += OnCode49GroupingValueChanged;
            _code49GroupNumber = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, BarcodeSmartPanel.Code49OptionsGroupNumber,
                Designer.BarcodeComponent, "Code49GroupNumber");
            _code49GroupNumber.Dock = DockStyle.Top;
            _code49GroupNumber.Indentions = 2;
            UpdateUI();
        }

        /// <summary>
        /// Brings the stack's height in line with its preferred height after option editors were
        /// added or removed, so the page's scroll range follows the content.
        /// </summary>
        private void UpdateLayout()
        {
            if (!_initialized)
            {
                return;
            }

            // Cleared so that a nested call triggered by Refresh or PerformLayout returns at once;
            // the finally block sets it back even if layout throws.
            _initialized = false;
            try
            {
                var preferredSize = _layout.GetPreferredSize(_layout.Size);
                if (preferredSize.Height != _layout.Height)
                {
                    // Only the height is applied; BoundsSpecified.Height leaves the location and
                    // width as they are.
                    _layout.SetBounds(0, 0, preferredSize.Width, preferredSize.Height, BoundsSpecified.Height);
                    Refresh();
                }

                // A second layout pass runs only when the vertical scrollbar is shown and its
                // maximum no longer equals the stack height minus one.
                if (VerticalScroll.Visible &&
                    VerticalScroll.Maximum > 100 &&
                    VerticalScroll.Maximum != _layout.Height - 1)
                {
                    PerformLayout();
                }
            }
            finally
            {
                _initialized = true;
            }
        }

        public override Guid UserContext => BarcodeContexts.BarcodeSPSettingsContext;

        /// <summary>
        /// Each call adds any missing controls at the end of the stack in call order. Controls
        /// already present stay where they are, so an editor that remains visible keeps its
        /// position.
        /// </summary>
        private void UpdateUI()
        {
            UpdateBarcodeOptionsEditor(
                BarcodeCaptionGroupingEditor.HasCaptionGrouping(Designer.Symbology), _captionGroupingEditor);
            UpdateSupplementOptions();
            var hasRssExpandedStackedSymbologyOption = HasBarcodeOptions(BarCodeStyle.RSSExpandedStacked);

            UpdateBarcodeOptionsEditor(hasRssExpandedStackedSymbologyOption,
                _rssExpandedStackedOptionsLabel, _rssExpandedStackedRowCount);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.Pdf417), _pdf417OptionsEditor);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.MicroPDF417), _microPDF417OptionsEditor);
            UpdateBarcodeOptionsEditor(HasGS1CompositeOptions, _gs1CompositeOptionsEditor);
            UpdateCode49Options();
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.EAN128FNC1), _ean128Fnc1OptionsEditor);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.GS1QRCode), _gs1QrCodeOptionsEditor);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.QRCode), _qrCodeOptionsEditor);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.MicroQRCode), _microQRCodeOptionsEditor);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.DataMatrix), _dataMatrixOptionsEditor);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.GS1DataMatrix),
                _gs1DataMatrixOptionsEditor);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.MaxiCode), _maxiCodeOptionsEditor);
            UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.Aztec), _aztecOptionsEditor);
        }

        private void UpdateSupplementOptions()
        {
            // The label text is set only when the editor will be shown; otherwise the editor is
            // just removed.
            bool hasSupplementOption = HasSupplementOptions;
            if (hasSupplementOption)
            {
                _supplementOptionsEditor.LabelText = SupplementOptionsLabelText;
            }

            UpdateBarcodeOptionsEditor(HasSupplementOptions, _supplementOptionsEditor);
        }

        private bool HasSupplementOptions
        {
            get
            {
                // Supplement options apply to the EAN-8, EAN-13, UPC-A, UPC-E0 and UPC-E1 styles.
                switch (Designer.Symbology)
                {
                    case BarCodeStyle.EAN_8:
                    case BarCodeStyle.EAN_13:
                    case BarCodeStyle.UPC_A:
                    case BarCodeStyle.UPC_E0:
                    case BarCodeStyle.UPC_E1:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private string SupplementOptionsLabelText
        {
            get
            {
                // Only EAN_8 and EAN_13 get the EAN heading; every other style gets the UPC
                // heading. In practice that means the three UPC styles, because the text is read
                // only when HasSupplementOptions is true.
                switch (Designer.Symbology)
                {
                    case BarCodeStyle.EAN_8:
                    case BarCodeStyle.EAN_13:
                        return BarcodeSmartPanel.EanSupplementOptions;
                    default:
                        return BarcodeSmartPanel.UpcSupplementOptions;
                }
            }
        }

        private bool HasGS1CompositeOptions
        {
            get
            {
                // Of the RSS styles, composite options are offered only for RSS14Stacked and
                // RSSLimited.
                switch (Designer.Symbology)
                {
                    case BarCodeStyle.RSS14Stacked:
                    case BarCodeStyle.RSSLimited:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private void UpdateCode49Options()
        {
            // Cleared so that grouping value changes fired while the Code49 controls are added or
            // removed are ignored by OnCode49GroupingValueChanged.
            _initialized = false;
            try
            {
                UpdateBarcodeOptionsEditor(HasBarcodeOptions(BarCodeStyle.Code49),
                    _code49OptionsLabel, _code49Grouping, _code49GroupNumber);
                // The enabled state is synced only when the Code49 editors are shown.
                if (HasBarcodeOptions(BarCodeStyle.Code49))
                {
                    SetGroupingEnabled();
                }
            }
            finally
            {
                _initialized = true;
            }
        }

        private void SetGroupingEnabled()
        {
            // The group number editor is usable only while the component's Code49Grouping is true.
            _code49GroupNumber.Enabled = Designer.BarcodeComponent.Code49Grouping;
        }

        private void OnCode49GroupingValueChanged(object sender, EventArgs e)
        {
            if (_initialized)
            {
                SetGroupingEnabled();
            }
        }

        private bool HasBarcodeOptions(BarCodeStyle barCodeStyle)
        {
            return Designer.Symbology == barCodeStyle;
        }

        /// <summary>
        /// Applies one visibility to a group of controls, such as the Code49 heading and its two
        /// editors, so they appear and disappear together.
        /// </summary>
        private void UpdateBarcodeOptionsEditor(bool visible, params Control[] controls)
        {
            foreach (var control in controls)
            {
                if (visible)
                {
                    AddControl(control);
                }
                else
                {
                    RemoveControl(control);
                }
            }
        }

        private void AddControl(Control control)
        {
            // Adding only when absent makes repeated UpdateUI calls idempotent and keeps the
            // existing order.
            if (!_layout.Controls.Contains(control))
            {
                _layout.Controls.Add(control);
            }
        }

        private void RemoveControl(Control control)
        {
            if (_layout.Controls.Contains(control))
            {
                _layout.Controls.Remove(control);
            }
        }

        private void OnSymbologyEditorValueChanged(object sender, EventArgs e)
        {
            // UpdateUI must run first, so that UpdateLayout measures the stack with the new set of
            // option editors.
            UpdateUI();
            UpdateLayout();
        }
    }
}
