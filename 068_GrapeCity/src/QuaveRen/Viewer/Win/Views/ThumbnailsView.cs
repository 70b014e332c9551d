/*
 * Shows a strip of page thumbnails with zoom-in and zoom-out buttons, and renders each page on
 * demand into a bitmap held in a size-limited cache. The view model's zoom, maximum page size,
 * paper color and page collection drive it. Size changes recompute the thumbnail cell size and
 * purge the cache, color changes purge it, and collection changes update the page count. Selection
 * flows both ways between the viewer's selected index and the model's current page index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Math=System.Math;
using Size = GrapeCity.Viewer.Common.Size;
using GrapeCity.Viewer.Common.Tools;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
  internal sealed class ThumbnailsView : UserControl, IColorableControl
  {
    #region Fields

    private const int Megapixel = 1048576;
    /// <summary>
    /// Capacity handed to ImageCache: 2 * 1048576 = 2097152.
    /// </summary>
    private const int ImageCacheCapacity = Megapixel * 2;
    /// <summary>
    /// 5x5 is below the 16-unit floor in UpdateThumbSize, so resetting _lastThumbSize to this value
    /// makes the next size check differ and forces the size to be reapplied.
    /// </summary>
    private static readonly Size InitSize = new Size(5, 5);
    private ThumbnailsViewModel _model;
    private readonly ImageCache _cache;
    private IContainer components;
    private ThumbnailViewer thumbnailViewer1;
    private Button buttonZoomIn;
    private Panel panel1;
    private Button buttonZoomOut;
    private ToolTip toolTip1;
    private Size _lastThumbSize = InitSize;

    #endregion

    public ThumbnailsView(ThumbnailsViewModel model)
    {
      InitializeComponent();

      LocalizeComponent();

      BindToModel(model);

      _cache = new ImageCache(ImageCacheCapacity);
      // On a cache miss the page is rendered by GetPage, and evicted images are disposed, so the
      // cache owns every bitmap it holds.
      _cache.FetchItem += (sender, args) => args.Value = GetPage(args.Key);
      _cache.PurgeItem += (sender, args) => args.Node.Value.Dispose();
      // The viewer pulls page images through the cache instead of rendering them itself.
      thumbnailViewer1.PageGetter = _cache.GetValue;
    }

    /// <summary>
    /// Runs after InitializeComponent, so these localized strings replace the resource values set
    /// there.
    /// </summary>
    private void LocalizeComponent()
    {
      this.toolTip1.SetToolTip(this.buttonZoomIn, strings.ThumbnailsView_buttonZoomInToolTip);
      this.toolTip1.SetToolTip(this.buttonZoomOut, strings.ThumbnailsView_buttonZoomOutToolTip);
      this.thumbnailViewer1.Text = strings.ThumbnailsView_thumbnailViewer1Text;
    }

    public IEnumerable<ColorableElement> GetElements()
    {
      return thumbnailViewer1.GetComponentElements().Concat(
          buttonZoomIn.GetComponentElements()).Concat(
          buttonZoomOut.GetComponentElements()).Concat(
          panel1.GetComponentElements());
    }

    public IEnumerable<IColorableControl> GetChildControls()
    {
      return Enumerable.Empty<IColorableControl>();
    }

    public Action<IColorableControl> ReApplyColors { get; set; }

    #region Implementation

    private Image GetPage(int pageIndex)
    {
      var page = _model.Pages[pageIndex];
      var screenDpi = GraphicsPageView.ScreenResolution;
      var zoom = (float)_model.ZoomValue;
      // Pixel size is the page size times zoom, scaled by screen DPI, and rounded to whole pixels.
      var thumbSize = (page.View.Size*zoom).Scale(screenDpi.X, screenDpi.Y).ToSystemRound();

      try
      {
        // A page that rounds to zero width or height still gets a 1x1 bitmap, because a zero
        // dimension would make the Bitmap constructor throw.
        var pageImage = new Bitmap(Math.Max(thumbSize.Width, 1), Math.Max(thumbSize.Height, 1));
        var view = (GraphicsPageView) page.View;
        using (var graphics = Graphics.FromImage(pageImage))
        {
          using (var brush = new SolidBrush(_model.PaperColor.ToSystem()))
            graphics.FillRectangle(brush, 0, 0, thumbSize.Width, thumbSize.Height);
          // A scale-only transform, so the view renders in its own page coordinates shrunk by the
          // zoom factor.
          graphics.Transform = new Matrix(zoom, 0, 0, zoom, 0, 0);
          view.Render(graphics);
        }
        return pageImage;
      }
      catch (Exception)
      {
        // Any failure, including a page view that is not a GraphicsPageView, yields null instead
        // of an image.
        return null;
      }
    }

    private void BindToModel(ThumbnailsViewModel model)
    {
      _model = model;
      model.Bind(m => m.CurrentPageIndex, thumbnailViewer1, (viewer, i) => viewer.SelectedIndex = i);
      buttonZoomIn.Bind(model.ZoomIn);
      buttonZoomOut.Bind(model.ZoomOut);
      thumbnailViewer1.SelectedPageChanged += (sender, args) => model.CurrentPageIndex = args.PageIndex;
      // Tracks the collection currently subscribed to, so the handler can be moved when the Pages
      // property is replaced.
      ObservableCollection<ThumbnailItemViewModel> boundPagesCollection = null;

      model.Listen(m => m.ZoomValue, UpdateThumbSize);
      model.Listen(m => m.MaxPageSize, UpdateThumbSize);
      model.Listen(m => m.PaperColor, RefreshCachedData);
      model.Listen(m => m.Pages, () =>
      {
        // A replaced collection is handled like a Reset of the old one.
        PagesOnCollectionChanged(model,
          new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        // The old collection is unsubscribed first, so a discarded collection can no longer drive
        // this view.
        if(boundPagesCollection!=null)
          boundPagesCollection.CollectionChanged -= PagesOnCollectionChanged;
        boundPagesCollection = model.Pages;
        if (boundPagesCollection != null)
          boundPagesCollection.CollectionChanged += PagesOnCollectionChanged;
      });

      // The model is seeded with this control's current menu; afterwards the binding pushes model
      // changes back, and a menu that is not a ContextMenuStrip clears it.
      model.ContextMenu = ContextMenuStrip;
      model.Bind(m => m.ContextMenu, this, (c, menu) => c.ContextMenuStrip = menu as ContextMenuStrip);
      model.Bind(m => m.Text, this, (c, text) => c.Text = text);
    }

    private void RefreshCachedData()
    {
      _cache.PurgeAll();
      thumbnailViewer1.Invalidate();
    }

    private void UpdateThumbSize()
    {
      var screenDpi = GraphicsPageView.ScreenResolution;
      var thumbSize = _model.MaxPageSize.Scale(screenDpi.X, screenDpi.Y)*_model.ZoomValue;
      // Each dimension is clamped separately, so (10, 30) becomes (16, 30).
      thumbSize = new Size(Math.Max(16.0, thumbSize.Width), Math.Max(16.0, thumbSize.Height));
      // An unchanged size keeps the cached images, which are still valid.
      if (_lastThumbSize == thumbSize)
        return;
      // Cached bitmaps were rendered at the old size, so they are purged before the new size takes
      // effect.
      RefreshCachedData();
      _lastThumbSize = thumbSize;
      thumbnailViewer1.ThumbSize = _lastThumbSize.ToSystemRound();
    }

    private void PagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      // The page count is refreshed for every kind of change, not only for Reset.
      thumbnailViewer1.PageCount = _model.Pages.Count;
      if (args.Action == NotifyCollectionChangedAction.Reset)
      {
        RefreshCachedData();
        // After a Reset the size is forced to be reapplied, even if it matches the last one.
        _lastThumbSize = InitSize;
      }
      UpdateThumbSize();
      thumbnailViewer1.Invalidate();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // The cache is emptied whether or not disposing is true.
      _cache.PurgeAll();
      base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new Container();
      var resources = new ComponentResourceManager(typeof(ThumbnailsView));
      this.thumbnailViewer1 = new ThumbnailViewer();
      this.buttonZoomIn = new Button();
      this.panel1 = new Panel();
      this.buttonZoomOut = new Button();
      this.toolTip1 = new ToolTip(this.components);
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // thumbnailViewer1
      // 
      resources.ApplyResources(this.thumbnailViewer1, "thumbnailViewer1");
      this.thumbnailViewer1.Name = "thumbnailViewer1";
      this.thumbnailViewer1.PageCount = 0;
      this.thumbnailViewer1.PageGetter = null;
      this.thumbnailViewer1.SelectedIndex = -1;
      this.thumbnailViewer1.ThumbSize = new System.Drawing.Size(32, 48);
      // 
      // buttonZoomIn
      // 
      resources.ApplyResources(this.buttonZoomIn, "buttonZoomIn");
      this.buttonZoomIn.Name = "buttonZoomIn";
      this.toolTip1.SetToolTip(this.buttonZoomIn, resources.GetString("buttonZoomIn.ToolTip"));
      this.buttonZoomIn.UseVisualStyleBackColor = true;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.buttonZoomOut);
      this.panel1.Controls.Add(this.buttonZoomIn);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // buttonZoomOut
      // 
      resources.ApplyResources(this.buttonZoomOut, "buttonZoomOut");
      this.buttonZoomOut.Name = "buttonZoomOut";
      this.toolTip1.SetToolTip(this.buttonZoomOut, resources.GetString("buttonZoomOut.ToolTip"));
      this.buttonZoomOut.UseVisualStyleBackColor = true;
      // 
      // ThumbnailsView
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.thumbnailViewer1);
      this.Controls.Add(this.panel1);
      this.Name = "ThumbnailsView";
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
