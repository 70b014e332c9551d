/*
 * Turns a layout page into an ordered, indexed list of text and image items, and draws a page onto
 * a GDI+ surface. RdlxPage flattens the header, body and footer area trees into leaf areas. It
 * keeps the visible ones that have content and wraps each in a text or image item, caching the
 * list on first use. Its PaperInfo converts the page size from twips to inches and adds the
 * margins. RdlxPageView moves the graphics origin into twip units and asks the image extension to
 * render the page by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	#region Classes (2)

	internal sealed class RdlxPage : IPage
	{
		#region Fields (1)

		public const double TwipsPerInch = 1440;
		private readonly ILayoutPage _page;
		/// <summary>
		/// Null until GetItems first runs, after which the same list is returned and never rebuilt.
		/// </summary>
		private IList<IPageItem> _pageItems;
		#endregion Fields

		#region Constructors (1)

		public RdlxPage(ILayoutPage page)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}
			_page = page;
		}

		#endregion Constructors

		#region Properties (2)

		public Margin Margins { get; set; }

		#endregion Properties
		/// <summary>
		/// Depth-first walk that yields only leaves. An area with children is replaced by its
		/// descendants' leaves, and reversed flips the order at every level.
		/// </summary>
		private static IEnumerable<ILayoutArea> Recursive(IEnumerable<ILayoutArea> children, bool reversed)
		{
			var items = reversed ? children.Reverse() : children;
			foreach (var area in items)
			{
				if (area.Children != null && area.Children.Any())
					foreach (var innerArea in Recursive(area.Children, reversed))
						yield return innerArea;
				else
					yield return area;
			}
		}

		#region Implementation of IPage

		public IList<IPageItem> GetItems()
		{
			if (_pageItems == null)
			{
				var itemslist = new List<IPageItem>();
				if (_page.Header != null && _page.Header.Children != null)
				{
					var headerChildren = _page.Header.Children;
					// Passing the current count as the starting index keeps indexes continuous
					// across sections, for example header items 0–2 and the first body item 3.
					itemslist.AddRange(GetPageItems(itemslist.Count, headerChildren));
				}

				if (_page.BodyArea != null && _page.BodyArea.Children != null)
				{
					var bodyChildren = _page.BodyArea.Children;
					itemslist.AddRange(GetPageItems(itemslist.Count, bodyChildren));
				}

				if (_page.Footer != null && _page.Footer.Children != null)
				{
					var footerChildren = _page.Footer.Children;
					itemslist.AddRange(GetPageItems(itemslist.Count, footerChildren));
				}

				_pageItems = itemslist;
			}
			return _pageItems;
		}

		/// <summary>
		/// Lazy iterator. An index is consumed only when an item is yielded, so skipped areas leave
		/// no gaps.
		/// </summary>
		public IEnumerable<IPageItem> GetPageItems(int itemIndex, IEnumerable<ILayoutArea> children)
		{
			foreach (var layoutArea in Recursive(children, false))
			{
				if (layoutArea.ContentRange != null)
				{
					// Areas without a report item are kept. Otherwise the item must not be hidden
					// and must be visible on the screen device.
					if (layoutArea.ReportItem == null || (!layoutArea.ReportItem.Hidden && LayersUtils.IsVisible(layoutArea.ReportItem.TargetDevice, TargetDeviceKind.Screen)))
					{
						var owner = layoutArea.ContentRange.Owner;
						IPageItem newItem = null;
						// A text renderer takes priority. Image wrapping is tried only when the
						// owner has none, and owners that match neither are skipped.
						var textRenderer = owner.GetRenderer(typeof(ITextRenderer)) as ITextRenderer;
						if (textRenderer != null)
						{
							newItem = new LayoutAreaTextItem(itemIndex, layoutArea, textRenderer);
						}
						else if (LayoutAreaImageItem.Acceptable(owner))
						{
							newItem = new LayoutAreaImageItem(itemIndex, layoutArea, owner);
						}
						if (newItem != null)
						{
							yield return newItem;
							itemIndex++;	
						}							
					}
				}
			}
		}

		public IPageItem GetItem(int itemIndex)
		{
			// Builds the cached list if needed; an index outside it throws from the list indexer.
			return this.GetItems()[itemIndex];
		}

		public PaperInfo PaperInfo
		{
			get
			{
				// Width and height are in twips, so a width of 12240 gives 12240 / 1440 = 8.5
				// inches.
				var size = new Size(_page.Width, _page.Height) * (1d / TwipsPerInch);
				var section = _page.BodyArea as ILayoutSection;
				var layout = section == null ? null : section.Report;
				bool isLandscape = layout != null && layout.PaperOrientation == PaperOrientation.Landscape;
				// Landscape is taken from the body section's report; a body that is not a section
				// counts as portrait.
				return new PaperInfo(size + new Size(Margins.Horizontal, Margins.Vertical), isLandscape);
			}
		}

		#endregion Implementation of IPage
	}

	internal sealed class RdlxPageView : Win.Rendering.GraphicsPageView
	{
		#region Fields (3)

		private readonly int _index;
		private readonly IImageRenderingExtension _renderingExtension;
		private readonly Size _pageSize;

		#endregion Fields

		#region Constructors (1)

		public RdlxPageView(IImageRenderingExtension renderingExtension, int index, Size sizeIn, DeviceKind device)
			: base(device)
		{
			_renderingExtension = renderingExtension;
			_index = index;
			_pageSize = sizeIn;
		}

		#endregion Constructors

        public override Size Size
        {
            get
            {
                return _pageSize;
            }
        }

        public override void Render(System.Drawing.Graphics graphics)
		{
			// The saved state is restored after rendering, so the transform change below does not
			// leak to the caller.
			var stateSave = graphics.Save();

		    // Printer surfaces are treated as 100 units per inch, and screens use their real DPI.
		    var dpi = graphics.IsPrinter() ? new Size(100,100) : new Size(graphics.DpiX, graphics.DpiY);

            var transform = graphics.Transform;
            // The device offset is converted to twips: an offset of 96 at 96 DPI is 1 inch, giving
            // 1440.
            var x = (float)((transform.OffsetX / dpi.Width) * RdlxPage.TwipsPerInch);
            var y = (float)((transform.OffsetY / dpi.Height) * RdlxPage.TwipsPerInch);
            // Translating by the difference, appended, makes the final offset exactly (x, y) while
            // leaving scale and rotation unchanged.
            transform.Translate(x - transform.OffsetX, y - transform.OffsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
            graphics.Transform = transform;

            _renderingExtension.RenderPage(graphics, _index, this.Device);
            graphics.Restore(stateSave);
		}
	}
	#endregion Classes
}
