/*
 * A chart element that measures, places and paints a background, a list of items and a border.
 * Draw works out MeasuredSize from a 10×10 default, the items' padded size and the border. The
 * odd-named override lays out the border, shrinks the bounds by it, and passes what is left to the
 * background and the item arrangement. DrawContent paints from back to front. The border used
 * throughout is EffectiveLayout: an adjuster around Host when a host is set, and Layout otherwise.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Graphics = System.Drawing.Graphics;
using Matrix = System.Drawing.Drawing2D.Matrix;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal class ChartElement : StyledElement, IMeasurable, IRenderHost {
		float IMeasurable.LeftMargin => LeftPadding;
		float IMeasurable.RightMargin => TopPadding;
		SizeF IMeasurable.Extent => MeasuredSize;
		IRenderable IRenderHost.Renderer { get => Host; set => Host = value; }
		private LineBorder layout;
		public LineBorder Layout {
			get {
				return layout;
			}
			set {
				layout = value;
			}
		}

		private BackdropElement background;
		public BackdropElement Background {
			get {
				return background;
			}
			set {
				background = value;
			}
		}

		private LegendLayout2 dataSource;
		public LegendLayout2 DataSource {
			get { return dataSource; }
			set { dataSource = value; }
		}

		public virtual SizeF MeasuredSize {
			get { return measuredSize; }
		}

		private SizeF measuredSize = Size.Empty;

		protected override void DrawContent(ChartRendererBase renderer) {
			// An invisible element paints nothing, not even its background or border.
			if (!IsVisible) return;

			if (Background != null)
				Background.Paint(renderer);

			if (DataSource != null) {
				ArrayList floating = new ArrayList();
				foreach (StyledElement item in DataSource.Items) {
					// Items with a zero or negative width or height are skipped. Each item must be
					// a DrawableElement, or the cast throws InvalidCastException.
					if (item.IsVisible && ((DrawableElement)item).LayoutBounds.Width > 0 && ((DrawableElement)item).LayoutBounds.Height > 0) {
						if (DataSource.IsFloating(item))
							floating.Add(item);
						else
							item.Paint(renderer);
					}
				}

				// Floating items are painted after all the others, so they end up on top.
				foreach (StyledElement item in floating) {
					item.Paint(renderer);
				}
			}

			if (EffectiveLayout == null)
				return;

			// The border is painted last, over the background and the items.
			EffectiveLayout.Paint(renderer);
		}

		public override void __n3114c4ff5dc468eb97abec67(ChartRendererBase renderer, RectangleF bounds) {

			if (EffectiveLayout != null) {
				EffectiveLayout.__n3114c4ff5dc468eb97abec67(renderer, bounds);
				// Passing true takes the border's share out of the bounds before the background
				// and the items receive them.
				EffectiveLayout.AdjustBounds(ref bounds, true);
			}

			if (Background != null)
				Background.__n3114c4ff5dc468eb97abec67(renderer, bounds);

			Bounds = bounds;

			if (DataSource != null)
				DataSource.Arrange(renderer, Bounds);
		}

		public override void Draw(ChartRendererBase renderer) {
			SizeF size = GetDefaultSize(renderer);

			// The default size is rounded down but the items' size is not: a 10×10 default with
			// items measuring 42.5×30 gives 42.5×30.
			size.Width = (float)Math.Floor(size.Width);
			size.Height = (float)Math.Floor(size.Height);

			if (DataSource != null) {
				// The items are measured here, before PaddedSize is read.
				DataSource.MeasureItems(renderer);

				SizeF itemsSize = DataSource.PaddedSize;
				size.Width = Math.Max(size.Width, itemsSize.Width);
				size.Height = Math.Max(size.Height, itemsSize.Height);
			}

			if (EffectiveLayout != null) {
				RectangleF rect = new RectangleF(new PointF(), size);
				// Passing false lets the border adjust the measured rectangle, and the adjusted
				// size becomes MeasuredSize.
				EffectiveLayout.AdjustBounds(ref rect, false);
				size = rect.Size;
			}

			measuredSize = size;
		}

		protected virtual SizeF GetDefaultSize(ChartRendererBase renderer) {
			return new SizeF(10, 10);
		}

		public virtual float LeftPadding {
			get {
				if (DataSource != null)
					return DataSource.StackedWidth;
				else
					return 0;
			}
		}

		public virtual float TopPadding {
			get {
				if (DataSource != null)
					return DataSource.StackedHeight;
				else
					return 0;
			}
		}

		private IRenderable host;
		public IRenderable Host {
			get {
				return host;
			}
			set {
				// Each new host gets a fresh adjuster, so EffectiveLayout always wraps the current
				// host and ignores Layout while a host is set.
				host = value;
				if (host != null)
					hostAdjuster = new LayoutAdjuster(host);
				else
					hostAdjuster = null;
			}
		}

		private LayoutAdjuster hostAdjuster;

		public BorderBase EffectiveLayout {
			get {
				if (Host != null)
					return hostAdjuster;
				else
					return Layout;
			}
		}
	}
}
