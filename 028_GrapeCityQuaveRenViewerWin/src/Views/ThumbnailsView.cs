/*
 * Shows page thumbnails for a ThumbnailsViewModel and draws each page image only when the
 * ThumbnailViewer asks for it. The viewer's PageGetter reads from an ImageCache, and the cache
 * renders a page through GetPage on a miss and disposes bitmaps it purges. Listeners on the model
 * keep the page count, thumbnail size and selection in step with the model. A zoom, maximum page
 * size, paper color or page collection change purges the cache, so pages are drawn again with the
 * new settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.ViewModel;
using ThumbnailViewer = GrapeCity.QuaveRen.Viewer.Win.Controls.ThumbnailViewer;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    internal sealed class ThumbnailsView : UserControl, IColorableControl
    {
        /// <summary>
        /// ImageCacheCapacity works out to 2 * 1024 * 1024; this class only passes the value to the
        /// ImageCache constructor.
        /// </summary>
        private const int Megapixel = 1024 * 1024;
        private const int ImageCacheCapacity = 2 * Megapixel;

        /// <summary>
        /// Starting thumbnail size. Both sides are below the 16 minimum that UpdateThumbSize
        /// enforces, so a computed size can never equal it and the first update always applies.
        /// </summary>
        private static readonly Size InitSize = new Size(5, 5);

        private ThumbnailsViewModel _model;
        private readonly ImageCache _cache;
        /// <summary>
        /// Last clamped thumbnail size sent to the viewer. UpdateThumbSize compares against it so
        /// it can skip purging when nothing changed.
        /// </summary>
        private Size _lastThumbSize;

        private IContainer components;
        private ThumbnailViewer thumbnailViewer1;

        /// <summary>
        /// Creates a thumbnails view which is connected to a specified view model.
        /// </summary>
        /// <param name="model">An instance of ThumbnailsViewModel object.</param>
        public ThumbnailsView(ThumbnailsViewModel model)
        {
            _lastThumbSize = InitSize;
            InitializeComponent();
            LocalizeComponent();
            BindToModel(model);

            // The cache is created after BindToModel, so any model listener that runs during
            // binding must not need it yet.
            _cache = new ImageCache(ImageCacheCapacity);
            // On a cache miss the key is taken as the page index and the page is rendered now. A
            // failed render stores null.
            _cache.FetchItem += (sender, args) => args.Value = GetPage(args.Key);
            _cache.PurgeItem += (sender, args) => args.Node.Value.Dispose();

            thumbnailViewer1.PageGetter = _cache.GetValue;
        }

        private void LocalizeComponent()
        {
            thumbnailViewer1.Text = strings.ThumbnailsView_thumbnailViewer1Text;
        }

        /// <summary>
        /// Gets an enumerable of elements that can be colored.
        /// </summary>
        /// <returns>An instance of IEnumerable object.</returns>
        public IEnumerable<ColorableElement> GetElements()
        {
            return thumbnailViewer1.GetComponentElements();
        }

        /// <summary>
        /// Gets an enumerable of controls that also implement IColorableControl.
        /// </summary>
        /// <returns>An instance of IEnumerable object.</returns>
        public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();

        /// <summary>
        /// Gets or sets an action to re-apply colors on the control and its child components.
        /// </summary>
        public Action<IColorableControl> ReApplyColors { get; set; }

        /// <summary>
        /// Renders one page into a new bitmap at the current zoom and screen resolution. Returns
        /// null if anything throws, for example when the bitmap cannot be allocated.
        /// </summary>
        private Image GetPage(int pageIndex)
        {
            var page = _model.Pages[pageIndex];
            var dpi = GraphicsPageView.ScreenResolution;
            float zoom = (float)_model.ZoomValue;
            // Pixel size is the page view size times zoom, scaled by the screen DPI on each axis
            // and then rounded.
            var size = (page.View.Size * zoom).Scale(dpi.X, dpi.Y).ToSystemRound();

            try
            {
                // Each side is at least 1 pixel, because Bitmap rejects a zero size when a small
                // page and zoom round down to 0.
                Bitmap result = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));
                var view = (GraphicsPageView)page.View;
                using (Graphics graphic = Graphics.FromImage(result))
                {
                    // The page is filled with its section's paper color before rendering, so areas
                    // the view does not paint show that color.
                    using (SolidBrush brush = new SolidBrush(_model.GetSectionPaperColor(pageIndex)))
                    {
                        graphic.FillRectangle(brush, 0, 0, size.Width, size.Height);
                    }
                    // The zoom is applied as a transform so the view renders in its own units. DPI
                    // scaling is not added here, because only the bitmap size uses it.
                    graphic.Transform = new Matrix(zoom, 0, 0, zoom, 0, 0);
                    view.Render(graphic);
                }
                return result;
            }
            catch (Exception)
            {
                // out of memory or other exceptions
                return null;
            }
        }

        private void BindToModel(ThumbnailsViewModel model)
        {
            _model = model;

            // Selection syncs both ways: model changes move the viewer's selection, and viewer
            // selection changes write CurrentPageIndex back.
            model.Bind(m => m.CurrentPageIndex, thumbnailViewer1, (viewer, i) => viewer.SelectedIndex = i);
            thumbnailViewer1.SelectedPageChanged += (sender, args) => model.CurrentPageIndex = args.PageIndex;

            // Holds the collection that currently has PagesOnCollectionChanged attached, so the
            // handler can be detached when Pages is replaced.
            ObservableCollection<ThumbnailItemViewModel> boundPagesCollection = null;
            model.Listen(m => m.ZoomValue, UpdateThumbSize);
            model.Listen(m => m.MaxPageSize, UpdateThumbSize);
            model.Listen(m => m.PaperColor, RefreshCachedData);
            model.Listen(m => m.Pages, () =>
            {
                // A synthetic Reset updates the viewer for the new Pages value before event
                // handlers move to the new collection.
                PagesOnCollectionChanged(model, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                if (boundPagesCollection != null)
                {
                    boundPagesCollection.CollectionChanged -= PagesOnCollectionChanged;
                }

                boundPagesCollection = model.Pages;
                if (boundPagesCollection != null)
                {
                    boundPagesCollection.CollectionChanged += PagesOnCollectionChanged;
                }
            });

            // Copies the control's current menu into the model first, so the binding below starts
            // from that value.
            model.ContextMenu = ContextMenuStrip;
            model.Bind(m => m.ContextMenu, this, (c, menu) => c.ContextMenuStrip = menu as ContextMenuStrip);
            model.Bind(m => m.Text, this, (c, text) => c.Text = text);
        }

        private void RefreshCachedData()
        {
            _cache.PurgeAll();
            thumbnailViewer1.Invalidate();
        }

        /// <summary>
        /// Thumbnail size is the largest page size scaled by DPI and zoom, clamped to at least 16
        /// on each side. For example, 10 × 40 becomes 16 × 40.
        /// </summary>
        private void UpdateThumbSize()
        {
            var dpi = GraphicsPageView.ScreenResolution;
            var size = _model.MaxPageSize.Scale(dpi.X, dpi.Y) * _model.ZoomValue;
            size = new Size(Math.Max(16, size.Width), Math.Max(16, size.Height));
            if (size == _lastThumbSize)
            {
                return;
            }

            // A new size makes every cached bitmap the wrong size, so the cache is cleared before
            // the new size is stored.
            RefreshCachedData();
            _lastThumbSize = size;

            thumbnailViewer1.ThumbSize = _lastThumbSize.ToSystemRound();
        }

        private void PagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            thumbnailViewer1.PageCount = _model.Pages.Count;
            if (args.Action == NotifyCollectionChangedAction.Reset)
            {
                RefreshCachedData();
                // Setting the initial size forces the following UpdateThumbSize to push a size,
                // even if the computed size matches the old one.
                _lastThumbSize = InitSize;
            }

            UpdateThumbSize();
            thumbnailViewer1.Invalidate();
        }

        /// <summary>
        /// Sets the thumbnail viewer mode.
        /// </summary>
        /// <param name="mode">The theme mode.</param>
        public void SetMode(UITheme mode)
        {
            if (mode == UITheme.Modern)
            {
                thumbnailViewer1.SelectedBackColor = ModernColors.Main;
            }
            else
            {
                thumbnailViewer1.SelectedBackColor = SystemColors.Highlight;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the ThumbnailsView and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Purging here disposes the cached bitmaps through the PurgeItem handler.
            _cache.PurgeAll();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ThumbnailsView));
            thumbnailViewer1 = new ThumbnailViewer();
            SuspendLayout();
            resources.ApplyResources(thumbnailViewer1, "thumbnailViewer1");
            thumbnailViewer1.Name = "thumbnailViewer1";
            thumbnailViewer1.PageCount = 0;
            thumbnailViewer1.PageGetter = null;
            thumbnailViewer1.SelectedIndex = -1;
            thumbnailViewer1.ThumbSize = new System.Drawing.Size(32, 48);
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(thumbnailViewer1);
            Name = "ThumbnailsView";
            ResumeLayout(false);
        }
    }
}
