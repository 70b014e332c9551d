/*
 * Provides the report-designer surface for a barcode custom report item. Initialize wraps the
 * CustomReportItem in a BarcodeComponent; every shadow property below reads and writes through
 * that wrapper, grouped under Appearance and Data. A body glyph paints a cached metafile preview.
 * A lazily built DesignerHelper renders that preview, and the cache is dropped when the item, its
 * style, the wrapper or the pixel size changes, so the next paint rebuilds it. An action list
 * turns the shadow properties into smart-panel items and handles expression editing and property
 * commands. Initialize must run before the properties, glyph or action list are touched, because
 * all of them depend on _barcodeComponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.Resources.Toolbox;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.SectionReportModel;
using BarCodeCaptionPosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode
{
    using Size = System.Drawing.Size;
    using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
    using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
    using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
    using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;
    using Image = System.Drawing.Image;

    /// <summary>
    /// Designer for Barcode custom report item
    /// </summary>
    [Guid("7091AB59-DDA5-4173-99C8-BAA5F3E7F7AD")]
    [DisplayName("Barcode")]
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(ToolboxResources), "barcode.bmp")]
    public sealed class BarcodeDesigner : ReportItemDesigner, IValidateable, IFontStyleDesigner, IWizardProvider
    {
        /// <summary>
        /// One static array is shared by every instance and returned unchanged by StyleProperties,
        /// so each barcode designer offers exactly these ten style entries.
        /// </summary>
        private static readonly Styles[] StylesArray =
            {
                Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth,
                Styles.BackgroundColor, Styles.Color, Styles.Padding,
                Styles.Font, Styles.TextAlign, Styles.TextDecoration, Styles.Format
            };

        /// <summary>
        /// Created once in Initialize. All shadow properties delegate to it, and the action list
        /// captures it in its constructor.
        /// </summary>
        private BarcodeComponent _barcodeComponent;
        /// <summary>
        /// Built on the first read of ControlGlyph and reused after that.
        /// </summary>
        private BarcodeBodyGlyph _controlGlyph;
        /// <summary>
        /// Built on the first read of the DesignerHelper property and bound to the ReportItem seen
        /// at that moment.
        /// </summary>
        private DesignerHelper _designerHelper;
        /// <summary>
        /// Cached preview sized in device pixels, which is Width and Height divided by the scaling
        /// factor. Null means the next read of BarcodeImage rebuilds it.
        /// </summary>
        private Image _barcodeImage;

        /// <summary>
        /// Runs once for the type and registers the default size for newly placed barcodes: 4cm by
        /// 1.5cm under metric settings, otherwise 1.5in by 0.5in. If the culture service is absent,
        /// nothing is registered.
        /// </summary>
        static BarcodeDesigner()
        {
            var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
            if (cultureService != null)
                cultureService.AddPreferableComponentSize(typeof(BarcodeDesigner),
                    cultureService.IsMetric
                        ? new DesignSize((Length)"4cm", (Length)"1.5cm")
                        : new DesignSize((Length)"1.5in", (Length)"0.5in"));
        }

        /// <summary>
        /// The base call comes first because it sets up the Site and Component that the next lines
        /// read. The action list is added last because its constructor throws when
        /// _barcodeComponent is still null.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            AccessibleName = component.Site.Name;
            // A component that is not a CustomReportItem reaches the wrapper as null, because the
            // as-cast yields null.
            _barcodeComponent = new BarcodeComponent(component as CustomReportItem);
            ActionLists.Add(new BarcodeActionList(this));
        }

        /// <summary>
        /// Hides the base property with a typed view. It yields null when the component is not a
        /// CustomReportItem.
        /// </summary>
        public new CustomReportItem Component
        {
            get { return base.Component as CustomReportItem; }
        }

        internal BarcodeComponent BarcodeComponent
        {
            get { return _barcodeComponent; }
        }

        internal new CustomReportItem ReportItem
        {
            get { return base.ReportItem as CustomReportItem; }
        }

        /// <summary>
        /// Returns the cached preview when its pixel size still matches. Otherwise it builds a new
        /// pixel-framed metafile and renders the barcode into it. For example, with Width 192 and a
        /// scaling factor of 1.5 the image is 128 pixels wide. On a render error, the text of the
        /// error replaces the barcode.
        /// </summary>
        private Image BarcodeImage
        {
            get
            {
                float scalingFactor = ConversionService.ScalingFactor;
                // A zero-sized item has no preview, so Paint draws only the background and
                // borders.
                if (Width == 0 || Height == 0)
                {
                    return null;
                }

                int width = (int)(Width / scalingFactor);
                int height = (int)(Height / scalingFactor);

                // The cache check compares size only. Content changes rely on OnComponentChanged
                // setting the field to null.
                if (_barcodeImage != null && width == _barcodeImage.Width && height == _barcodeImage.Height)
                {
                    return _barcodeImage;
                }

                // A Graphics for the screen supplies the reference device context for the
                // metafile. The HDC is released inside the using block, before that Graphics is
                // disposed.
                using (var gfx = Graphics.FromHwnd(IntPtr.Zero))
                {
                    var dc = gfx.GetHdc();
                    var bounds = new Rectangle(0, 0, width, height);
                    _barcodeImage = new Metafile(dc, bounds, MetafileFrameUnit.Pixel);
                    gfx.ReleaseHdc(dc);
                }

                using (var gfx = Graphics.FromImage(_barcodeImage))
                {
                    // The render bounds are the component size in twips, not the pixel size of the
                    // metafile frame.
                    SizeF bounds = new SizeF(_barcodeComponent.Width.ToTwips(), _barcodeComponent.Height.ToTwips());
                    string error;
                    DesignerHelper.Render(gfx, bounds, out error);

                    // When rendering fails, whatever was drawn is cleared to white and the error
                    // message is wrapped into the full image rectangle in the designer's font.
                    if (!string.IsNullOrEmpty(error))
                    {
                        gfx.Clear(Color.White);
                        var rect = new RectangleF(0, 0, width, height);
                        gfx.DrawString(error, Font, Brushes.Black, rect);
                    }
                }
                return _barcodeImage;
            }
        }

        /// <summary>
        /// Changes to the report item, or to one of its style designers, drop the preview and set
        /// the style-changed flag. Changes raised on the BarcodeComponent drop the preview and also
        /// invalidate the behavior service so the glyph repaints at once. A null argument skips
        /// both branches, and the base handler runs in every case.
        /// </summary>
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e != null && (e.Component == Component || IsComponentStyleDesigner(e.Component)))
            {
                _barcodeImage = null;
                _styleChanged = true;
            }
            else if (e != null && e.Component == _barcodeComponent)
            {
                _barcodeImage = null;
                BehaviorService.Invalidate();
            }
            base.OnComponentChanged(sender, e);
        }

        /// <summary>
        /// Uses the same truncating pixel computation as BarcodeImage so the two size checks agree.
        /// The cache is dropped only when the pixel size really differs, so a resize under one
        /// pixel keeps the image.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            float scalingFactor = ConversionService.ScalingFactor;
            int width = (int)(Width / scalingFactor);
            int height = (int)(Height / scalingFactor);
            if (_barcodeImage != null)
                if (width != _barcodeImage.Width || height != _barcodeImage.Height)
                    _barcodeImage = null;
            base.OnResize(e);
        }

        /// <summary>
        /// Created on first use with the site's expression evaluator service. The service is null
        /// when the site does not provide one, because the as-cast yields null.
        /// </summary>
        private DesignerHelper DesignerHelper
        {
            get
            {
                if (_designerHelper == null)
                {
                    var valueService = Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
                    _designerHelper = new DesignerHelper(ReportItem, valueService);
                }
                return _designerHelper;
            }
        }

        /// <summary>
        /// Opens the smart panel on its home page for this designer.
        /// </summary>
        public IWizardNavigator CreateWizard()
        {
            return BarcodeSmartPanelBuilder.CreateHomePageWizard(this);
        }

        /// <summary>
        /// Copies settings only from another CustomReportItem; any other source, or a missing
        /// Component, is ignored. CustomProperties are appended with AddRange rather than replaced,
        /// so existing entries stay and the same property can end up listed twice. InnerXml is
        /// assigned last.
        /// </summary>
        public override void CopyReportItemProperties(ReportItem fromItem)
        {
            var item = fromItem as CustomReportItem;

            if (Component == null || item == null)
                return;

            Component.Type = item.Type;
            Component.AltReportItem = item.AltReportItem;
            Component.Custom = item.Custom;
            Component.CustomData = item.CustomData;
            Component.CustomProperties.AddRange(item.CustomProperties);
            Component.InnerXml = item.InnerXml;
        }

        public override Glyph ControlGlyph
        {
            // Creates the glyph lazily so that BehaviorService is read only when the glyph is
            // first needed.
            get { return _controlGlyph ?? (_controlGlyph = new BarcodeBodyGlyph(BehaviorService, this)); }
        }

        /// <summary>
        /// Every call returns the same shared array.
        /// </summary>
        public override Styles[] StyleProperties
        {
            get { return StylesArray; }
        }

        #region ShadowProperty and Properties

        /// <summary>
        /// Switching to GS1QRCode reassigns QRCodeOptions to itself, which runs that setter's GS1
        /// rules on the current values. The symbology is stored first so the setter sees GS1QRCode.
        /// For example, Model1 with connection on becomes Model2 with connection off and connection
        /// number 0, and the version is kept.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Category("Data")]
        [DefaultValue(BarCodeStyle.Ansi39)]
        [ShadowProperty(ResourceKey.BarcodePropertySymbology,
            ResourceKey.BarcodePropertySymbologyDescription)]
        internal BarCodeStyle Symbology
        {
            get { return _barcodeComponent.Symbology; }
            set
            {
                _barcodeComponent.Symbology = value;

                if (value == BarCodeStyle.GS1QRCode)
                {
                    QRCodeOptions = QRCodeOptions;
                }
            }
        }

        [DefaultValue(DataElementStyle.Auto)]
        [ShadowProperty(ResourceKey.PropertyDataElementStyle, ResourceKey.PropertyDataElementStyleDescription)]
        [Category("Data")]
        internal DataElementStyle DataElementStyle
        {
            get { return _barcodeComponent.DataElementStyle; }
            set { _barcodeComponent.DataElementStyle = value; }
        }

        [ShadowProperty(ResourceKey.BarcodePropertyCaptionGrouping, ResourceKey.BarcodePropertyCaptionGroupingDescription)]
        [Category("Appearance")]
        [DefaultValue(true)]
        internal bool CaptionGrouping
        {
            get { return _barcodeComponent.CaptionGrouping; }
            set { _barcodeComponent.CaptionGrouping = value; }
        }

        [DefaultValue(BarCodeCaptionPosition.None)]
        [ShadowProperty(ResourceKey.BarcodePropertyCaptionLocation, ResourceKey.BarcodePropertyCaptionLocationDescription)]
        [Category("Appearance")]
        internal BarCodeCaptionPosition CaptionLocation
        {
            get { return _barcodeComponent.CaptionLocation; }
            set { _barcodeComponent.CaptionLocation = value; }
        }

        [Category("Appearance")]
        [DefaultValue(Rotation.None)]
        [ShadowProperty(ResourceKey.BarcodePropertyRotation, ResourceKey.BarcodePropertyRotationDescription)]
        internal Rotation Rotation
        {
            get { return _barcodeComponent.Rotation; }
            set { _barcodeComponent.Rotation = value; }
        }

        [Category("Data")]
        [DefaultValue(true)]
        [ShadowProperty(ResourceKey.BarcodePropertyCheckSum, ResourceKey.BarcodePropertyCheckSumDescription)]
        internal bool CheckSum
        {
            get { return _barcodeComponent.CheckSum; }
            set { _barcodeComponent.CheckSum = value; }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyBarHeight, ResourceKey.BarcodePropertyBarHeightDescription)]
        internal Length BarHeight
        {
            get { return _barcodeComponent.BarHeight; }
            set { _barcodeComponent.BarHeight = value; }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyNarrowBarWidth, ResourceKey.BarcodePropertyNarrowBarWidthDescription)]
        internal Length NarrowBarWidth
        {
            get { return _barcodeComponent.NarrowBarWidth; }
            set { _barcodeComponent.NarrowBarWidth = value; }
        }

        [Category("Data")]
        [ShadowProperty(ResourceKey.BarcodePropertyValue, ResourceKey.BarcodePropertyValueDescription)]
        internal ExpressionInfo Value
        {
            get { return _barcodeComponent.Value; }
            set { _barcodeComponent.Value = value; }
        }

        [Category("Data")]
        [ShadowProperty(ResourceKey.BarcodePropertyInvalidBarcodeText, ResourceKey.BarcodePropertyInvalidBarcodeTextDescription)]
        internal ExpressionInfo InvalidBarcodeText
        {
            get { return _barcodeComponent.InvalidBarcodeText; }
            set { _barcodeComponent.InvalidBarcodeText = value; }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyNWRatio, ResourceKey.BarcodePropertyNWRatioDescription)]
        internal float NWRatio
        {
            get { return _barcodeComponent.NWRatio; }
            set { _barcodeComponent.NWRatio = value; }
        }

        /// <summary>
        /// The getter builds a new options object from the four margins on every read. Margins
        /// reach the component only when an object is assigned through the setter.
        /// </summary>
        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyQuietZone, ResourceKey.BarcodePropertyQuietZoneDescription)]
        public DesignQuietZone QuietZone
        {
            get
            {
                return new DesignQuietZone(_barcodeComponent.QuietZoneLeft, _barcodeComponent.QuietZoneRight,
                                           _barcodeComponent.QuietZoneTop, _barcodeComponent.QuietZoneBottom);
            }
            set
            {
                _barcodeComponent.QuietZoneLeft = value.Left;
                _barcodeComponent.QuietZoneRight = value.Right;
                _barcodeComponent.QuietZoneTop = value.Top;
                _barcodeComponent.QuietZoneBottom = value.Bottom;
            }
        }

        /// <summary>
        /// Only the row count is carried between the options object and the component.
        /// </summary>
        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyRssExpandedStackedOptions, ResourceKey.BarcodePropertyRssExpandedStackedOptionsDescription)]
        public DesignRssExpandedStackedOptions RssExpandedStacked
        {
            get
            {
                return new DesignRssExpandedStackedOptions(_barcodeComponent.RssExpandedStackedRowCount);
            }
            set
            {
                _barcodeComponent.RssExpandedStackedRowCount = value.RowCount;
            }
        }

        /// <summary>
        /// Pdf417 options are rebuilt on each read.
        /// </summary>
        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyPdf417Options, ResourceKey.BarcodePropertyPdf417OptionsDescription)]
        public DesignPdf417Options Pdf417Options
        {
            get
            {
                return new DesignPdf417Options(_barcodeComponent.Pdf417OptionsColumns,
                                               _barcodeComponent.Pdf417OptionsRows,
                                               _barcodeComponent.Pdf417OptionsErrorCorrectionLevel,
                                               _barcodeComponent.Pdf417OptionsType);
            }
            // Columns and rows go through the component's validation before any of the four values
            // is assigned.
            set
            {
                _barcodeComponent.ValidatePdf417OptionsColumns(value.Columns);
                _barcodeComponent.ValidatePdf417OptionsRows(value.Rows);
                _barcodeComponent.Pdf417OptionsColumns = value.Columns;
                _barcodeComponent.Pdf417OptionsRows = value.Rows;
                _barcodeComponent.Pdf417OptionsErrorCorrectionLevel = value.ErrorCorrectionLevel;
                _barcodeComponent.Pdf417OptionsType = value.Type;
            }
        }

        /// <summary>
        /// The four supplement values are copied one by one in both directions, with no validation
        /// here.
        /// </summary>
        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertySupplementOptions, ResourceKey.BarcodePropertySupplementOptionsDescription)]
        public DesignSupplementOptions SupplementOptions
        {
            get
            {
                return new DesignSupplementOptions(_barcodeComponent.SupplementValue,
                                               _barcodeComponent.SupplementCaptionLocation,
                                               _barcodeComponent.SupplementBarHeight,
                                               _barcodeComponent.SupplementSpacing);
            }
            set
            {
                _barcodeComponent.SupplementValue = value.Value;
                _barcodeComponent.SupplementCaptionLocation = value.CaptionLocation;
                _barcodeComponent.SupplementBarHeight = value.BarHeight;
                _barcodeComponent.SupplementSpacing = value.Spacing;
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyQRCodeOptions, ResourceKey.BarcodePropertyQRCodeOptionsDescription)]
        public DesignQRCodeOptions QRCodeOptions
        {
            get
            {
                return new DesignQRCodeOptions(_barcodeComponent.QRCodeConnection,
                                               _barcodeComponent.QRCodeConnectionNumber,
                                               _barcodeComponent.QRCodeVersion,
                                               _barcodeComponent.QRCodeErrorLevel,
                                               _barcodeComponent.QRCodeMask,
                                               _barcodeComponent.QRCodeModel,
                                               _barcodeComponent.QRCodeEncodingCodePage);
            }
            // Under GS1QRCode, a request with connection on, or with any model other than Model2,
            // is overridden: the model becomes Model2, connection is turned off, and the requested
            // version is dropped in favour of the current one. The connection number is forced to
            // 0 under GS1QRCode in every case. Example: Model1, connection on, version 5, number
            // 3, with a current version of 10, is stored as Model2, off, 10, 0.
            set
            {
                var model = value.Model;
                var connection = value.Connection;
                var version = value.Version;
                var connectionNumber = value.ConnectionNumber;

                if (_barcodeComponent.Symbology == BarCodeStyle.GS1QRCode)
                {
                    if (value.Connection || value.Model != Model.Model2)
                    {
                        model = Model.Model2;
                        connection = false;
                        version = _barcodeComponent.QRCodeVersion;
                    }
                    connectionNumber = 0;
                }

                // Validation runs on the adjusted values: the version against the model and the
                // connection number against the connection flag. Both checks run before any QR
                // field is written.
                _barcodeComponent.ValidateQRCodeVersion(version, model);
                _barcodeComponent.ValidateQRCodeConnectionNumber(connectionNumber, connection);
                // The model is written before the version, so the stored model matches the one the
                // version was checked against. Mask, error level and encoding are taken from the
                // request unchanged.
                _barcodeComponent.QRCodeModel = model;
                _barcodeComponent.QRCodeMask = value.Mask;
                _barcodeComponent.QRCodeVersion = version;
                _barcodeComponent.QRCodeConnection = connection;
                _barcodeComponent.QRCodeConnectionNumber = connectionNumber;
                _barcodeComponent.QRCodeErrorLevel = value.ErrorLevel;
                _barcodeComponent.QRCodeEncodingCodePage = value.Encoding;
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyMicroQRCodeOptions, ResourceKey.BarcodePropertyMicroQRCodeOptionsDescription)]
        public DesignMicroQRCodeOptions MicroQRCodeOptions
        {
            get
            {
                return new DesignMicroQRCodeOptions(_barcodeComponent.MicroQRCodeVersion,
                                               _barcodeComponent.MicroQRCodeErrorLevel,
                                               _barcodeComponent.MicroQRCodeMask,
                                               _barcodeComponent.MicroQRCodeEncodingCodePage);
            }
            // The four Micro QR values are assigned as given, with no validation step in this
            // setter.
            set
            {
                _barcodeComponent.MicroQRCodeMask = value.Mask;
                _barcodeComponent.MicroQRCodeVersion = value.Version;
                _barcodeComponent.MicroQRCodeErrorLevel = value.ErrorLevel;
                _barcodeComponent.MicroQRCodeEncodingCodePage = value.Encoding;
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyEan128Fnc1Options, ResourceKey.BarcodePropertyEan128Fnc1OptionsDescription)]
        public DesignEan128Fnc1Options Ean128Fnc1Options
        {
            get
            {
                return new DesignEan128Fnc1Options(_barcodeComponent.Ean128Fnc1Dpi,
                                                   _barcodeComponent.Ean128Fnc1ModuleSize,
                                                   _barcodeComponent.Ean128Fnc1BarAdjust);
            }
            // The dpi, module size and bar adjustment are copied straight through to the
            // component.
            set
            {
                _barcodeComponent.Ean128Fnc1Dpi = value.Dpi;
                _barcodeComponent.Ean128Fnc1ModuleSize = value.ModuleSize;
                _barcodeComponent.Ean128Fnc1BarAdjust = value.BarAdjust;
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyCode49Options, ResourceKey.BarcodePropertyCode49OptionsDescription)]
        public DesignCode49Options Code49Options
        {
            get
            {
                return new DesignCode49Options(_barcodeComponent.Code49Grouping,
                                               _barcodeComponent.Code49GroupNumber);
            }
            // The group number is validated against the grouping flag before either of them is
            // stored.
            set
            {
                _barcodeComponent.ValidateCode49GroupNumber(value.GroupNumber, value.Grouping);
                _barcodeComponent.Code49Grouping = value.Grouping;
                _barcodeComponent.Code49GroupNumber = value.GroupNumber;
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyDataMatrixOptions, ResourceKey.BarcodePropertyDataMatrixOptionsDescription)]
        public DesignDataMatrixOptions DataMatrixOptions
        {
            get
            {
                return new DesignDataMatrixOptions(_barcodeComponent.DataMatrixEcc000_140SymbolSize,
                                                   _barcodeComponent.DataMatrixEcc200EncodingMode,
                                                   _barcodeComponent.DataMatrixEcc200SymbolSize,
                                                   _barcodeComponent.DataMatrixEccMode,
                                                   _barcodeComponent.DataMatrixFileIdentifier,
                                                   _barcodeComponent.DataMatrixStructureNumber,
                                                   _barcodeComponent.DataMatrixStructuredAppend,
                                                   _barcodeComponent.DataMatrixEncodingCodePage);
            }
            // The file identifier and structure number are validated first. The remaining eight
            // DataMatrix settings are then copied unchecked.
            set
            {
                _barcodeComponent.ValidateDataMatrixFileIdentifier(value.FileIdentifier);
                _barcodeComponent.ValidateDataMatrixStructureNumber(value.StructureNumber);
                _barcodeComponent.DataMatrixStructureNumber = value.StructureNumber;
                _barcodeComponent.DataMatrixStructuredAppend = value.StructuredAppend;
                _barcodeComponent.DataMatrixFileIdentifier = value.FileIdentifier;
                _barcodeComponent.DataMatrixEcc000_140SymbolSize = value.Ecc000_140SymbolSize;
                _barcodeComponent.DataMatrixEcc200EncodingMode = value.Ecc200EncodingMode;
                _barcodeComponent.DataMatrixEcc200SymbolSize = value.Ecc200SymbolSize;
                _barcodeComponent.DataMatrixEccMode = value.EccMode;
                _barcodeComponent.DataMatrixEncodingCodePage = value.Encoding;
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyMicroPDF417Options, ResourceKey.BarcodePropertyMicroPDF417OptionsDescription)]
        public DesignMicroPdf417Options MicroPDF417Options
        {
            get
            {
                return new DesignMicroPdf417Options(_barcodeComponent.MicroPDF417CompactionMode,
                                                    _barcodeComponent.MicroPDF417Version,
                                                    _barcodeComponent.MicroPDF417SegmentIndex,
                                                    _barcodeComponent.MicroPDF417SegmentCount,
                                                    _barcodeComponent.MicroPDF417FileID);
            }
            // The five MicroPDF417 values are stored without validation in this setter.
            set
            {
                _barcodeComponent.MicroPDF417CompactionMode = value.CompactionMode;
                _barcodeComponent.MicroPDF417Version = value.Version;
                _barcodeComponent.MicroPDF417SegmentIndex = value.SegmentIndex;
                _barcodeComponent.MicroPDF417SegmentCount = value.SegmentCount;
                _barcodeComponent.MicroPDF417FileID = value.FileID;
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyGS1CompositeOptions, ResourceKey.BarcodePropertyGS1CompositeOptionsDescription)]
        public DesignGS1CompositeOptions GS1CompositeOptions
        {
            get
            {
                return new DesignGS1CompositeOptions(_barcodeComponent.GS1CompositeType,
                                                     _barcodeComponent.GS1CompositeValue);
            }
            // The composite type and value are copied as a pair.
            set
            {
                _barcodeComponent.GS1CompositeType = value.Type;
                _barcodeComponent.GS1CompositeValue = value.Value;
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.BarcodePropertyMaxiCodeOptions, ResourceKey.BarcodePropertyMaxiCodeOptionsDescription)]
        public DesignMaxiCodeOptions MaxiCodeOptions
        {
            get
            {
                return new DesignMaxiCodeOptions(_barcodeComponent.MaxiCodeMode);
            }
            // Only the mode is carried between the options object and the component.
            set
            {
                _barcodeComponent.MaxiCodeMode = value.Mode;
            }
        }

        #endregion

        #region IValidateable Members

        /// <summary>
        /// Always returns an empty array, so a barcode never adds entries to report validation.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            return new ValidationEntry[] { };
        }

        #endregion

        #region IFontStyleDesigner Members

        /// <summary>
        /// Plain storage for the IFontStyleDesigner contract. Null is the initial value of
        /// FontStyleChanged.
        /// </summary>
        public bool? FontStyleChanged { get; set; }
        public bool FontStyleResult { get; set; }

        #endregion

        #region Inner Classes

        /// <summary>
        /// Paints the barcode preview over the item. Its MovableBehavior lets the item be dragged,
        /// and its UI context selects the barcode command set.
        /// </summary>
        internal sealed class BarcodeBodyGlyph : ControlBodyGlyph
        {
            private readonly BarcodeDesigner _designer;

            public BarcodeBodyGlyph(BehaviorService behaviorService, BarcodeDesigner designer) : base(behaviorService,
                                                                                                    designer,
                                                                                                    new MovableBehavior(designer))
            {
                _designer = designer;
            }

            public override Guid UIContext
            {
                get { return CommandConstants.BarcodeUIContext; }
            }

            private BarcodeDesigner Designer
            {
                get { return _designer; }
            }

            /// <summary>
            /// The base paint runs first, and selection-only passes stop there. Otherwise the clip
            /// area is filled white and the preview is scaled into the clip rectangle. The graphics
            /// state is saved before the clip is narrowed and restored in the finally block, so the
            /// narrowed clip does not reach the border drawing. Borders are drawn last so they sit
            /// on top of the preview.
            /// </summary>
            public override void Paint(PaintEventArgs pe)
            {
                base.Paint(pe);

                if (PaintSelectionOnly(pe)) return;

                using (var backgroundBrush = GetBackgroundBrush())
                {
                    pe.Graphics.FillRectangle(backgroundBrush, pe.ClipRectangle);
                    var oldState = pe.Graphics.Save();

                    try
                    {
                        var barcodeImage = Designer.BarcodeImage;
                        if (barcodeImage != null)
                        {
                            pe.Graphics.SetClip(pe.ClipRectangle, CombineMode.Intersect);
                            pe.Graphics.DrawImage(barcodeImage, pe.ClipRectangle);
                        }
                    }
                    finally
                    {
                        pe.Graphics.Restore(oldState);
                    }

                    Utils.RenderBorders(pe.Graphics, Designer);
                }
            }

            /// <summary>
            /// Returns a new brush on each call. The caller owns it and disposes it through its
            /// using block.
            /// </summary>
            private static Brush GetBackgroundBrush()
            {
                return new SolidBrush(Color.White);
            }
        }

        /// <summary>
        /// Builds the smart-panel items for the barcode from the designer's shadow properties.
        /// </summary>
        private sealed class BarcodeActionList : FormatActionList
        {
            private readonly BarcodeComponent _component;
            private readonly BarcodeDesigner _designer;

            /// <summary>
            /// Throws when the designer's BarcodeComponent is null, which happens if the list is
            /// built before Initialize creates the wrapper.
            /// </summary>
            public BarcodeActionList(BarcodeDesigner designer) : base(designer.Component)
            {
                _designer = designer;
                _component = _designer._barcodeComponent;

                if (_component == null)
                {
                    throw new ArgumentException("designer");
                }
            }

            /// <summary>
            /// The Appearance and Data headers come first. A shadow property is added only when it
            /// belongs to BarcodeComponent, BarcodeDesigner or CustomReportItem. An item edits the
            /// designer when its descriptor belongs to BarcodeDesigner, and the BarcodeComponent in
            /// every other case, including CustomReportItem properties. InferCommandItems then adds
            /// further items from this list.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var items = new DesignerActionItemCollection();
                items.Add(new DesignerActionHeaderItem("Appearance"));
                items.Add(new DesignerActionHeaderItem("Data"));
                foreach (PropertyDescriptor property in _designer.ShadowProperties.PropertyDescriptors)
                {
                    if (IsDesignerProperty(property, typeof(BarcodeComponent)) || IsDesignerProperty(property, typeof(BarcodeDesigner)) || IsDesignerProperty(property, typeof(CustomReportItem)))
                    {
                        items.Add(new
                                      DesignerActionPropertyItem(property,
                                                                 property.ComponentType ==
                                                                 typeof(BarcodeDesigner)
                                                                     ? (IComponent)_designer
                                                                     : _component));
                    }
                }

                InferCommandItems(this, items);

                return items;
            }

            /// <summary>
            /// Opens the expression editor seeded with the current Value converted to a string.
            /// Only an OK result writes the new value, through SetShadowProperty so that it follows
            /// the designer's property path. Any other result leaves Value untouched. The command
            /// reports NoError either way.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 298)]
            private CommandStatus OnExpressionEdit(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                ISite site = _designer.Component.Site;
                var host = site.GetService<IDesignerHost>();
                var service = site.GetService<IUIService>();
                var form = new ExpressionForm(host) { Expression = (string)_designer.Value };
                if (service.ShowDialog(form) == DialogResult.OK)
                {
                    _designer.SetShadowProperty("Value", ExpressionInfo.FromString(form.Expression));
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Acts only for command IDs 397 and 28, read from the current execution context. It
            /// shows the designer action UI for the component when the component has a site;
            /// otherwise it does nothing and still returns NoError.
            /// </summary>
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
            private CommandStatus OnReportProperties(ICollection paramsIn, out ICollection paramsOut)
            {
                CommandID commandId = PeekExecutionContext() as CommandID;
                paramsOut = null;
                if (commandId.ID == 397 || commandId.ID == 28)
                {
                    if (Component != null && Component.Site != null)
                    {
                        var uiService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                        uiService.ShowUI(Component);
                    }
                }

                return CommandStatus.NoError;
            }
        }
        #endregion
    }
}
