/*
 * Provides the design-time surface for a barcode report item. Initialize wraps the
 * CustomReportItem in a BarcodeComponent, and the shadow properties below expose that component's
 * settings under the Appearance and Data categories. A nested body glyph draws the preview by
 * asking the designer for BarcodeImage, a metafile cached per unzoomed size and rendered through
 * DesignerHelper; OnComponentChanged and OnResize drop that cache so the next paint rebuilds it. A
 * nested action list turns the shadow properties into smart-panel items and handles the
 * expression-editor and report-properties commands. Option setters such as QRCodeOptions validate
 * and normalize their input before writing it to the component.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions.Data.PropertyEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Extensions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.Enterprise.Data.Expressions;
using DesignerHelper = GrapeCity.QuaveRen.Rendering.Components.Barcode.DesignerHelper;
using CustomReportItem = GrapeCity.QuaveRen.PageReportModel.CustomReportItem;
using IUIService = System.Windows.Forms.Design.IUIService;
using ResourceKey = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode
{
  /// <summary>
  /// Designer for barcode report items, kept out of the toolbox and shown under the display name
  /// Barcode.
  /// </summary>
  [GuidAttribute("7091AB59-DDA5-4173-99C8-BAA5F3E7F7AD")]
  [ToolboxItem(false)]
  [System.ComponentModel.DisplayName("Barcode")]
  [ToolboxBitmap(typeof(GrapeCity.QuaveRen.Design.Resources.Toolbox.ToolboxResources), "barcode.bmp")]
  public sealed class BarcodeDesigner : ReportItemDesigner, IValidateable, IFontStyleDesigner,
    IWizardProvider
  {
    /// <summary>
    /// Style properties this designer exposes, returned by StyleProperties; one array is shared by
    /// every instance.
    /// </summary>
    private static readonly Styles[] StylesArray = new[]
    {
      Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth, Styles.BackgroundColor, Styles.Color, Styles.Padding,
      Styles.Font, Styles.TextAlign, Styles.TextDecoration, Styles.Format
    };

    public BarcodeDesigner()
    {
    }

    /// <summary>
    /// Registers, once per type, the size a new barcode gets on the design surface: 4cm by 1.5cm
    /// when the culture service reports metric units, otherwise 1.5in by 0.5in. If no
    /// DesignerCultureService is registered, no preferred size is added.
    /// </summary>
    static BarcodeDesigner()
    {
      if (GlobalServices.Instance.GetService(
        typeof(DesignerCultureService)) is DesignerCultureService localService)
      {
        localService.AddPreferableComponentSize(typeof(BarcodeDesigner),
          localService.IsMetric
            ? new DesignSize((Length)"4cm", (Length)"1.5cm")
            : new DesignSize((Length)"1.5in", (Length)"0.5in"));
      }
    }

    /// <summary>
    /// Initializes the designer with the specified component.
    /// </summary>
    public override void Initialize(IComponent component)
    {
      base.Initialize(component);

      // Sets the accessible name of the control.
      AccessibleName = component.Site.Name;
      // The BarcodeComponent must exist before the action list is built, because the
      // BarcodeActionList constructor throws when the designer has no barcode component.
      _barcodeComponent = new BarcodeComponent(component as CustomReportItem);
      ActionLists.Add(new BarcodeActionList(this));
    }

    /// <summary>
    /// Gets the barcode report item that the designer is managing.
    /// </summary>
    public new CustomReportItem Component => base.Component as CustomReportItem;

    /// <summary>
    /// Wrapper created in Initialize; it is null before Initialize runs.
    /// </summary>
    internal BarcodeComponent BarcodeComponent => _barcodeComponent;

    internal new CustomReportItem ReportItem => base.ReportItem as CustomReportItem;

    /// <summary>
    /// Preview of the barcode as a metafile, rebuilt only when the cache is empty or its size no
    /// longer matches the item.
    /// </summary>
    private Image BarcodeImage
    {
      get
      {
        // Width and Height are zoomed pixels; dividing by the scaling factor and truncating gives
        // the unzoomed size the cache is keyed on. For example, a 300 by 120 item at a factor of
        // 1.5 needs a 200 by 80 image.
        float zoomFactor = ConversionService.ScalingFactor;
        // A zero-sized item has nothing to draw, so null is returned and the glyph skips the
        // image.
        if (Width == 0 || Height == 0)
          return null;

        int width = (int)(Width / zoomFactor);
        int height = (int)(Height / zoomFactor);
        // Reuse the cached metafile while its size still matches; OnResize and OnComponentChanged
        // clear it when it must be redrawn.
        if (_barcodeImage != null && (width == _barcodeImage.Width && height == _barcodeImage.Height))
          return _barcodeImage;

        // A metafile needs a reference device context, so the screen's DC is borrowed and released
        // as soon as the metafile, sized in pixels to the unzoomed bounds, has been created.
        using (var screenGraphics = Graphics.FromHwnd(IntPtr.Zero))
        {
          var m_hDC = screenGraphics.GetHdc();
          var rect = new Rectangle(0, 0, width, height);
          _barcodeImage = new Metafile(m_hDC, rect, MetafileFrameUnit.Pixel);
          screenGraphics.ReleaseHdc(m_hDC);
        }

        using var metafileGraphics = Graphics.FromImage(_barcodeImage);
        string data;
        // Render draws the barcode at the component's width and height in twips and may hand back
        // text through data instead of a usable drawing.
        DesignerHelper.Render(metafileGraphics,
          new SizeF(_barcodeComponent.Width.ToTwips(), _barcodeComponent.Height.ToTwips()), out data);
        if (!string.IsNullOrEmpty(data))
        {
          // When text comes back, whatever Render drew is cleared to white and the text is written
          // in the designer's font across the whole image.
          metafileGraphics.Clear(Color.White);
          var rectangle2 = new RectangleF(0, 0, width, height);
          metafileGraphics.DrawString(data, Font, Brushes.Black, rectangle2);
        }

        return _barcodeImage;
      }
    }

    /// <summary>
    /// Keeps the cached preview in step with edits, whether they come through the report item, a
    /// style designer or the barcode component.
    /// </summary>
    protected override void OnComponentChanged(object sender,
      ComponentChangedEventArgs e)
    {
      // Changes to the report item or to a component this designer treats as its style drop the
      // image and record that style changed; no repaint is requested on this path.
      if (e != null && (e.Component == Component || IsComponentStyleDesigner(e.Component)))
      {
        _barcodeImage = null;
        _styleChanged = true;
      }
      else if (e != null && e.Component == _barcodeComponent)
      {
        // Edits made through the barcode component drop the image and invalidate the behavior
        // service so the glyph repaints with the new settings.
        _barcodeImage = null;
        BehaviorService.Invalidate();
      }

      base.OnComponentChanged(sender, e);
    }

    protected override void OnResize(EventArgs e)
    {
      // Same unzoomed size computation as BarcodeImage, so the comparison below matches the cache
      // key exactly.
      float zoomFactor = ConversionService.ScalingFactor;
      int width = (int)(Width / zoomFactor);
      int height = (int)(Height / zoomFactor);
      // Only a real size change drops the image; a resize that truncates to the same unzoomed size
      // keeps the cached one.
      if (_barcodeImage != null)
        if (width != _barcodeImage.Width || height != _barcodeImage.Height)
          _barcodeImage = null;

      base.OnResize(e);
    }

    private DesignerHelper DesignerHelper
    {
      get
      {
        // Built on first use from the report item and the site's expression evaluator service,
        // which is null if the site does not provide one.
        if (_designerHelper == null)
        {
          var srvExpr = Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
          _designerHelper = new DesignerHelper(ReportItem, srvExpr);
        }

        return _designerHelper;
      }
    }

    /// <summary>
    /// Supplies the smart-panel wizard, starting at the barcode home page.
    /// </summary>
    public IWizardNavigator CreateWizard()
    {
      return BarcodeSmartPanelBuilder.CreateHomePageWizard(this);
    }

    public override void CopyReportItemProperties(ReportItem fromItem)
    {
      var item = fromItem as CustomReportItem;
      // Does nothing unless both this designer's component and the source item are custom report
      // items.
      if (Component == null || item == null) return;
      Component.Type = item.Type;
      Component.AltReportItem = item.AltReportItem;
      Component.Custom = item.Custom;
      Component.CustomData = item.CustomData;
      // CustomProperties are appended rather than replaced, so entries already on this item stay
      // beside the copied ones; every other member is assigned outright.
      Component.CustomProperties.AddRange(item.CustomProperties);
      Component.InnerXml = item.InnerXml;
    }

    /// <summary>
    /// Paints the barcode body on the design surface and lets the item be moved through a
    /// MovableBehavior tied to the designer.
    /// </summary>
    internal sealed class BarcodeBodyGlyph : ControlBodyGlyph
    {
      private readonly BarcodeDesigner _designer;

      public BarcodeBodyGlyph(BehaviorService behaviorService, BarcodeDesigner designer)
        : base(behaviorService, designer, new MovableBehavior(designer))
      {
        _designer = designer;
      }

      public override Guid UIContext => CommandConstants.BarcodeUIContext;

      private BarcodeDesigner Designer => _designer;

      public override void Paint(PaintEventArgs pe)
      {
        base.Paint(pe);
        // When only the selection needs repainting, the body is left as the base class drew it.
        if (PaintSelectionOnly(pe)) return;
        using Brush backgroundBrush = GetBackgroundBrush();
        // The clip area is filled white first, so a null preview still shows a blank white body.
        pe.Graphics.FillRectangle(backgroundBrush, pe.ClipRectangle);

        // The state is saved so the clip set for the image does not carry into border rendering;
        // the finally block restores it even if building the image throws.
        GraphicsState state = pe.Graphics.Save();
        try
        {
          Image imageBarcode = Designer.BarcodeImage;
          if (imageBarcode != null)
          {
            pe.Graphics.SetClip(pe.ClipRectangle, CombineMode.Intersect);
            // The cached image is scaled to fill the clip rectangle rather than the full item
            // bounds.
            pe.Graphics.DrawImage(imageBarcode, pe.ClipRectangle);
          }
        }
        finally
        {
          pe.Graphics.Restore(state);
        }

        // Borders are drawn last, on top of the background and the preview.
        Utils.RenderBorders(pe.Graphics, Designer);
      }

      private static Brush GetBackgroundBrush()
      {
        // A new brush is returned on each call; the caller disposes it after filling.
        return new SolidBrush(Color.White);
      }
    }

    /// <summary>
    /// Contains one or more action items for the component, and methods to sort and add them to the collection.
    /// </summary>
    private sealed class BarcodeActionList : FormatActionList
    {
      /// <summary>
      /// Same instance as the designer's _barcodeComponent, captured when the list is built.
      /// </summary>
      private readonly BarcodeComponent _component;
      private readonly BarcodeDesigner _designer;

      /// <summary>
      /// Initializes the action list from the specified controlDesigner.
      /// </summary>
      public BarcodeActionList(BarcodeDesigner designer) : base(designer.Component)
      {
        _designer = designer;
        _component = _designer._barcodeComponent;
        // Fails fast if the list is created before Initialize has made the barcode component.
        if (_component == null) throw new ArgumentException("designer");
      }

      /// <summary>
      /// Returns the collection of action items associated with the component.
      /// </summary>
      public override DesignerActionItemCollection GetSortedActionItems()
      {
        DesignerActionItemCollection items = new DesignerActionItemCollection();

        // The two headers match the Category values used on the shadow properties below.
        items.Add(new DesignerActionHeaderItem("Appearance"));
        items.Add(new DesignerActionHeaderItem("Data"));

        // Only shadow properties declared on the barcode component, this designer or the custom
        // report item become items; those declared on the designer are edited on the designer,
        // every other one on the barcode component.
        foreach (PropertyDescriptor property in _designer.ShadowProperties.PropertyDescriptors)
        {
          if (IsDesignerProperty(property, typeof(BarcodeComponent))
            || IsDesignerProperty(property, typeof(BarcodeDesigner))
            || IsDesignerProperty(property, typeof(CustomReportItem)))
          {
            items.Add(new DesignerActionPropertyItem(property,
              property.ComponentType == typeof(BarcodeDesigner) ? _designer : (IComponent)_component));
          }
        }

        // Command items inferred for this list are added after the property items.
        InferCommandItems(this, items);
        return items;
      }

      [UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 298)]
      private CommandStatus OnExpressionEdit(ICollection paramsIn, out ICollection paramsOut)
      {
        // Output parameters are not used by this command.
        paramsOut = null;
        ISite site = _designer.Component.Site;
        IDesignerHost dh = site.GetService<IDesignerHost>();
        IUIService uiservice = site.GetService<IUIService>();

        // The editor opens with the current Value; only on OK is the new text parsed with
        // ExpressionInfo.FromString and written through SetShadowProperty, so cancelling leaves
        // Value unchanged.
        ExpressionForm dlg = new ExpressionForm(dh);
        dlg.Expression = (string)_designer.Value;
        if (uiservice.ShowDialog(dlg) == DialogResult.OK)
          _designer.SetShadowProperty("Value", ExpressionInfo.FromString(dlg.Expression));

        return CommandStatus.NoError;
      }

      [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
      private CommandStatus OnReportProperties(ICollection paramsIn, out ICollection paramsOut)
      {
        // The command ID comes from the execution context because this handler checks which ID
        // invoked it; 397, the ID in its attribute, and 28 both open the action UI.
        CommandID id = PeekExecutionContext() as CommandID;

        paramsOut = null;
        if (id.ID is 397 or 28)
        {
          // Without a site there is no service to ask, so nothing is shown.
          if (Component?.Site != null)
          {
            (Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService).ShowUI(Component);
          }
        }

        return CommandStatus.NoError;
      }
    }
    #region ShadowProperties

    [ShadowProperty(ResourceKey.BarcodePropertySymbology, ResourceKey.BarcodePropertySymbologyDescription)]
    [Category("Data")]
    [DefaultValue(BarCodeStyle.Ansi39)]
    [RefreshProperties(RefreshProperties.All)]
    internal BarCodeStyle Symbology
    {
      get => _barcodeComponent.Symbology;
      set
      {
        // Switching to GS1QRCode reassigns QRCodeOptions to its own current value, which runs that
        // setter's GS1 rules and rewrites the stored QR settings to Model 2 with no connection.
        _barcodeComponent.Symbology = value;
        // Renvozoate
        if (value == BarCodeStyle.GS1QRCode)
          QRCodeOptions = QRCodeOptions;
      }
    }

    /// <summary>
    /// This and the simple shadow properties that follow read and write the barcode component
    /// directly; DefaultValue gives the value the property grid treats as unchanged.
    /// </summary>
    [ShadowProperty(ResourceKey.PropertyDataElementStyle, ResourceKey.PropertyDataElementStyleDescription)]
    [Category("Data")]
    [DefaultValue(DataElementStyle.Auto)]
    internal DataElementStyle DataElementStyle
    {
      get => _barcodeComponent.DataElementStyle;
      set => _barcodeComponent.DataElementStyle = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyCaptionGrouping, ResourceKey.BarcodePropertyCaptionGroupingDescription)]
    [Category("Appearance")]
    [DefaultValue(true)]
    internal bool CaptionGrouping
    {
      get => _barcodeComponent.CaptionGrouping;
      set => _barcodeComponent.CaptionGrouping = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyCaptionLocation, ResourceKey.BarcodePropertyCaptionLocationDescription)]
    [Category("Appearance")]
    [DefaultValue(BarCodeCaptionPosition.None)]
    internal BarCodeCaptionPosition CaptionLocation
    {
      get => _barcodeComponent.CaptionLocation;
      set => _barcodeComponent.CaptionLocation = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyRotation, ResourceKey.BarcodePropertyRotationDescription)]
    [Category("Appearance")]
    [DefaultValue(Rotation.None)]
    internal Rotation Rotation
    {
      get => _barcodeComponent.Rotation;
      set => _barcodeComponent.Rotation = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyCheckSum, ResourceKey.BarcodePropertyCheckSumDescription)]
    [Category("Data")]
    [DefaultValue(true)]
    internal bool CheckSum
    {
      get => _barcodeComponent.CheckSum;
      set => _barcodeComponent.CheckSum = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyBarHeight, ResourceKey.BarcodePropertyBarHeightDescription)]
    [Category("Appearance")]
    internal Length BarHeight
    {
      get => _barcodeComponent.BarHeight;
      set => _barcodeComponent.BarHeight = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyNarrowBarWidth, ResourceKey.BarcodePropertyNarrowBarWidthDescription)]
    [Category("Appearance")]
    internal Length NarrowBarWidth
    {
      get => _barcodeComponent.NarrowBarWidth;
      set => _barcodeComponent.NarrowBarWidth = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyValue, ResourceKey.BarcodePropertyValueDescription)]
    [Category("Data")]
    internal ExpressionInfo Value
    {
      // The barcode data as an expression; the expression-editor command writes it through
      // SetShadowProperty.
      get => _barcodeComponent.Value;
      set => _barcodeComponent.Value = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyInvalidBarcodeText,
      ResourceKey.BarcodePropertyInvalidBarcodeTextDescription)]
    [Category("Data")]
    internal ExpressionInfo InvalidBarcodeText
    {
      get => _barcodeComponent.InvalidBarcodeText;
      set => _barcodeComponent.InvalidBarcodeText = value;
    }


    [ShadowProperty(ResourceKey.BarcodePropertyNWRatio, ResourceKey.BarcodePropertyNWRatioDescription)]
    [Category("Appearance")]
    internal float NWRatio
    {
      get => _barcodeComponent.NWRatio;
      set => _barcodeComponent.NWRatio = value;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyQuietZone, ResourceKey.BarcodePropertyQuietZoneDescription)]
    [Category("Appearance")]
    public DesignQuietZone QuietZone
    {
      // Each get builds a fresh DesignQuietZone from the four component fields; edits reach the
      // component only when an object is assigned back, and the setter copies all four sides.
      get => new(_barcodeComponent.QuietZoneLeft, _barcodeComponent.QuietZoneRight,
        _barcodeComponent.QuietZoneTop, _barcodeComponent.QuietZoneBottom);
      set
      {
        _barcodeComponent.QuietZoneLeft = value.Left;
        _barcodeComponent.QuietZoneRight = value.Right;
        _barcodeComponent.QuietZoneTop = value.Top;
        _barcodeComponent.QuietZoneBottom = value.Bottom;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertyRssExpandedStackedOptions,
      ResourceKey.BarcodePropertyRssExpandedStackedOptionsDescription)]
    [Category("Appearance")]
    public DesignRssExpandedStackedOptions RssExpandedStacked
    {
      // Only the row count is stored on the component; the wrapper is rebuilt from it on every
      // get.
      get => new(_barcodeComponent.RssExpandedStackedRowCount);
      set => _barcodeComponent.RssExpandedStackedRowCount = value.RowCount;
    }

    [ShadowProperty(ResourceKey.BarcodePropertyPdf417Options, ResourceKey.BarcodePropertyPdf417OptionsDescription)]
    [Category("Appearance")]
    public DesignPdf417Options Pdf417Options
    {
      get => new(_barcodeComponent.Pdf417OptionsColumns, _barcodeComponent.Pdf417OptionsRows,
        _barcodeComponent.Pdf417OptionsErrorCorrectionLevel, _barcodeComponent.Pdf417OptionsType);
      set
      {
        // Both validators run before anything is written, so if either throws, none of the four
        // PDF417 fields has changed.
        _barcodeComponent.ValidatePdf417OptionsColumns(value.Columns);
        _barcodeComponent.ValidatePdf417OptionsRows(value.Rows);
        _barcodeComponent.Pdf417OptionsColumns = value.Columns;
        _barcodeComponent.Pdf417OptionsRows = value.Rows;
        _barcodeComponent.Pdf417OptionsErrorCorrectionLevel = value.ErrorCorrectionLevel;
        _barcodeComponent.Pdf417OptionsType = value.Type;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertySupplementOptions,
      ResourceKey.BarcodePropertySupplementOptionsDescription)]
    [Category("Appearance")]
    public DesignSupplementOptions SupplementOptions
    {
      get => new(_barcodeComponent.SupplementValue, _barcodeComponent.SupplementCaptionLocation,
        _barcodeComponent.SupplementBarHeight, _barcodeComponent.SupplementSpacing);
      set
      {
        _barcodeComponent.SupplementValue = value.Value;
        _barcodeComponent.SupplementCaptionLocation = value.CaptionLocation;
        _barcodeComponent.SupplementBarHeight = value.BarHeight;
        _barcodeComponent.SupplementSpacing = value.Spacing;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertyQRCodeOptions, ResourceKey.BarcodePropertyQRCodeOptionsDescription)]
    [Category("Appearance")]
    public DesignQRCodeOptions QRCodeOptions
    {
      get => new(_barcodeComponent.QRCodeConnection, _barcodeComponent.QRCodeConnectionNumber,
        _barcodeComponent.QRCodeVersion,
        _barcodeComponent.QRCodeErrorLevel, _barcodeComponent.QRCodeMask, _barcodeComponent.QRCodeModel,
        _barcodeComponent.QRCodeEncodingCodePage);
      set
      {
        // Starts from the requested values; they are rewritten below only when the symbology is
        // GS1QRCode.
        Model model = value.Model;
        bool connection = value.Connection;
        int version = value.Version;
        int connectionNumber = value.ConnectionNumber;

        // GS1 QRCode is using QR Code Model 2 only. Connection parameters ignored by the generator. 
        if (_barcodeComponent.Symbology == BarCodeStyle.GS1QRCode)
        {
          // If the value discordant the Model, Version and Connection, we will fix it.
          if (value.Connection || value.Model != Model.Model2)
          {
            // For example, a request for Model 1 with connection on and version 10 keeps the
            // component's current version and stores Model 2 with connection off; a request
            // already on Model 2 without connection keeps its requested version.
            version = _barcodeComponent.QRCodeVersion;
            connection = false;
            model = Model.Model2;
          }

          // The connection number is zeroed for every GS1 request, whatever the other values are.
          connectionNumber = 0;
        }

        // Validation uses the normalized model, version and connection and runs before any field
        // is written, so a throwing validator leaves all QR fields as they were.
        _barcodeComponent.ValidateQRCodeVersion(version, model);
        _barcodeComponent.ValidateQRCodeConnectionNumber(connectionNumber, connection);

        _barcodeComponent.QRCodeModel = model;
        _barcodeComponent.QRCodeMask = value.Mask;
        _barcodeComponent.QRCodeVersion = version;
        _barcodeComponent.QRCodeConnection = connection;
        _barcodeComponent.QRCodeConnectionNumber = connectionNumber;
        _barcodeComponent.QRCodeErrorLevel = value.ErrorLevel;
        _barcodeComponent.QRCodeEncodingCodePage = value.Encoding;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertyMicroQRCodeOptions,
      ResourceKey.BarcodePropertyMicroQRCodeOptionsDescription)]
    [Category("Appearance")]
    public DesignMicroQRCodeOptions MicroQRCodeOptions
    {
      get => new(_barcodeComponent.MicroQRCodeVersion, _barcodeComponent.MicroQRCodeErrorLevel,
        _barcodeComponent.MicroQRCodeMask, _barcodeComponent.MicroQRCodeEncodingCodePage);
      set
      {
        // The four Micro QR values are copied straight to the component.
        _barcodeComponent.MicroQRCodeMask = value.Mask;
        _barcodeComponent.MicroQRCodeVersion = value.Version;
        _barcodeComponent.MicroQRCodeErrorLevel = value.ErrorLevel;
        _barcodeComponent.MicroQRCodeEncodingCodePage = value.Encoding;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertyEan128Fnc1Options,
      ResourceKey.BarcodePropertyEan128Fnc1OptionsDescription)]
    [Category("Appearance")]
    public DesignEan128Fnc1Options Ean128Fnc1Options
    {
      get => new(_barcodeComponent.Ean128Fnc1Dpi, _barcodeComponent.Ean128Fnc1ModuleSize,
        _barcodeComponent.Ean128Fnc1BarAdjust);
      set
      {
        _barcodeComponent.Ean128Fnc1Dpi = value.Dpi;
        _barcodeComponent.Ean128Fnc1ModuleSize = value.ModuleSize;
        _barcodeComponent.Ean128Fnc1BarAdjust = value.BarAdjust;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertyCode49Options, ResourceKey.BarcodePropertyCode49OptionsDescription)]
    [Category("Appearance")]
    public DesignCode49Options Code49Options
    {
      get => new(_barcodeComponent.Code49Grouping, _barcodeComponent.Code49GroupNumber);
      set
      {
        // The group number is checked against the requested Grouping flag, not the stored one,
        // before either field is written.
        _barcodeComponent.ValidateCode49GroupNumber(value.GroupNumber, value.Grouping);
        _barcodeComponent.Code49Grouping = value.Grouping;
        _barcodeComponent.Code49GroupNumber = value.GroupNumber;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertyDataMatrixOptions,
      ResourceKey.BarcodePropertyDataMatrixOptionsDescription)]
    [Category("Appearance")]
    public DesignDataMatrixOptions DataMatrixOptions
    {
      get => new(_barcodeComponent.DataMatrixEcc000_140SymbolSize,
        _barcodeComponent.DataMatrixEcc200EncodingMode, _barcodeComponent.DataMatrixEcc200SymbolSize,
        _barcodeComponent.DataMatrixEccMode, _barcodeComponent.DataMatrixFileIdentifier,
        _barcodeComponent.DataMatrixStructureNumber, _barcodeComponent.DataMatrixStructuredAppend,
        _barcodeComponent.DataMatrixEncodingCodePage);
      set
      {
        // The file identifier and structure number are checked before any of the eight Data Matrix
        // fields is written.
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

    [ShadowProperty(ResourceKey.BarcodePropertyMicroPDF417Options,
      ResourceKey.BarcodePropertyMicroPDF417OptionsDescription)]
    [Category("Appearance")]
    public DesignMicroPdf417Options MicroPDF417Options
    {
      get => new(_barcodeComponent.MicroPDF417CompactionMode, _barcodeComponent.MicroPDF417Version,
        _barcodeComponent.MicroPDF417SegmentIndex, _barcodeComponent.MicroPDF417SegmentCount,
        _barcodeComponent.MicroPDF417FileID);
      set
      {
        // The five MicroPDF417 values are copied straight to the component.
        _barcodeComponent.MicroPDF417CompactionMode = value.CompactionMode;
        _barcodeComponent.MicroPDF417Version = value.Version;
        _barcodeComponent.MicroPDF417SegmentIndex = value.SegmentIndex;
        _barcodeComponent.MicroPDF417SegmentCount = value.SegmentCount;
        _barcodeComponent.MicroPDF417FileID = value.FileID;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertyGS1CompositeOptions,
      ResourceKey.BarcodePropertyGS1CompositeOptionsDescription)]
    [Category("Appearance")]
    public DesignGS1CompositeOptions GS1CompositeOptions
    {
      get => new(_barcodeComponent.GS1CompositeType, _barcodeComponent.GS1CompositeValue);
      set
      {
        // Type and value are stored together so the composite settings move as one unit.
        _barcodeComponent.GS1CompositeType = value.Type;
        _barcodeComponent.GS1CompositeValue = value.Value;
      }
    }

    [ShadowProperty(ResourceKey.BarcodePropertyMaxiCodeOptions,
      ResourceKey.BarcodePropertyMaxiCodeOptionsDescription)]
    [Category("Appearance")]
    public DesignMaxiCodeOptions MaxiCodeOptions
    {
      get => new(_barcodeComponent.MaxiCodeMode);
      set
      {
        // Only the mode is stored; the wrapper is rebuilt from it on every get.
        _barcodeComponent.MaxiCodeMode = value.Mode;
      }
    }

    #endregion
    #region IValidateable

    /// <summary>
    /// Reports nothing for a barcode: the result is always an empty array.
    /// </summary>
    public ValidationEntry[] Validate(ValidationContext context)
    {
      return new ValidationEntry[] { };
    }

    #endregion IValidateable

    #region IFontStyleDesigner Members

    /// <summary>
    /// IFontStyleDesigner state; this class only stores these values and reads neither.
    /// </summary>
    public bool? FontStyleChanged { get; set; }

    public bool FontStyleResult { get; set; }

    #endregion

    /// <summary>
    /// Created on first access and reused for the designer's lifetime.
    /// </summary>
    public override Glyph ControlGlyph =>
      _controlGlyph ?? (_controlGlyph = new BarcodeBodyGlyph(BehaviorService, this));

    /// <summary>
    /// Returns the shared static array, so callers see the same instance each time.
    /// </summary>
    public override Styles[] StyleProperties => StylesArray;

    /// <summary>
    /// Created in Initialize from the custom report item; the shadow properties and the action list
    /// read and write through it.
    /// </summary>
    private BarcodeComponent _barcodeComponent;
    private BarcodeBodyGlyph _controlGlyph;
    /// <summary>
    /// Built lazily by the DesignerHelper property.
    /// </summary>
    private DesignerHelper _designerHelper;
    /// <summary>
    /// Cached preview metafile; null means it is rebuilt on the next paint.
    /// </summary>
    private Image _barcodeImage;
  }
}
