/*
 * Builds the preview step of a chart wizard panel: a palette editor, a set of link labels that
 * jump to parts of the chart, and a picture box showing a bitmap render of the design-time chart.
 * DoLayout stacks the controls vertically and caches the result in _cachedSize until the next
 * OnLayout clears it. The links depend on the selected plot's chart type and encodings, so they
 * are disposed and rebuilt when the wizard step changes or the designer action UI is shown or
 * hidden. Clicking a link selects the matching chart item and reopens the smart panel in wizard
 * mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel.DV;
using BorderStyle = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.BorderStyle;
using DesignerResources = GrapeCity.QuaveRen.Design.Resources.DvChartSmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
  internal class ChartWizardPreviewPage : ChartPageBase, IChartWizardPage
  {
    private ControlGroupHeadingLabel _paletteLabel;
    private TypedValueEditor _typedValuePalette;
    private ControlGroupHeadingLabel _customizationLabel;
    private FlowLayoutPanel _buttonsPanel;
    private PictureBox _previewBox;

    /// <summary>
    /// Set only at the end of InitializeComponent; DoLayout and RefreshPreview do nothing until
    /// then, since layout events can arrive before the controls exist.
    /// </summary>
    private bool _isInitialized;
    private DesignerActionUIService _designerActionUiService;
    /// <summary>
    /// Resolved from ServiceProvider on first use and then reused for subscribing and
    /// unsubscribing.
    /// </summary>
    private DesignerActionUIService DesignerActionUiService => _designerActionUiService ??= ServiceProvider.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;

    /// <summary>
    /// returns <c>true</c> if the flat designer has been opened
    /// </summary>
    private bool IsFlatDesigner => ServiceProvider.GetService(typeof(IUIService)) as IUIService is FlatDesigner;

    /// <summary>
    /// Applied on all four sides inside the links panel.
    /// </summary>
    private const int ButtonsPadding = 8;
    /// <summary>
    /// Size.Empty means the layout must be recomputed; OnLayout resets it before each DoLayout.
    /// </summary>
    private Size _cachedSize = Size.Empty;
    /// <summary>
    /// AffectedProperty of the latest layout event; RefreshPreview renders only when it is
    /// "Bounds", so layout passes caused by other properties keep the current image.
    /// </summary>
    private string _currentAffectedProperty = string.Empty;

    public ChartWizardPreviewPage(ChartWizardContext context) :
      base(context.ChartDesigner, "ChartWizard_PreviewPanel")
    {
      InitializeComponent();
    }

    /// <summary>
    /// Subscribes to UI state and palette changes, then creates and adds the controls while layout
    /// is suspended. The links are built inside the same suspension, before _isInitialized is set,
    /// so no preview is rendered yet.
    /// </summary>
    private void InitializeComponent()
    {
      DesignerActionUiService.DesignerActionUIStateChange += OnDesignerActionUiStateChange;

      var paletteProperty = ComponentProperty.Create(Chart, "Palette");
      _typedValuePalette = new TypedValueEditor(
        ServiceProvider, LayoutStyle.NoLabel, string.Empty, paletteProperty);
      _typedValuePalette.ValueChanged += OnChangedPalette;

      _paletteLabel =
        new ControlGroupHeadingLabel(ServiceProvider) { Text = DesignerResources.ChartWizardChartPaletteGroupLabel };
      _customizationLabel =
        new ControlGroupHeadingLabel(ServiceProvider) { Text = DesignerResources.ChartWizardAdvancedGroupLabel };

      using (new SuspendLayoutTransaction(this))
      {
        Controls.Clear();
        _buttonsPanel = new FlowLayoutPanel()
        {
          AutoSize = false,
          Dock = DockStyle.Fill,
          FlowDirection = FlowDirection.TopDown,
          Padding = new Padding(ButtonsPadding),
          Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
          Width = ClientSize.Width
        };
        _previewBox = new PictureBox { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Dock = DockStyle.Fill, TabStop = false, Width = ClientSize.Width };

        Controls.Add(_paletteLabel);
        Controls.Add(_typedValuePalette);
        Controls.Add(_customizationLabel);
        Controls.Add(_buttonsPanel);
        Controls.Add(_previewBox);

        InitializeLinks();
      }

      _isInitialized = true;
    }

    /// <summary>
    /// IChartWizardPage implementation.
    /// </summary>
    public void SelectedStepChanging(DesignerActionPage oldPage, bool stepBack)
    {
      // Leaving the data fields list page first commits its edits, so the rebuilt links see the
      // new encodings.
      switch (oldPage)
      {
        case ChartWizardDataFieldsListPage listFieldsPage:
          listFieldsPage.ApplyProperties();
          break;
      }

      RefreshUIControls();
    }

    /// <summary>
    /// PlotArea and Header links come first for every chart. Radar adds only YAxis; Pie, Scatter
    /// and Funnel add no axis link; other types add XAxis and YAxis. Plot and Footer links come
    /// last.
    /// </summary>
    private void InitializeLinks()
    {
      // Returns when called before the panel exists.
      if (_buttonsPanel is null)
        return;

      _buttonsPanel.Controls.Add(CreateLink("PlotArea", DesignerResources.CharWizardPreviewAreaLink));

      _buttonsPanel.Controls.Add(CreateLink("Header", DesignerResources.CharWizardPreviewHeaderLink));

      if (ChartDesigner.SelectedPlot.Component.PlotChartType == PlotChartType.Radar)
      {
        _buttonsPanel.Controls.Add(CreateLink("YAxis", DesignerResources.CharWizardPreviewYAxisLink));
      }
      else if (ChartDesigner.SelectedPlot.Component.PlotChartType != PlotChartType.Pie &&
               ChartDesigner.SelectedPlot.Component.PlotChartType != PlotChartType.Scatter &&
               ChartDesigner.SelectedPlot.Component.PlotChartType != PlotChartType.Funnel)
      {
        _buttonsPanel.Controls.Add(CreateLink("XAxis", DesignerResources.CharWizardPreviewXAxisLink));
        _buttonsPanel.Controls.Add(CreateLink("YAxis", DesignerResources.CharWizardPreviewYAxisLink));
      }

      // The legend link depends on the encodings. With 1 detail it is the plot "Legend"; with 0
      // details and 2 values it is "GlobalLegend"; with 0 details and 1 value no legend link is
      // added.
      var detailsCount = ChartDesigner.SelectedPlot?.Encodings?.Details?.Count ?? 0;
      var valuesCount = ChartDesigner.SelectedPlot?.Encodings?.Values?.Count ?? 0;
      if (detailsCount > 0 || valuesCount > 1)
      {
        if (detailsCount > 0)
        {
          _buttonsPanel.Controls.Add(CreateLink("Legend", DesignerResources.CharWizardPreviewLegendLink));
        }
        else
        {
          _buttonsPanel.Controls.Add(CreateLink("GlobalLegend", DesignerResources.CharWizardPreviewLegendLink));
        }
      }

      _buttonsPanel.Controls.Add(CreateLink("Plot", DesignerResources.CharWizardPreviewPlotLink));
      _buttonsPanel.Controls.Add(CreateLink("Footer", DesignerResources.CharWizardPreviewFooterLink));
    }

    private void ReInitializeUIControls()
    {
      using (new SuspendLayoutTransaction(this, true))
      {
        DisposeLinks();
        InitializeLinks();
      }
    }

    private void OnChangedPalette(object sender, EventArgs e)
    {
      RefreshPreview();
    }

    /// <summary>
    /// Maps the clicked link's name to a chart item; any other name, including "PlotArea", selects
    /// the plot area. An axis lookup that finds nothing sets SelectedItem to null.
    /// </summary>
    private void GotoLink(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (e.Link is not null)
      {
        var linkName = e.Link.Name;
        switch (linkName)
        {
          case "Header": ChartDesigner.SelectedItem = ChartDesigner.Header; break;
          case "Footer": ChartDesigner.SelectedItem = ChartDesigner.Footer; break;
          case "Legend": ChartDesigner.SelectedItem = ChartDesigner.Legend(LegendType.Plot); break;
          case "XAxis": ChartDesigner.SelectedItem = GetAxis(ChartDesigner.SelectedPlot.Name, AxisType.X); break;
          case "YAxis": ChartDesigner.SelectedItem = GetAxis(ChartDesigner.SelectedPlot.Name, AxisType.Y); break;
          case "Plot": ChartDesigner.SelectedItem = ChartDesigner.SelectedPlot; break;
          case "GlobalLegend": ChartDesigner.SelectedItem = ChartDesigner.GlobalLegend; break;
          default: ChartDesigner.SelectedItem = ChartDesigner.PlotArea; break;
        }
      }

      DoLinksLayout();

      // Reopens the smart panel in wizard mode for the chart component after the selection
      // changes.
      ShowSmartDialog(ChartDesigner.Component);
    }

    private void OnDesignerActionUiStateChange(object sender, DesignerActionUIStateChangeEventArgs e)
    {
      // Show and Hide rebuild the links and the preview; Refresh only re-renders the image.
      switch (e.ChangeType)
      {
        case DesignerActionUIStateChangeType.Show:
        case DesignerActionUIStateChangeType.Hide:
          RefreshUIControls();
          break;
        case DesignerActionUIStateChangeType.Refresh:
          RefreshPreview();
          break;
      }
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);

      // OnLayout can run before InitializeComponent has created the controls; this check skips
      // those early passes.
      if (_typedValuePalette is null)
      {
        return;
      }

      _currentAffectedProperty = levent.AffectedProperty;

      _cachedSize = Size.Empty;

      DoLayout();
    }

    protected override void Dispose(bool disposing)
    {
      // Unsubscribes so the service keeps no reference to a disposed page.
      DesignerActionUiService.DesignerActionUIStateChange -= OnDesignerActionUiStateChange;

      if (_typedValuePalette is not null)
        _typedValuePalette.ValueChanged -= OnChangedPalette;

      DisposeLinks();

      base.Dispose(disposing);
    }

    private void DisposeLinks()
    {
      if (_buttonsPanel is not null)
      {
        // Iterates over a snapshot because disposing a control removes it from its parent's
        // Controls collection.
        foreach (Control control in _buttonsPanel.Controls.Cast<Control>().ToArray())
        {
          if (control is LinkLabel linkLabel)
          {
            linkLabel.LinkClicked -= GotoLink;
            linkLabel.Dispose();
          }
        }

        // Removes any remaining controls that are not link labels.
        _buttonsPanel.Controls.Clear();
      }
    }

    /// <summary>
    /// Stacks the controls with 6-pixel gaps: palette label at the top, palette editor,
    /// customization label, links panel, then the preview filling the remaining height. For
    /// example, with a client height of 500 and the links panel ending at 250, the preview sits at
    /// y 256 with height 244. The cached size is the client width by the preview bottom.
    /// </summary>
    private Size DoLayout()
    {
      if (_isInitialized && _cachedSize == Size.Empty)
      {
        using (new SuspendLayoutTransaction(this, true))
        {
          var scale = 6;

          _paletteLabel.Location = new Point(0, 0);

          _typedValuePalette.Location = new Point(0, _paletteLabel.Bottom + scale);

          DoLinksLayout();

          _previewBox.Location = new Point(0, _buttonsPanel.Bottom + scale);
          _previewBox.Height = ClientSize.Height - _buttonsPanel.Bottom - scale;

          _previewBox.Width = ClientSize.Width;

          _cachedSize = new Size(ClientSize.Width, _previewBox.Bottom);
          RefreshPreview();
        }
      }

      return _cachedSize;
    }

    private void DoLinksLayout()
    {
      var scale = 6;
      _customizationLabel.Location = new Point(0, _typedValuePalette.Bottom + scale);
      _buttonsPanel.Location = new Point(0, _customizationLabel.Bottom + scale);

      // The links panel has a fixed height of 120, and each link is half the panel's width.
      _buttonsPanel.Height = 120;
      _buttonsPanel.Width = ClientSize.Width;

      foreach (Control control in _buttonsPanel.Controls)
      {
        control.Width = _buttonsPanel.Width / 2;
      }
    }

    private void RefreshPreview()
    {
      if (_isInitialized)
      {
        // A Bitmap cannot be created with a zero or negative size, so empty boxes are skipped.
        if (_previewBox.Width >= 1 && _previewBox.Height >= 1)
        {
          if (IsActive && _currentAffectedProperty == "Bounds")
          {
            using var imageAttributes = new ImageAttributes();
            var previewImage =
              new Bitmap(_previewBox.Width, _previewBox.Height, PixelFormat.Format32bppArgb);
            using var graph = Graphics.FromImage(previewImage);

            // The chart is rendered at the full box size and then drawn scaled into the inner
            // rectangle inside the borders.
            using var renderedImage = ((ChartBodyGlyph)ChartDesigner.ControlGlyph).RenderChartToBitmap(
              new Rectangle(0, 0, _previewBox.Width, _previewBox.Height), ChartDesigner.DesignTimeChart);

            // Color, style and width are taken from the top border only and used to draw the whole
            // frame.
            var color = ChartDesigner.BorderStyles.GetColor(ReportComponentDesigner.Border.Top);
            var style = ChartDesigner.BorderStyles.GetStyle(ReportComponentDesigner.Border.Top);
            var width = ChartDesigner.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top);

            var innerRect = GetPreviewBound();

            graph.DrawImage(
              renderedImage, innerRect,
              0, 0, renderedImage.Width, renderedImage.Height,
              GraphicsUnit.Pixel, imageAttributes);

            GdiRenderer.RenderBorder(graph, innerRect, style, width, color);

            // The new image is assigned before the old one is disposed, so the box never holds a
            // disposed bitmap.
            var oldImage = _previewBox.Image;
            _previewBox.Image = previewImage;
            oldImage?.Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Shrinks the box by each border width plus one pixel so the right and bottom border lines
    /// stay inside the bitmap. For example, a 300x200 box with 1-pixel borders gives X 1, Y 1,
    /// width 297 and height 197.
    /// </summary>
    private Rectangle GetPreviewBound()
    {
      var x = 0;
      var y = 0;
      var width = _previewBox.Width;
      var height = _previewBox.Height;

      var innerRect = new Rectangle(x, y, width, height);
      var borders = ChartDesigner.BorderStyles;
      var left = borders.GetWidth(ReportComponentDesigner.Border.Left);
      var top = borders.GetWidth(ReportComponentDesigner.Border.Top);
      var right = borders.GetWidth(ReportComponentDesigner.Border.Right);
      var bottom = borders.GetWidth(ReportComponentDesigner.Border.Bottom);
      innerRect.X += left;
      innerRect.Width -= left + right + 1;
      innerRect.Y += top;
      innerRect.Height -= top + bottom + 1;

      return innerRect;
    }

    private CommandStatus ShowSmartDialog(IComponent component)
    {
      // The service comes from the component's site; without one nothing is shown, but NoError is
      // still returned.
      var designerActionService = component?.Site?.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
      if (designerActionService is not null)
      {
        designerActionService.ShowUi(component, new object[]
        {
          DvChartDesigner.ChartWizardMode.Wizard
        });
        // Returns focus to this page after the UI is shown.
        Focus();
      }
      return CommandStatus.NoError;
    }

    private void RefreshUIControls()
    {
      ReInitializeUIControls();
      RefreshPreview();
    }

    /// <summary>
    /// Returns the first axis of the given type whose plot list contains the plot name, or null.
    /// </summary>
    private IComponent GetAxis(string plotName, AxisType type)
      => ChartDesigner.PlotArea?.Axes?.FirstOrDefault(x => x.Component.Type == type && x.Component.Plots.Contains(plotName));

    /// <summary>
    /// LinkArea is set from the text before Text is assigned. AddLink then stores the name on the
    /// label's link so GotoLink can read it from e.Link.Name.
    /// </summary>
    private Control CreateLink(string linkName, string linkText)
    {
      var linkLabel = new LinkLabel
      {
        LinkArea = GetLinkArea(linkText)
      };
      linkLabel.LinkClicked += GotoLink;
      linkLabel.Text = linkText;
      linkLabel.AddLink(linkName);

      return linkLabel;
    }

    /// <summary>
    /// In the flat designer the link area is empty; otherwise it covers the whole text.
    /// </summary>
    private LinkArea GetLinkArea(string text)
      => IsFlatDesigner ? new LinkArea(0, 0) : new LinkArea(0, text.Length);

    public override Guid UserContext => DesignerActionContexts.ChartWizardPreviewContext;
  }

  internal static class LinkLabelExtention
  {
    /// <summary>
    /// Names the first existing link if the label already has one; otherwise adds a new link that
    /// carries the name. Only the first link receives the name.
    /// </summary>
    public static void AddLink(this LinkLabel link, string linkName)
    {
      if (link.Links.Count > 0)
      {
        link.Links[0].Name = linkName;
      }
      else
      {
        link.Links.Add(new LinkLabel.Link { Name = linkName });
      }
    }
  }
}
