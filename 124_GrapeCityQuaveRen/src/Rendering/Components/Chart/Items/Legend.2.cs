/*
 * Builds and lays out the chart legend. Prepare asks each visible series' layer renderer for
 * legend items, appends the custom items, and gives every item the legend's font before measuring
 * it. It then arranges the items into a horizontal row of vertical column regions. Draw records
 * the legend's bordered area with the measurements context.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Represents Legend.
	/// </summary>
	internal class Legend : Items.Region
	{
		#region Types
		public enum ItemsLayout
		{
			Column, 
			Row,
			Table
		}
		#endregion

		#region Fields

		private CustomLegendItemCollection customLegendItems = null;
		private ArrayList legendItems = null;
		private SeriesViewCollection seriesViews = null;
		private bool isHorizontal = false;
		/// <summary>
		/// Its meaning depends on InnerLayout. In Column it is the column count; in Row it is the
		/// items per column; in Table it is ignored.
		/// </summary>
		private int _maxItemsPerColRow = 1;
		private ItemsLayout _layout = ItemsLayout.Column;

		public ItemsLayout InnerLayout
		{
			get => this._layout;
			set => this._layout = value;
		}
		public int MaxItemsPerColRow
		{
			get => this._maxItemsPerColRow;
			set => this._maxItemsPerColRow = value;
		}
		#endregion

		#region Instance props
		public CustomLegendItemCollection CustomLegendItems
		{
			get
			{
				return this.customLegendItems;
			}
			set
			{
				this.customLegendItems = value;
			}
		}

		public SeriesViewCollection SeriesViews
		{
			get
			{
				if (this.seriesViews == null)
				{
					this.seriesViews = new SeriesViewCollection();
				}
				return this.seriesViews;
			}
		}
		public bool IsHorizontal { get => this.isHorizontal; set => this.isHorizontal = value; }

		#endregion

		#region Instance Methods
		/// <see cref="Items.Region.Prepare"/>
		public override void Prepare(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.MeasuringDevice device)
		{
			// The item list is reused across Prepare calls, so it is cleared rather than appended
			// to.
			if (this.legendItems != null)
			{
				this.legendItems.Clear();
			}
			else
			{
				this.legendItems = new ArrayList(this.SeriesViews.Count);
			}
			foreach (SeriesView view in this.SeriesViews)
			{
				// A series only contributes when it is visible, has a visible layer, and is set to
				// show in the legend.
				if (view.Visible && view.Layer != null && view.Layer.Visible &&
					(view.DisplayInLegend))
				{
					// Get legend item(s) - one series view can create several items
					AbstractLegendItem[] legendItems = view.Layer.Renderer.CreateLegendItems(view);
					if (legendItems != null)
					{
						foreach (AbstractLegendItem legendItem in legendItems)
						{
							this.legendItems.Add(legendItem);
						}
					}
				}
			}
			// Add custom legend items
			if (this.customLegendItems != null)
			{
				foreach (CustomLegendItem legendItem in this.customLegendItems)
				{
					this.legendItems.Add(new StdLegendItem(legendItem));
				}
			}
			// The font must be set before Prepare so that each item measures its text with the
			// legend's font.
			foreach (AbstractLegendItem item in this.legendItems)
			{
				item.Font = this.Font;
				item.Prepare(device);
			}
			// Items need to be in the layout before base.Prepare measures this region.
			this.layoutLegendItems();
			base.Prepare(device);
		}

		private void layoutLegendItems()
		{
			LayoutMgr.CreateLayout(this, LayoutMgr.Orientation.Horizontal);

			// With no items, no columns are created and the legend's layout stays empty.
			if (this.legendItems.Count == 0)
				return;
			int columnCount;
			// Examples with 7 items: Column with a max of 3 gives 3 columns. Row with a max of 3
			// gives ceil(7/3) = 3 columns. Table gives ceil(sqrt 7) = 3 columns.
			switch (this._layout)
			{
				case ItemsLayout.Column:
					columnCount = this._maxItemsPerColRow;
					break;
				case ItemsLayout.Row:
					columnCount = (int)Math.Ceiling((double)this.legendItems.Count / (double)this._maxItemsPerColRow);
					break;
				default:
					columnCount = (int)Math.Ceiling(Math.Sqrt(this.legendItems.Count));
					break;
			}
			Region[] columns = new Region[columnCount];
			for (int colCnt = 0; colCnt < columnCount; colCnt++)
			{
				Region col = new Region();
				LayoutMgr.CreateLayout(col, LayoutMgr.Orientation.Vertical);

				columns[colCnt] = col;
				this.Layout.AddComponent(col, LayoutMgr.Alignment.Near);
			}
			if (this.IsHorizontal)
			{
				// Horizontal fills the columns round-robin. Five items in 3 columns put items 0
				// and 3 in column 0, items 1 and 4 in column 1, and item 2 in column 2.
				int currentCol = 0;
				foreach (AbstractLegendItem item in this.legendItems)
				{
					columns[currentCol].Layout.AddComponent(item, LayoutMgr.Alignment.Near);
					if (++currentCol >= columnCount)
					{
						currentCol = 0;
					}
				}
			}
			else
			{
				int colItemsCnt = 0;
				// Vertical fills each column before moving on. Five items in 3 columns give
				// ceil(5/3) = 2 per column: {0,1}, {2,3}, {4}. In Column layout with a max of 4
				// and 2 items, columns 2 and 3 stay empty.
				int itemsPerCol = (int)Math.Ceiling((double)legendItems.Count / (double)columnCount);
				int currentCol = 0;
				foreach (AbstractLegendItem item in this.legendItems)
				{
					columns[currentCol].Layout.AddComponent(item, LayoutMgr.Alignment.Near);
					if (++colItemsCnt >= itemsPerCol)
					{
						currentCol++;
						colItemsCnt = 0;
					}
				}
			}
		}
		/// <see cref="Items.Region.VerticalElasticity"/>
		public override float VerticalElasticity
		{
			get
			{
				return 0;
			}
		}

		/// <see cref="Items.Region.HorizontalElasticity"/>
		public override float HorizontalElasticity
		{
			get
			{
				return 0;
			}
		}

		/// <see cref="Items.Region.Draw"/>
		public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
		{
			base.Draw(device, measurementsContext);

			// Measurement is only recorded when a context is supplied; the legend itself has
			// already been drawn by base.Draw.
			if (measurementsContext == null)
			{
				return;
			}

			float borderHalfThickness = 0.0f;
			if (this.Border.Line.Style != Graphics.LineStyle.None)
			{
				// When a border is drawn, the measured rectangle grows on every side by the border
				// line's weight.
				borderHalfThickness = this.Border.Line.Weight;
			}

			RectangleF grandientPrimRect = this.BoundRect;
			grandientPrimRect.Inflate(borderHalfThickness, borderHalfThickness);

			float twipsPerPixelX = measurementsContext.TwipsPerPixelX;
			float twipsPerPixelY = measurementsContext.TwipsPerPixelY;
			// The rectangle is scaled from twips to pixels by dividing by twips per pixel before
			// it is recorded as the chart legend area.
			var newRect = new RectangleF(grandientPrimRect.X / twipsPerPixelX,
								   grandientPrimRect.Y / twipsPerPixelX,
								   grandientPrimRect.Width / twipsPerPixelX,
								   grandientPrimRect.Height / twipsPerPixelY);

			measurementsContext.AddMeasure(new ReportsCore.Rendering.Components.Chart.Graphics.ChartPartArea(
				ChartParts.ChartLegend, newRect, 0));
		}
		#endregion
	}
}
