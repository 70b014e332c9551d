/*
 * Shows page thumbnails with zoom-in and zoom-out buttons, and renders each page on demand into a
 * bitmap sized from the model's zoom and the screen resolution. The thumbnail viewer gets its
 * images through an ImageCache. On a cache miss the cache calls GetPage, and the cache disposes
 * each bitmap it purges. Changes to the model's zoom, maximum page size, paper color and page
 * collection lead to UpdateThumbSize or RefreshCachedData. These purge the cache and repaint the
 * viewer so the thumbnails are rendered again. The selected thumbnail and the model's current page
 * index are kept in step in both directions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	/// <summary>
	/// Provides thumbnails page navigation and preview for a document.
	/// </summary>
	[SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "Our main namespace is 'GrapeCity.QuaveRen'; 'WinForms' was added for brevity.")]
	[SuppressMessage("ReSharper", "CSharpWarnings::CS1591", Justification = "ReseXML documentation will be added.")]
	[Obfuscation(Exclude = true, Feature = "renaming")]
	internal sealed class ThumbnailsView : UserControl, IColorableControl
	{
		/// <summary>
		/// Gets the <see cref="Size"/> object with the dimensions set to 5 pixels.
		/// </summary>
		private static readonly Size InitSize = new Size(5,5);

		private GrapeCity.Viewer.Common.ViewModel.ThumbnailsViewModel _model;
		private readonly ImageCache _cache;
		/// <summary>
		/// Starts at 5×5, which UpdateThumbSize can never produce because it clamps each side to at
		/// least 16. The first computed size therefore always counts as a change and is applied.
		/// </summary>
		private Size _lastThumbSize = InitSize;
		private const int Megapixel = 1024 * 1024;
		/// <summary>
		/// 2 × 1,048,576 = 2,097,152, passed as the cache's capacity.
		/// </summary>
		private const int ImageCacheCapacity = 2 * Megapixel;
		public ThumbnailsView(GrapeCity.Viewer.Common.ViewModel.ThumbnailsViewModel model)
		{
			this.InitializeComponent();
			this.LocalizeComponent();
			BindToModel(model);
			_cache = new ImageCache(ImageCacheCapacity);
			// A cache miss renders the page. GetPage returns null on failure, so the cached value
			// can be null.
			_cache.FetchItem += (sender, args) => args.Value = GetPage(args.Key);
			// The cache owns the bitmaps: purging an entry disposes its image.
			_cache.PurgeItem += (sender, args) => args.Node.Value.Dispose();
			this.thumbnailViewer1.PageGetter = _cache.GetValue;
		}

		private void LocalizeComponent()
		{
			this.toolTip1.SetToolTip(this.buttonZoomIn, strings.ThumbnailsView_buttonZoomInToolTip);
			this.toolTip1.SetToolTip(this.buttonZoomOut, strings.ThumbnailsView_buttonZoomOutToolTip);
			this.thumbnailViewer1.Text = strings.ThumbnailsView_thumbnailViewer1Text;
		}

		[OutsideCodeCoverage]
		public IEnumerable<ColorableElement> GetElements()
		{
			return this.thumbnailViewer1.GetComponentElements()
				.Concat(this.buttonZoomIn.GetComponentElements())
				.Concat(this.buttonZoomOut.GetComponentElements())
				.Concat(this.panel1.GetComponentElements());
		}

		[OutsideCodeCoverage]
		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		[OutsideCodeCoverage]
		public Action<IColorableControl> ReApplyColors { get; set; }

		private Image GetPage(int pageIndex)
		{
			var pageViewModel = _model.Pages[pageIndex];
			var dpi = GraphicsPageView.ScreenResolution;
			var scale = (float)_model.ZoomValue;
			// The pixel size is the page size times the zoom, scaled by the screen resolution and
			// rounded.
			var size = (pageViewModel.View.Size * (double)scale).Scale(dpi.X, dpi.Y).ToSystemRound();
			try
			{
				// Each side is clamped to at least 1 because a Bitmap with a zero dimension cannot
				// be created, so a page that rounds to 0×40 still gets a 1×40 bitmap.
				var pageBitmap = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));
				var view = (GraphicsPageView)pageViewModel.View;
				using (var g = Graphics.FromImage(pageBitmap))
				{
					using (var whiteBrush = new SolidBrush(_model.PaperColor.ToSystem()))
					{
						g.FillRectangle(whiteBrush, 0, 0, size.Width, size.Height);
					}
					// The page is drawn through a transform scaled by the zoom factor only; the
					// screen resolution enters only through the bitmap size computed above.
					g.Transform = new System.Drawing.Drawing2D.Matrix(scale, 0, 0, scale, 0, 0);
					view.Render(g);
				}

				return pageBitmap;
			}
			catch (Exception)
			{
				// Any failure, such as the cast to GraphicsPageView or the bitmap allocation,
				// yields a null image instead of an exception.
				return null;
			}
		}

		private void BindToModel(GrapeCity.Viewer.Common.ViewModel.ThumbnailsViewModel model)
		{
			_model = model;
			model.Bind(m => m.CurrentPageIndex, this.thumbnailViewer1, (viewer, i) => viewer.SelectedIndex = i);
			this.buttonZoomIn.Bind(model.ZoomIn);
			this.buttonZoomOut.Bind(model.ZoomOut);
			thumbnailViewer1.SelectedPageChanged += (sender, args) => model.CurrentPageIndex = args.PageIndex;
			// Captured by the Pages listener, so the handler can be moved from the old collection
			// to the new one each time Pages is replaced.
			ObservableCollection<ThumbnailItemViewModel> boundPagesCollection = null;
			model.Listen(m => m.ZoomValue, UpdateThumbSize);
			model.Listen(m => m.MaxPageSize, UpdateThumbSize);
			model.Listen(m => m.PaperColor, RefreshCachedData);

			model.Listen(m => m.Pages, () =>
			{
				// Treats a replaced collection as a Reset before rebinding: it updates the page
				// count, purges the cache and forces the thumbnail size to be reapplied.
				PagesOnCollectionChanged(model, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				if (boundPagesCollection != null)
					boundPagesCollection.CollectionChanged -= PagesOnCollectionChanged;
				boundPagesCollection = model.Pages;
				if (boundPagesCollection != null)
					boundPagesCollection.CollectionChanged += PagesOnCollectionChanged;
			});

			// Seeds the model with the control's current menu; the binding below then writes any
			// later model menu back to the control.
			model.ContextMenu = ContextMenuStrip;
			model.Bind(m => m.ContextMenu, this, (c, menu) => c.ContextMenuStrip = menu as ContextMenuStrip);
			model.Bind(m => m.Text, this, (c, text) => c.Text = text);
		}

		/// <summary>
		/// Purging disposes every cached bitmap through PurgeItem. Invalidating makes the viewer
		/// request the pages again, so they are re-rendered with the current zoom and paper color.
		/// </summary>
		private void RefreshCachedData()
		{
			_cache.PurgeAll();
			this.thumbnailViewer1.Invalidate();
		}

		private void UpdateThumbSize()
		{
			var dpi = GraphicsPageView.ScreenResolution;
			var thumbnailSize = _model.MaxPageSize.Scale(dpi.X, dpi.Y) * _model.ZoomValue;
			// Each side is clamped to at least 16 units, so a tiny zoom cannot collapse thumbnails
			// below that.
			thumbnailSize = new Size(Math.Max(16, thumbnailSize.Width), Math.Max(16, thumbnailSize.Height));
			// An unchanged size keeps the cached bitmaps and skips the purge.
			if (_lastThumbSize == thumbnailSize)
				return;

			RefreshCachedData();
			_lastThumbSize = thumbnailSize;
			this.thumbnailViewer1.ThumbSize = _lastThumbSize.ToSystemRound();
		}

		private void PagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			this.thumbnailViewer1.PageCount = _model.Pages.Count;
			if (args.Action == NotifyCollectionChangedAction.Reset)
			{
				RefreshCachedData();
				// Resetting to InitSize guarantees that the UpdateThumbSize call below sees a
				// change and pushes the size to the viewer.
				_lastThumbSize = InitSize;
			}

			UpdateThumbSize();
			this.thumbnailViewer1.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// Runs whether or not disposing is true, so cached bitmaps are disposed through
			// PurgeItem in both cases.
			this._cache.PurgeAll();
			base.Dispose(disposing);
		}

		private IContainer components;
		private ThumbnailViewer thumbnailViewer1;
		private Button buttonZoomIn;
		private Panel panel1;
		private Button buttonZoomOut;
		private ToolTip toolTip1;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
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
	}
}
