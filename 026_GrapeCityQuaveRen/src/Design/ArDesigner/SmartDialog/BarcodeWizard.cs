/*
 * Builds a four-step wizard for editing a report barcode control: general, symbology settings,
 * appearance and font. CreateWizard wraps one page per step in a WizardGroup that uses the
 * control's site as its service provider. Each page adds property editors bound to the designer's
 * ARControl by property name, inside a SuspendLayoutTransaction. Small container editors place two
 * editors side by side and redo that layout on every resize. The symbology page creates its
 * style-specific option editors once and, after each change of the Style editor, adds or removes
 * them so that the Controls collection matches the current Barcode.Style.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Tools;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using BarCodeStyle = GrapeCity.QuaveRen.SectionReportModel.BarCodeStyle;
using RenderingBarCodeStyle = GrapeCity.QuaveRen.SectionReportModel.BarCodeStyle;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	internal static class BarcodeWizard
	{
		/// <summary>
		/// Runs once, before CreateWizard is first called, so the resource injection step is done
		/// before any page is built.
		/// </summary>
		static BarcodeWizard()
		{
			InjectResource();
		}

		private static void InjectResource()
		{
			EmbeddedResourceManager.InjectTo(typeof(BarcodeSmartPanel), typeof(CommonSmartPanel));
		}

		/// <summary>
		/// Steps are added in the order general, symbology, appearance, font, and each step gets a
		/// page, a page title, a title and an icon from BarcodeSmartPanel. The service provider
		/// comes from the Site of the designer's control, cast to IComponent.
		/// </summary>
		public static IWizardNavigator CreateWizard(ReportControlDesigner designer)
		{
			var sp = ((IComponent)designer.Control).Site;
			var w = new WizardGroup(null, null, sp);
			w.Steps.Add(new WizardStep(w, new GeneralPage(designer), BarcodeSmartPanel.BarcodeGeneralPageTitle, BarcodeSmartPanel.BarcodeGeneralTitle, BarcodeSmartPanel.General_16));
			w.Steps.Add(new WizardStep(w, new SymbologyPage(designer), BarcodeSmartPanel.BarcodeSmartPanelSettingsPageTitle, BarcodeSmartPanel.BarcodeSmartPanelSettingsTitle, BarcodeSmartPanel.Settings_16));
			w.Steps.Add(new WizardStep(w, new AppearancePage(designer), BarcodeSmartPanel.BarcodeAppearancePageTitle, BarcodeSmartPanel.BarcodeAppearanceTitle, BarcodeSmartPanel.Appearance_16));
			w.Steps.Add(new WizardStep(w, new FontPage(designer), BarcodeSmartPanel.BarcodeFontPageTitle, BarcodeSmartPanel.BarcodeFontTitle, BarcodeSmartPanel.Font_16));

			return w;
		}

		/// <summary>
		/// First step: name, visibility, tag and data field; the Text value; AutoSize; and caption
		/// position and alignment.
		/// </summary>
		private sealed class GeneralPage : ReportControlPageBase
		{
			public GeneralPage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					Controls.Add(new NameVisibilityTagDataFieldEditor(ServiceProvider, ARControl));
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.TextLabel, ARControl, "Text"));
					// Passing false hides the checksum editor here, so this page only shows
					// AutoSize; CheckSumEnabled is edited on the symbology page.
					Controls.Add(new AutoSizeChecksumEditor(ServiceProvider, ARControl, false));
					Controls.Add(new LocationTextAlignmentEditor(ServiceProvider, ARControl));
				}
			}

			public override Guid UserContext
			{
				get { return SmartPanelHelpConstants.SRBarcodeSPGeneralContext; }
			}

			/// <summary>
			/// Two editors without labels, AutoSize and CheckSumEnabled, side by side, each taking
			/// half the container width.
			/// </summary>
			private sealed class AutoSizeChecksumEditor : DesignerActionContainer
			{
				private readonly TypedValueEditor _autosizeEditor, _checksumEditor;

				public AutoSizeChecksumEditor(IServiceProvider provider, ARControl arControl, bool checksumVisible)
					: base(provider, false)
				{
					_autosizeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, BarcodeSmartPanel.AutosizeLabel, arControl, "AutoSize");
					_checksumEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, BarcodeSmartPanel.ChecksumLabel, arControl, "CheckSumEnabled");
					_checksumEditor.Visible = checksumVisible;
					Controls.Add(_autosizeEditor);
					Controls.Add(_checksumEditor);
					ArrangeItems();
				}

				/// <summary>
				/// Example: Width 300 and gutter 10 give w = 150 - 5 = 145, so AutoSize spans 0 to
				/// 145 and the checksum editor starts at 155. Integer division can leave a pixel or
				/// two unused. Height follows the AutoSize editor only, and AutoSize keeps its half
				/// width even when the checksum editor is hidden.
				/// </summary>
				private void ArrangeItems()
				{
					var gutter = LayoutUtils.GetGutter(ControlRendering, _autosizeEditor, _checksumEditor);
					var w = Width / 2 - gutter / 2;
					_autosizeEditor.Width = w;
					_checksumEditor.Width = w;
					_checksumEditor.Left = _autosizeEditor.Right + gutter;
					Height = _autosizeEditor.Bottom;
				}

				/// <summary>
				/// The constructor arranges the items at the container's initial width, so each
				/// resize has to recompute the halves for the width the parent actually gives it.
				/// </summary>
				protected override void OnResize(EventArgs eventargs)
				{
					base.OnResize(eventargs);
					ArrangeItems();
				}
			}

			/// <summary>
			/// A full-width caption heading with two half-width editors below it, bound to
			/// CaptionPosition and Alignment.
			/// </summary>
			private sealed class LocationTextAlignmentEditor : DesignerActionContainer
			{
				private readonly ControlGroupHeadingLabel _captionLabel;
				private readonly TypedValueEditor _locationEditor, _textAlignmentEditor;

				public LocationTextAlignmentEditor(IServiceProvider provider, ARControl arControl)
					: base(provider, false)
				{
					_captionLabel = new ControlGroupHeadingLabel(ServiceProvider);
					_captionLabel.Text = BarcodeSmartPanel.CaptionLabel;
					_locationEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.LocationLabel, arControl, "CaptionPosition");
					_textAlignmentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.TextAlignmentLabel, arControl, "Alignment");
					Controls.Add(_captionLabel);
					Controls.Add(_locationEditor);
					Controls.Add(_textAlignmentEditor);
					ArrangeItems();
				}

				private void ArrangeItems()
				{
					var gutter = LayoutUtils.GetGutter(ControlRendering, _locationEditor, _textAlignmentEditor);
					var w = Width / 2 - gutter / 2;
					_captionLabel.Top = 0;
					_captionLabel.Width = Width;
					_locationEditor.Width = w;
					_locationEditor.Top = _captionLabel.Bottom;
					_locationEditor.Height = _locationEditor.GetDesiredSize(Size).Height; //HACK: to make designeractioncontainer layout wrap the editor
					_textAlignmentEditor.Width = w;
					_textAlignmentEditor.Left = _locationEditor.Right + gutter;
					_textAlignmentEditor.Top = _locationEditor.Top;
					_textAlignmentEditor.Height = _textAlignmentEditor.GetDesiredSize(Size).Height; //HACK: to make designeractioncontainer layout wrap the editor
					// Both editors share the same Top, so the container's height is taken from the
					// location editor's bottom only.
					Height = _locationEditor.Bottom;
				}

				protected override void OnResize(EventArgs eventargs)
				{
					base.OnResize(eventargs);
					ArrangeItems();
				}
			}
		}

		/// <summary>
		/// Third step: the fore and back color pair, then Rotation.
		/// </summary>
		private sealed class AppearancePage : ReportControlPageBase
		{
			public AppearancePage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					Controls.Add(new ForeBackColorEditor(ServiceProvider, ARControl));
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.RotationLabel, ARControl, "Rotation"));
				}
			}

			public override Guid UserContext
			{
				get { return SmartPanelHelpConstants.SRBarcodeSPAppearanceContext; }
			}

			private sealed class ForeBackColorEditor : DesignerActionContainer
			{
				private readonly TypedValueEditor _foreColorEditor, _backColorEditor;

				public ForeBackColorEditor(IServiceProvider provider, ARControl arControl)
					: base(provider, false)
				{
					_foreColorEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.ForeColorLable, arControl, "ForeColor");
					_backColorEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, arControl, "BackColor");
					Controls.Add(_foreColorEditor);
					Controls.Add(_backColorEditor);
					ArrangeItems();
				}

				/// <summary>
				/// Same halving as in AutoSizeChecksumEditor; the back color editor is also aligned
				/// to the fore color editor's Top.
				/// </summary>
				private void ArrangeItems()
				{
					var gutter = LayoutUtils.GetGutter(ControlRendering, _foreColorEditor, _backColorEditor);
					var w = Width / 2 - gutter / 2;
					_foreColorEditor.Width = w;
					_backColorEditor.Width = w;
					_backColorEditor.Left = _foreColorEditor.Right + gutter;
					_backColorEditor.Top = _foreColorEditor.Top;
					Height = _foreColorEditor.Bottom;
				}

				protected override void OnResize(EventArgs eventargs)
				{
					base.OnResize(eventargs);
					ArrangeItems();
				}
			}
		}

		/// <summary>
		/// Last step: a single font editor that fills the page, started from the control's current
		/// Font.
		/// </summary>
		private sealed class FontPage : ReportControlPageBase
		{
			public FontPage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					var property = ComponentProperty.Create(ARControl, "Font");
					// When the value is not a Font, the method returns and the page stays empty;
					// leaving the using block still disposes the layout transaction.
					var origFont = property.GetValue() as Font;
					if(origFont == null)
						return;
					var fontEditor = new FontEditor(ServiceProvider, ARControl, origFont, false);
					fontEditor.Dock = DockStyle.Fill;
					Controls.Add(fontEditor);
				}
			}

			public override Guid UserContext
			{
				get { return SmartPanelHelpConstants.SRBarcodeSPFontContext; }
			}
		}

		/// <summary>
		/// Holds one editor per style-specific option group. Each is created once in
		/// InitializeComponent and is only moved into or out of Controls afterwards. _initialized
		/// stops the Code49 grouping handler from running while those editors are being added.
		/// </summary>
		private sealed class SymbologyPage : ReportControlPageBase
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
			private bool _initialized;
			private BarcodeCaptionGroupingEditor _captionGroupingEditor;

			public SymbologyPage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					InitializeComponent();
				}
			}

			/// <summary>
			/// The symbology, settings, quiet zone and checksum editors are always present. All
			/// other editors are created here but only added by UpdateUI, so they are appended
			/// after the fixed editors, in the order UpdateUI checks them. Most option editors bind
			/// to a sub-object of the BarcodeDesigner, which is found through the IDesignerHost in
			/// the barcode's site. The MaxiCode, RssExpandedStacked and Code49 editors bind
			/// directly to the barcode's own properties. The final UpdateUI call makes the first
			/// display match the current style.
			/// </summary>
			private void InitializeComponent()
			{
				var symbologyEditor = new BarcodeSymbologyEditor(ServiceProvider, ARControl, BarcodeSmartPanel.StyleLabel, "Style");
				symbologyEditor.SymbologyEditor.ValueChanged += OnSymbologyEditorValueChanged;
				Controls.Add(symbologyEditor);

				var settingsEditor = new BarcodeSettingsEditor(ServiceProvider, ARControl);
				var quietZoneEditor = new QuietZoneEditor(ServiceProvider, ARControl);
				var checkSumEditor = new BarcodeChecksumEditor(ServiceProvider, ARControl, BarcodeSmartPanel.ChecksumLabel, "CheckSumEnabled");
				_captionGroupingEditor = new BarcodeCaptionGroupingEditor(ServiceProvider, ARControl, BarcodeSmartPanel.CaptionGroupingLabel, "CaptionGrouping");
				Controls.Add(settingsEditor);
				Controls.Add(quietZoneEditor);
				Controls.Add(checkSumEditor);

				_supplementOptionsEditor = new SupplementOptionsEditor(ServiceProvider, ARControl, "SupplementText", "SupplementCaptionPosition", true);

				_pdf417OptionsEditor = new Pdf417OptionsEditor(ServiceProvider,
					((BarcodeDesigner) ((IDesignerHost) ((IComponent) Barcode).Site.GetService(typeof (IDesignerHost))).GetDesigner(Barcode)).PDF417,
					false);

				_microPDF417OptionsEditor = new MicroPdf417OptionsEditor(ServiceProvider,
					((BarcodeDesigner) ((IDesignerHost) ((IComponent) Barcode).Site.GetService(typeof (IDesignerHost))).GetDesigner(Barcode)).MicroPDF417,
					false);

				_gs1CompositeOptionsEditor = new GS1CompositeOptionsEditor(ServiceProvider,
					((BarcodeDesigner) ((IDesignerHost) ((IComponent) Barcode).Site.GetService(typeof(IDesignerHost))).GetDesigner(Barcode)).GS1Composite,
					false);

				_rssExpandedStackedOptionsLabel = new ControlGroupHeadingLabel(ServiceProvider);
				_rssExpandedStackedOptionsLabel.Text = BarcodeSmartPanel.RssExpandedStackedOptions;
				_rssExpandedStackedRowCount = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.RssExpandedStackedOptionsRowCount,
					Barcode.RssExpandedStacked, "RowCount", "RssExpandedStacked");
				_rssExpandedStackedRowCount.Indentions = 1;

				_qrCodeOptionsEditor = new QRCodeOptionsEditor(ServiceProvider,
					((BarcodeDesigner)((IDesignerHost)((IComponent) Barcode).Site.GetService(typeof(IDesignerHost))).GetDesigner(Barcode)).QRCode,
					false);

				_gs1QrCodeOptionsEditor = new GS1QRCodeOptionsEditor(ServiceProvider,
					((BarcodeDesigner)((IDesignerHost)((IComponent)Barcode).Site.GetService(typeof(IDesignerHost))).GetDesigner(Barcode)).QRCode,
					false);

				_microQRCodeOptionsEditor = new MicroQRCodeOptionsEditor(ServiceProvider,
					((BarcodeDesigner)((IDesignerHost)((IComponent)Barcode).Site.GetService(typeof(IDesignerHost))).GetDesigner(Barcode)).MicroQRCode,
					false);

				_dataMatrixOptionsEditor = new DataMatrixOptionsEditor(ServiceProvider,
					((BarcodeDesigner)((IDesignerHost)((IComponent) Barcode).Site.GetService(typeof(IDesignerHost))).GetDesigner(Barcode)).DataMatrix,
					false);

				_ean128Fnc1OptionsEditor = new Ean128Fnc1OptionsEditor(ServiceProvider,
					((BarcodeDesigner)((IDesignerHost)((IComponent)Barcode).Site.GetService(typeof(IDesignerHost))).GetDesigner(Barcode)).Code128,
					false);

				_maxiCodeOptionsEditor = new MaxiCodeOptionsEditor(ServiceProvider, Barcode.MaxiCode, false);

				_code49OptionsLabel = new ControlGroupHeadingLabel(ServiceProvider);
				_code49OptionsLabel.Text = BarcodeSmartPanel.Code49Options;
				_code49Grouping = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, BarcodeSmartPanel.Code49OptionsGrouping,
					Barcode.Code49, "Grouping", "Code49");
				_code49Grouping.Indentions = 1;
				_code49Grouping.ValueChanged += OnCode49GroupingValueChanged;
				_code49GroupNumber = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Code49OptionsGroupNumber,
					Barcode.Code49, "Group", "Code49");
				_code49GroupNumber.Indentions = 2;

				UpdateUI();
			}

			/// <summary>
			/// ARControl cast to Barcode; every Has check below reads Style from this.
			/// </summary>
			private Barcode Barcode
			{
				get { return ARControl as Barcode; }
			}

			public override Guid UserContext
			{
				get { return SmartPanelHelpConstants.SRBarcodeSPSymbologyContext; }
			}

			/// <summary>
			/// Raised by the inner symbology editor, so a new style immediately changes which
			/// option editors are shown.
			/// </summary>
			private void OnSymbologyEditorValueChanged(object sender, EventArgs e)
			{
				UpdateUI();
			}

			/// <summary>
			/// Each option group is checked on its own, and every Show or Hide checks Contains
			/// first, so repeated calls never add an editor twice. Example: with Style set to
			/// QRCode, only the QR editor is added and every other group is removed. The caption
			/// grouping editor may still stay, depending on HasCaptionGrouping.
			/// </summary>
			private void UpdateUI()
			{
				// Both using aliases name the same SectionReportModel.BarCodeStyle, so this cast
				// does not change the value.
				if (BarcodeCaptionGroupingEditor.HasCaptionGrouping((RenderingBarCodeStyle)Barcode.Style))
					ShowCaptionGrouping();
				else
					HideCaptionGrouping();

				if (HasSupplementOptions)
					ShowSupplementOptions();
				else
					HideSupplementOptions();

				if (HasRssExpandedStackedOptions)
					ShowRssExpandedStackedOptions(); 
				else
					HideRssExpandedStackedOptions();

				if (HasPDF417Options)
					ShowPDF417Options();
				else
					HidePDF417Options();

				if (HasMicroPDF417Options)
					ShowMicroPDF417Options();
				else
					HideMicroPDF417Options();

				if (HasGS1CompositeOptions)
					ShowGS1CompositeOptions();
				else
					HideGS1CompositeOptions();

				if (HasEan128Fnc1Options)
					ShowEan128Fnc1Options();
				else
					HideEan128Fnc1Options();

				if (HasCode49Options)
					ShowCode49Options();
				else
					HideCode49Options();

				if (HasQRCodeOptions)
					ShowQRCodeOptions();
				else
					HideQRCodeOptions();

				if (HasGS1QRCodeOptions)
					ShowGS1QRCodeOptions();
				else
					HideGS1QRCodeOptions();

				if (HasMicroQRCodeOptions)
					ShowMicroQRCodeOptions();
				else
					HideMicroQRCodeOptions();

				if (HasDataMatrixOptions)
					ShowDataMatrixOptions();
				else
					HideDataMatrixOptions();

				if (HasMaxiCodeOptions)
					ShowMaxiCodeOptions();
				else
					HideMaxiCodeOptions();
			}

			/// <summary>
			/// The label is set even when the editor is already shown, so switching from EAN_13 to
			/// UPC_A changes the heading without re-adding the editor.
			/// </summary>
			private void ShowSupplementOptions()
			{
				_supplementOptionsEditor.LabelText = SupplementOptionsLabelText;
				if (!Controls.Contains(_supplementOptionsEditor))
					Controls.Add(_supplementOptionsEditor);
			}

			private void HideSupplementOptions()
			{
				if (Controls.Contains(_supplementOptionsEditor))
					Controls.Remove(_supplementOptionsEditor);
			}

			/// <summary>
			/// Only the two EAN and three UPC styles have supplement options.
			/// </summary>
			private bool HasSupplementOptions
			{
				get
				{
					switch (Barcode.Style)
					{
						case BarCodeStyle.EAN_13:
						case BarCodeStyle.EAN_8:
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
					switch (Barcode.Style)
					{
						case BarCodeStyle.EAN_8:
						case BarCodeStyle.EAN_13:
							return BarcodeSmartPanel.EanSupplementOptions;
						// The default branch is only reached for UPC-A, UPC-E0 and UPC-E1, because the
						// editor is shown only for the five styles in HasSupplementOptions.
						default:
							return BarcodeSmartPanel.UpcSupplementOptions;
					}
				}
			}

			/// <summary>
			/// The heading label's presence stands for the whole pair, so the label and the row
			/// count editor are always added together, label first, and removed together.
			/// </summary>
			private void ShowRssExpandedStackedOptions()
			{
				if (Controls.Contains(_rssExpandedStackedOptionsLabel))
					return;
				Controls.Add(_rssExpandedStackedOptionsLabel);
				Controls.Add(_rssExpandedStackedRowCount);
			}

			private void HideRssExpandedStackedOptions()
			{
				if (!Controls.Contains(_rssExpandedStackedOptionsLabel))
					return;
				Controls.Remove(_rssExpandedStackedOptionsLabel);
				Controls.Remove(_rssExpandedStackedRowCount);
			}

			private bool HasRssExpandedStackedOptions
			{
				get
				{
					return Barcode.Style == BarCodeStyle.RSSExpandedStacked;
				}
			}

			private void ShowPDF417Options()
			{
				if (!Controls.Contains(_pdf417OptionsEditor))
					Controls.Add(_pdf417OptionsEditor);
			}

			private void HidePDF417Options()
			{
				if (Controls.Contains(_pdf417OptionsEditor))
					Controls.Remove(_pdf417OptionsEditor);
			}

			private bool HasPDF417Options
			{
				get
				{
					return Barcode.Style == BarCodeStyle.Pdf417;
				}
			}

			private void ShowMicroPDF417Options()
			{
				if (!Controls.Contains(_microPDF417OptionsEditor))
					Controls.Add(_microPDF417OptionsEditor);
			}

			private void HideMicroPDF417Options()
			{
				if (Controls.Contains(_microPDF417OptionsEditor))
					Controls.Remove(_microPDF417OptionsEditor);
			}

			private bool HasMicroPDF417Options
			{
				get
				{
					return Barcode.Style == BarCodeStyle.MicroPDF417;
				}
			}

			private void ShowGS1CompositeOptions()
			{
				if (!Controls.Contains(_gs1CompositeOptionsEditor))
					Controls.Add(_gs1CompositeOptionsEditor);
			}

			private void HideGS1CompositeOptions()
			{
				if (Controls.Contains(_gs1CompositeOptionsEditor))
					Controls.Remove(_gs1CompositeOptionsEditor);
			}

			/// <summary>
			/// Both RSS14Stacked and RSSLimited share the GS1 composite editor; all other styles
			/// hide it.
			/// </summary>
			private bool HasGS1CompositeOptions
			{
				get
				{
					switch (Barcode.Style)
					{
						case BarCodeStyle.RSS14Stacked:
						case BarCodeStyle.RSSLimited:
							return true;                            
					}
					return false;
				}
			}

			private void ShowQRCodeOptions()
			{
				if (!Controls.Contains(_qrCodeOptionsEditor))
					Controls.Add(_qrCodeOptionsEditor);
			}

			private void HideQRCodeOptions()
			{
				if (Controls.Contains(_qrCodeOptionsEditor))
					Controls.Remove(_qrCodeOptionsEditor);
			}

			private bool HasQRCodeOptions
			{
				get
				{
					return Barcode.Style == BarCodeStyle.QRCode;
				}
			}

			private void ShowGS1QRCodeOptions()
			{
				if (!Controls.Contains(_gs1QrCodeOptionsEditor))
					Controls.Add(_gs1QrCodeOptionsEditor);
			}

			private void HideGS1QRCodeOptions()
			{
				if (Controls.Contains(_gs1QrCodeOptionsEditor))
					Controls.Remove(_gs1QrCodeOptionsEditor);
			}

			private bool HasGS1QRCodeOptions
			{
				get
				{
					return Barcode.Style == BarCodeStyle.GS1QRCode;
				}
			}

			private void ShowMicroQRCodeOptions()
			{
				if (!Controls.Contains(_microQRCodeOptionsEditor))
					Controls.Add(_microQRCodeOptionsEditor);
			}

			private void HideMicroQRCodeOptions()
			{
				if (Controls.Contains(_microQRCodeOptionsEditor))
					Controls.Remove(_microQRCodeOptionsEditor);
			}

			private bool HasMicroQRCodeOptions
			{
				get
				{
					return Barcode.Style == BarCodeStyle.MicroQRCode;
				}
			}

			private void ShowDataMatrixOptions()
			{
				if (!Controls.Contains(_dataMatrixOptionsEditor))
					Controls.Add(_dataMatrixOptionsEditor);
			}

			private void HideDataMatrixOptions()
			{
				if (Controls.Contains(_dataMatrixOptionsEditor))
					Controls.Remove(_dataMatrixOptionsEditor);
			}

			private bool HasDataMatrixOptions
			{
				get
				{
					return Barcode.Style == BarCodeStyle.DataMatrix;
				}
			}

			private void ShowEan128Fnc1Options()
			{
				if (!Controls.Contains(_ean128Fnc1OptionsEditor))
					Controls.Add(_ean128Fnc1OptionsEditor);
			}

			private void HideEan128Fnc1Options()
			{
				if (Controls.Contains(_ean128Fnc1OptionsEditor))
					Controls.Remove(_ean128Fnc1OptionsEditor);
			}

			private bool HasEan128Fnc1Options
			{
				get
				{
					return Barcode.Style == BarCodeStyle.EAN128FNC1;
				}
			}

			/// <summary>
			/// _initialized is false while the three controls are added, so ValueChanged from the
			/// grouping editor cannot call SetGroupingEnabled during this setup. SetGroupingEnabled
			/// is then called once here, and the finally block sets the flag back to true even if
			/// an Add throws.
			/// </summary>
			private void ShowCode49Options()
			{
				if (Controls.Contains(_code49OptionsLabel))
					return;
				_initialized = false;
				try
				{
					Controls.Add(_code49OptionsLabel);
					Controls.Add(_code49Grouping);
					Controls.Add(_code49GroupNumber);
					SetGroupingEnabled();
				}
				finally
				{
					_initialized = true;
				}
			}

			/// <summary>
			/// As with the RSS options, the heading label stands for the group, so all three
			/// controls leave together.
			/// </summary>
			private void HideCode49Options()
			{
				if (!Controls.Contains(_code49OptionsLabel))
					return;
				Controls.Remove(_code49OptionsLabel);
				Controls.Remove(_code49Grouping);
				Controls.Remove(_code49GroupNumber);
			}

			private bool HasCode49Options
			{
				get
				{
					return Barcode.Style == BarCodeStyle.Code49;
				}
			}

			/// <summary>
			/// The group number can only be edited while Code49 grouping is on.
			/// </summary>
			private void SetGroupingEnabled()
			{
				_code49GroupNumber.Enabled = Barcode.Code49.Grouping;
			}

			/// <summary>
			/// Ignored until ShowCode49Options has completed once, because _initialized starts out
			/// false.
			/// </summary>
			private void OnCode49GroupingValueChanged(object sender, EventArgs e)
			{
				if (_initialized)
					SetGroupingEnabled();
			}

			/// <summary>
			/// The same Contains guard as the other Show methods; only the caption grouping editor
			/// uses it.
			/// </summary>
			private void AddControl(Control control)
			{
				if (!Controls.Contains(control))
					Controls.Add(control);
			}

			/// <summary>
			/// The Contains guard makes removal a no-op when the control is not in Controls.
			/// </summary>
			private void RemoveControl(Control control)
			{
				if (Controls.Contains(control))
					Controls.Remove(control);
			}

			private void ShowCaptionGrouping()
			{
				AddControl(_captionGroupingEditor);
			}

			private void HideCaptionGrouping()
			{
				RemoveControl(_captionGroupingEditor);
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

			/// <summary>
			/// MaxiCode options are bound to Barcode.MaxiCode directly rather than through the
			/// designer.
			/// </summary>
			private bool HasMaxiCodeOptions
			{
				get
				{
					return Barcode.Style == BarCodeStyle.MaxiCode;
				}
			}
		}
	}
}
