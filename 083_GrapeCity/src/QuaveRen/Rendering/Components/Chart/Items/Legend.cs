/*
 * Builds and lays out the chart legend. Prepare asks the layer renderer of each visible series (on
 * a visible layer and shown in the legend) for its items, then adds one item per custom entry. It
 * gives every item the legend font, prepares it, builds the layout and finally prepares the region
 * itself. The layout splits items into vertical sub-regions according to InnerLayout and
 * MaxItemsPerColRow. Draw also reports the legend's area, in pixels, to a measurements context
 * when one is given.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using twx = GrapeCity.QuaveRen.Rendering.Components.Chart.Global.SizePositionConstants;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items {
	internal class Legend : Region {
		/// <summary>
		/// Decides how many vertical sub-regions the items are split into; see layoutLegendItems.
		/// </summary>
		public enum ItemsLayout {
			Column,
			Row,
			Table
		}
		private CustomLegendItemCollection customLegendItems;

		private ArrayList legendItems;

		private SeriesViewCollection seriesViews;

		private bool isHorizontal;

		/// <summary>
		/// Defaults to 1. It is the number of columns for Column layout and the items per column
		/// for Row layout.
		/// </summary>
		private int _maxItemsPerColRow = 1;

		private Legend.ItemsLayout _layout;

		public Legend.ItemsLayout InnerLayout {
			get {
				return this._layout;
			}
			set {
				this._layout = value;
			}
		}

		public int MaxItemsPerColRow {
			get {
				return this._maxItemsPerColRow;
			}
			set {
				this._maxItemsPerColRow = value;
			}
		}

		public CustomLegendItemCollection CustomLegendItems {
			get {
				return this.customLegendItems;
			}
			set {
				this.customLegendItems = value;
			}
		}

		/// <summary>
		/// Created lazily, so callers can add views without assigning a collection first.
		/// </summary>
		public SeriesViewCollection SeriesViews {
			get {
				if (this.seriesViews == null)
					this.seriesViews = new SeriesViewCollection();
				return this.seriesViews;
			}
		}


		public bool IsHorizontal {
			get {
				return this.isHorizontal;
			}
			set {
				this.isHorizontal = value;
			}
		}

		public override float VerticalElasticity {
			get {
				return 0f;
			}
		}

		public override float HorizontalElasticity {
			get {
				return 0f;
			}
		}

		/// <summary>
		/// The item list is cleared and rebuilt on every call, so items from an earlier Prepare
		/// never carry over.
		/// </summary>
		public override void Prepare(MeasuringDevice device) {
			if (this.legendItems != null)
				this.legendItems.Clear();
			else
				this.legendItems = new ArrayList(this.SeriesViews.Count);
			foreach (SeriesView seriesView in this.SeriesViews) {
				if (seriesView.Visible && seriesView.Layer != null && seriesView.Layer.Visible && seriesView.DisplayInLegend) {
					AbstractLegendItem[] legendItems = seriesView.Layer.Renderer.CreateLegendItems(seriesView);
					if (legendItems != null)
						foreach (AbstractLegendItem item in legendItems)
							this.legendItems.Add(item);
				}
			}
			if (this.customLegendItems != null) {
				foreach (CustomLegendItem legendItem in this.customLegendItems)
					this.legendItems.Add(new StdLegendItem(legendItem));
			}

			foreach (AbstractLegendItem legendItem in this.legendItems) {
				legendItem.Font = this.Font;
				legendItem.Prepare(device);
			}
			// Items are prepared before the layout is built, and base.Prepare runs last, on the
			// finished layout.
			layoutLegendItems();
			base.Prepare(device);
		}

		private void layoutLegendItems() {
			// The legend is a horizontal row of vertical sub-regions. The layout is recreated even
			// when there are no items, leaving the legend empty.
			LayoutMgr.CreateLayout((Region)this, LayoutMgr.Orientation.Horizontal);

			if (this.legendItems.Count == 0)
				// Nothing to layout
				return;

			int cnt;
			// Example with 10 items and MaxItemsPerColRow 3: Column gives 3 sub-regions, Row gives
			// ceil(10/3) = 4, and Table gives ceil(sqrt 10) = 4.
			switch (_layout) {
				case ItemsLayout.Column: cnt = _maxItemsPerColRow;
					break;
				case ItemsLayout.Row: cnt = (int)Math.Ceiling((double)this.legendItems.Count / (double)_maxItemsPerColRow);
					break;
				default: cnt = (int)Math.Ceiling(Math.Sqrt(this.legendItems.Count));
					break;
			}

			Region[] regions = new Region[cnt];
			for (int i = 0; i < cnt; i++) {
				Region r = new Region();
				LayoutMgr.CreateLayout(r, LayoutMgr.Orientation.Vertical);
				regions[i] = r;
				this.Layout.AddComponent(r);
			}

			// Horizontal mode deals items round-robin. With 3 sub-regions, items 0, 3 and 6 share
			// the first, so reading order runs across.
			if (this.IsHorizontal) {
				int j = 0;
				foreach (AbstractLegendItem legendItem in this.legendItems) {
					regions[j].Layout.AddComponent(legendItem);
					if (++j >= cnt)
						j = 0;
				}
			} else {
				// Vertical mode fills each sub-region with ceil(count/cnt) items before moving on.
				// For example, 7 items in 3 sub-regions gives 3, 3 and 1.
				int j = 0;
				int count = (int)Math.Ceiling((double)this.legendItems.Count / (double)cnt);
				int i = 0;
				foreach (AbstractLegendItem legendItem in this.legendItems) {
					regions[i].Layout.AddComponent(legendItem);
					if (++j >= count) {
						i++;
						j = 0;
					}
				}
			}
		}

		public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext) {
			base.Draw(device, measurementsContext);

			// When a border is drawn, the reported rectangle grows by its weight on every side. It
			// is then converted to pixels by dividing by the context's twips-per-pixel factors.
			if (measurementsContext != null) {
				float borderWeight = 0;
				if (Border.Line.Style != LineStyle.None)
					borderWeight = Border.Line.Weight;
				RectangleF legendRect = BoundRect;
				legendRect.Inflate(borderWeight, borderWeight);

				var twipsPerPixelX = measurementsContext.TwipsPerPixelX;
				var twipsPerPixelY = measurementsContext.TwipsPerPixelY;
				var legendRectInPixels = new RectangleF(
					legendRect.X / twipsPerPixelX,
					legendRect.Y / twipsPerPixelX,
					legendRect.Width / twipsPerPixelX,
					legendRect.Height / twipsPerPixelY);
				// The area is tagged as the chart legend part.
				measurementsContext.AddMeasure(new ChartPartArea(
					ReportsCore.Rendering.Chart.ChartParts.ChartLegend,
					legendRectInPixels,
					0
				));
			}
		}
	}
}
