/*
 * Builds the barcode settings page of the smart panel and keeps its symbology-specific option
 * editors in step with the barcode's current symbology. The constructor adds the fixed editors and
 * creates every optional editor once, holding each in a field. It then calls UpdateUI, and every
 * later change reported by the symbology editor runs UpdateUI again. UpdateUI reads
 * Designer.Symbology and adds each group's controls to Controls or removes them, so the same
 * instances are reused across switches. Each Show or Hide call does nothing when its group is
 * already in that state.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	using BarCodeStyle = GrapeCity.QuaveRen.SectionReportModel.BarCodeStyle;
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
		private Ean128Fnc1OptionsEditor _ean128Fnc1OptionsEditor;
		private MaxiCodeOptionsEditor _maxiCodeOptionsEditor;
		private ControlGroupHeadingLabel _code49OptionsLabel;
		private TypedValueEditor _code49Grouping;
		private TypedValueEditor _code49GroupNumber;
		/// <summary>
		/// Starts false by default and is set true only at the end of ShowCode49Options, so Code49
		/// grouping changes are ignored until that group has been shown once.
		/// </summary>
		private bool _initialized;
		/// <summary>
		/// Created with the other editors but not added to Controls there; ShowCaptionGrouping adds
		/// it when the symbology supports caption grouping.
		/// </summary>
		private BarcodeCaptionGroupingEditor _captionGroupingEditor;

		internal BarcodeSymbologyPage(BarcodeDesigner designer)
			: base(designer, "BarcodeSettings_Panel")
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			// Add controls
			var symbologyEditor = new BarcodeSymbologyEditor(ServiceProvider, Designer.BarcodeComponent, BarcodeSmartPanel.Symbology, "Symbology");
			symbologyEditor.SymbologyEditor.ValueChanged += OnSymbologyEditorValueChanged;
			this.Controls.Add(symbologyEditor);
			_captionGroupingEditor = new BarcodeCaptionGroupingEditor(ServiceProvider, Designer.BarcodeComponent, BarcodeSmartPanel.CaptionGroupingLabel, "CaptionGrouping");
			this.Controls.Add(new BarcodeSettingsEditor(ServiceProvider, Designer.BarcodeComponent));
			this.Controls.Add(new QuietZoneEditor(ServiceProvider, Designer.BarcodeComponent));
			this.Controls.Add(new BarcodeChecksumEditor(ServiceProvider, Designer.BarcodeComponent, BarcodeSmartPanel.ComputeChecksum, "CheckSum"));

			// initialize supplement options
			_supplementOptionsEditor = new SupplementOptionsEditor(ServiceProvider, Designer.BarcodeComponent, "SupplementValue", "SupplementCaptionLocation", false);

			// initialize PDF417 options
			_pdf417OptionsEditor = new Pdf417OptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);

			// initialize MicroPDF417 options
			_microPDF417OptionsEditor = new MicroPdf417OptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);

			// initialize GS1Composite options
			_gs1CompositeOptionsEditor = new GS1CompositeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);

			// initialize RSS Expanded Stacked options

			// options label
			_rssExpandedStackedOptionsLabel = new ControlGroupHeadingLabel(ServiceProvider);
			_rssExpandedStackedOptionsLabel.Text = BarcodeSmartPanel.RssExpandedStackedOptions;

			// option to edit number of encoding rows
			_rssExpandedStackedRowCount = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.RssExpandedStackedOptionsRowCount, Designer.BarcodeComponent, "RssExpandedStackedRowCount");
			_rssExpandedStackedRowCount.Indentions = 1;

			// initialize QR code options
			_qrCodeOptionsEditor = new QRCodeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
			// initialize GS1 QR code options
			_gs1QrCodeOptionsEditor = new GS1QRCodeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
			_microQRCodeOptionsEditor = new MicroQRCodeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
			_dataMatrixOptionsEditor = new DataMatrixOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
			_ean128Fnc1OptionsEditor = new Ean128Fnc1OptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);
			_maxiCodeOptionsEditor = new MaxiCodeOptionsEditor(ServiceProvider, Designer.BarcodeComponent, true);

			// initialize Code49 options
			_code49OptionsLabel = new ControlGroupHeadingLabel(ServiceProvider);
			_code49OptionsLabel.Text = BarcodeSmartPanel.Code49Options;
			_code49Grouping = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, BarcodeSmartPanel.Code49OptionsGrouping, Designer.BarcodeComponent, "Code49Grouping");
			_code49Grouping.Indentions = 1;
			_code49Grouping.ValueChanged += OnCode49GroupingValueChanged;
			_code49GroupNumber = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Code49OptionsGroupNumber, Designer.BarcodeComponent, "Code49GroupNumber");
			_code49GroupNumber.Indentions = 2;
			UpdateUI();
		}

		public override Guid UserContext => SmartPanelHelpConstants.BarcodeSPSettingsContext;

		/// <summary>
		/// Each group is checked on its own, so every group whose test fails is hidden. For
		/// example, switching from Pdf417 to QRCode removes the PDF417 editor and adds the QR code
		/// editor in the same pass. Because several tests can be true at once, caption grouping can
		/// sit beside another group. A group shown now is appended after controls already present.
		/// </summary>
		private void UpdateUI()
		{
			if (BarcodeCaptionGroupingEditor.HasCaptionGrouping(Designer.Symbology))
			{
				ShowCaptionGrouping();
			}
			else
			{
				HideCaptionGrouping();
			}
			if (HasSupplementOptions)
			{
				ShowSupplementOptions();
			}
			else
			{
				HideSupplementOptions();
			}
			if (HasRssExpandedStackedOptions)
			{
				ShowRssExpandedStackedOptions();
			}
			else
			{
				HideRssExpandedStackedOptions();
			}
			if (HasPDF417Options)
			{
				ShowPDF417Options();
			}
			else
			{
				HidePDF417Options();
			}
			if (HasMicroPDF417Options)
			{
				ShowMicroPDF417Options();
			}
			else
			{
				HideMicroPDF417Options();
			}
			if (HasGS1CompositeOptions)
			{
				ShowGS1CompositeOptions();
			}
			else
			{
				HideGS1CompositeOptions();
			}
			if (HasCode49Options)
			{
				ShowCode49Options();
			}
			else
			{
				HideCode49Options();
			}
			if (HasEan128Fnc1Options)
			{
				ShowEan128Fnc1Options();
			}
			else
			{
				HideEan128Fnc1Options();
			}
			if (HasGS1QRCodeOptions)
			{
				ShowGS1QRCodeOptions();
			}
			else
			{
				HideGS1QRCodeOptions();
			}
			if (HasQRCodeOptions)
			{
				ShowQRCodeOptions();
			}
			else
			{
				HideQRCodeOptions();
			}
			if (HasMicroQRCodeOptions)
			{
				ShowMicroQRCodeOptions();
			}
			else
			{
				HideMicroQRCodeOptions();
			}
			if (HasDataMatrixOptions)
			{
				ShowDataMatrixOptions();
			}
			else
			{
				HideDataMatrixOptions();
			}
			if (HasMaxiCodeOptions)
			{
				ShowMaxiCodeOptions();
			}
			else
			{
				HideMaxiCodeOptions();
			}
		}

		private void ShowSupplementOptions()
		{
			// The label is set even when the editor is already shown, because the EAN and UPC
			// symbologies share this one editor. Switching from EAN_13 to UPC_A keeps the control
			// but changes its heading to the UPC text.
			_supplementOptionsEditor.LabelText = SupplementOptionsLabelText;
			if (!this.Controls.Contains(_supplementOptionsEditor))
			{
				this.Controls.Add(_supplementOptionsEditor);
			}
		}

		private void HideSupplementOptions()
		{
			if (this.Controls.Contains(_supplementOptionsEditor))
			{
				this.Controls.Remove(_supplementOptionsEditor);
			}
		}

		private bool HasSupplementOptions
		{
			get
			{
				BarCodeStyle barCodeStyle = Designer.Symbology;
				return barCodeStyle == BarCodeStyle.EAN_13 ||
							 barCodeStyle == BarCodeStyle.EAN_8 ||
							 barCodeStyle == BarCodeStyle.UPC_A ||
							 barCodeStyle == BarCodeStyle.UPC_E0 ||
							 barCodeStyle == BarCodeStyle.UPC_E1;
			}
		}

		private string SupplementOptionsLabelText
		{
			get
			{
				BarCodeStyle barCodeStyle = Designer.Symbology;
				return barCodeStyle == BarCodeStyle.EAN_13
					|| barCodeStyle == BarCodeStyle.EAN_8
							 ? BarcodeSmartPanel.EanSupplementOptions
							 : BarcodeSmartPanel.UpcSupplementOptions;
			}
		}

		private void ShowRssExpandedStackedOptions()
		{
			// The heading label marks the whole group: the label and the row count editor are
			// always added and removed together, so checking one stands for both.
			if (this.Controls.Contains(_rssExpandedStackedOptionsLabel))
			{
				return;
			}
			this.Controls.Add(_rssExpandedStackedOptionsLabel);
			this.Controls.Add(_rssExpandedStackedRowCount);
		}

		private void HideRssExpandedStackedOptions()
		{
			if (!this.Controls.Contains(_rssExpandedStackedOptionsLabel))
			{
				return;
			}
			this.Controls.Remove(_rssExpandedStackedOptionsLabel);
			this.Controls.Remove(_rssExpandedStackedRowCount);
		}

		private bool HasRssExpandedStackedOptions
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.RSSExpandedStacked;
			}
		}

		private void ShowPDF417Options()
		{
			if (!this.Controls.Contains(_pdf417OptionsEditor))
			{
				this.Controls.Add(_pdf417OptionsEditor);
			}
		}

		private void HidePDF417Options()
		{
			if (this.Controls.Contains(_pdf417OptionsEditor))
			{
				this.Controls.Remove(_pdf417OptionsEditor);
			}
		}

		private bool HasPDF417Options
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.Pdf417;
			}
		}

		private void ShowMicroPDF417Options()
		{
			if (!this.Controls.Contains(_microPDF417OptionsEditor))
			{
				this.Controls.Add(_microPDF417OptionsEditor);
			}
		}

		private void HideMicroPDF417Options()
		{
			if (this.Controls.Contains(_microPDF417OptionsEditor))
			{
				this.Controls.Remove(_microPDF417OptionsEditor);
			}
		}

		private bool HasMicroPDF417Options
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.MicroPDF417;
			}
		}

		private void ShowGS1CompositeOptions()
		{
			if (!this.Controls.Contains(_gs1CompositeOptionsEditor))
			{
				this.Controls.Add(_gs1CompositeOptionsEditor);
			}
		}

		private void HideGS1CompositeOptions()
		{
			if (this.Controls.Contains(_gs1CompositeOptionsEditor))
			{
				this.Controls.Remove(_gs1CompositeOptionsEditor);
			}
		}

		private bool HasGS1CompositeOptions
		{
			get
			{
				BarCodeStyle barCodeStyle = Designer.Symbology;
				// The GS1 composite editor serves two symbologies, RSS14Stacked and RSSLimited,
				// and stays in place when switching between them.
				return barCodeStyle == BarCodeStyle.RSS14Stacked ||
							 barCodeStyle == BarCodeStyle.RSSLimited;
			}
		}

		private void ShowQRCodeOptions()
		{
			if (!this.Controls.Contains(_qrCodeOptionsEditor))
			{
				this.Controls.Add(_qrCodeOptionsEditor);
			}
		}

		private void HideQRCodeOptions()
		{
			if (this.Controls.Contains(_qrCodeOptionsEditor))
			{
				this.Controls.Remove(_qrCodeOptionsEditor);
			}
		}

		private bool HasQRCodeOptions
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.QRCode;
			}
		}

		private void ShowGS1QRCodeOptions()
		{
			if (!this.Controls.Contains(_gs1QrCodeOptionsEditor))
			{
				this.Controls.Add(_gs1QrCodeOptionsEditor);
			}
		}

		private void HideGS1QRCodeOptions()
		{
			if (this.Controls.Contains(_gs1QrCodeOptionsEditor))
			{
				this.Controls.Remove(_gs1QrCodeOptionsEditor);
			}
		}

		private bool HasGS1QRCodeOptions
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.GS1QRCode;
			}
		}

		private void ShowMicroQRCodeOptions()
		{
			if (!this.Controls.Contains(_microQRCodeOptionsEditor))
			{
				this.Controls.Add(_microQRCodeOptionsEditor);
			}
		}

		private void HideMicroQRCodeOptions()
		{
			if (this.Controls.Contains(_microQRCodeOptionsEditor))
			{
				this.Controls.Remove(_microQRCodeOptionsEditor);
			}
		}

		private bool HasMicroQRCodeOptions
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.MicroQRCode;
			}
		}

		private void ShowDataMatrixOptions()
		{
			if (!this.Controls.Contains(_dataMatrixOptionsEditor))
			{
				this.Controls.Add(_dataMatrixOptionsEditor);
			}
		}

		private void HideDataMatrixOptions()
		{
			if (this.Controls.Contains(_dataMatrixOptionsEditor))
			{
				this.Controls.Remove(_dataMatrixOptionsEditor);
			}
		}

		private bool HasDataMatrixOptions
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.DataMatrix;
			}
		}

		private void ShowEan128Fnc1Options()
		{
			if (!this.Controls.Contains(_ean128Fnc1OptionsEditor))
			{
				this.Controls.Add(_ean128Fnc1OptionsEditor);
			}
		}

		private void HideEan128Fnc1Options()
		{
			if (this.Controls.Contains(_ean128Fnc1OptionsEditor))
			{
				this.Controls.Remove(_ean128Fnc1OptionsEditor);
			}
		}

		private bool HasEan128Fnc1Options
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.EAN128FNC1;
			}
		}

		private void ShowCode49Options()
		{
			// As with the other label-keyed groups, the heading stands for all three Code49
			// controls.
			if (this.Controls.Contains(_code49OptionsLabel))
			{
				return;
			}
			// Clearing the flag makes OnCode49GroupingValueChanged ignore any grouping change
			// raised while the controls are added. SetGroupingEnabled then syncs the group number
			// state once, explicitly. The finally block restores the flag even if adding throws,
			// so later user changes are still handled.
			_initialized = false;
			try
			{
				this.Controls.Add(_code49OptionsLabel);
				this.Controls.Add(_code49Grouping);
				this.Controls.Add(_code49GroupNumber);
				SetGroupingEnabled();
			}
			finally
			{
				_initialized = true;
			}
		}

		private void HideCode49Options()
		{
			if (!this.Controls.Contains(_code49OptionsLabel))
			{
				return;
			}
			this.Controls.Remove(_code49OptionsLabel);
			this.Controls.Remove(_code49Grouping);
			this.Controls.Remove(_code49GroupNumber);
		}

		private bool HasCode49Options
		{
			get
			{
				return Designer.Symbology == BarCodeStyle.Code49;
			}
		}

		private void SetGroupingEnabled()
		{
			// The group number can be edited only while grouping is on. It is read from the
			// component's Code49Grouping value rather than from the editor control.
			_code49GroupNumber.Enabled = Designer.BarcodeComponent.Code49Grouping;
		}

		private void OnCode49GroupingValueChanged(object sender, EventArgs e)
		{
			// Changes are acted on only after ShowCode49Options has completed at least once.
			if (_initialized)
			{
				SetGroupingEnabled();
			}
		}

		private void ShowMaxiCodeOptions()
		{
			if (!Controls.Contains(_maxiCodeOptionsEditor))
				Controls.Add(_maxiCodeOptionsEditor);
		}

		private void HideMaxiCodeOptions()
		{
			if (Controls.Contains(_maxiCodeOptionsEditor))
				Controls.Remove(_maxiCodeOptionsEditor);
		}

		private bool HasMaxiCodeOptions => Designer.Symbology == BarCodeStyle.MaxiCode;

		/// <summary>
		/// Guarded add: no duplicate is created when the control is already present.
		/// </summary>
		private void AddControl(Control control)
		{
			if (!this.Controls.Contains(control))
			{
				this.Controls.Add(control);
			}
		}

		/// <summary>
		/// Guarded remove, the counterpart of AddControl.
		/// </summary>
		private void RemoveControl(Control control)
		{
			if (this.Controls.Contains(control))
			{
				this.Controls.Remove(control);
			}
		}

		private void ShowCaptionGrouping()
		{
			AddControl(_captionGroupingEditor);
		}

		private void HideCaptionGrouping()
		{
			RemoveControl(_captionGroupingEditor);
		}

		private void OnSymbologyEditorValueChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}
	}
}
