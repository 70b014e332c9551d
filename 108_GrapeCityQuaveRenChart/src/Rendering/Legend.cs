/*
 * Builds a legend from series and custom entries and arranges it in columns. PrepareRender
 * collects legend markers from each qualifying series, grouped into runs of consecutive series
 * that share the same fjg layer. It then appends one LegendItem2 per entry, styles and prepares
 * every item, and calls BuildLayout before the base preparation. BuildLayout makes Items a
 * horizontal ItemCollection of column blocks, each of which is a vertical ItemCollection of
 * markers.
 */
#region Using Directives

using System;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class Legend : ChartElement2
	{
		// Properties

		public int ColumnCount
		{
			get
			{
				return this.columnCount;
			}
			set
			{
				// Negative values become 0. With ColumnCount at 0 the column count comes from
				// ItemsPerColumn, or is 1 if that is also 0.
				this.columnCount = ((value > 0) ? value : 0);
			}
		}

		public int ItemsPerColumn
		{
			get
			{
				return this.itemsPerColumn;
			}
			set
			{
				this.itemsPerColumn = ((value > 0) ? value : 0);
			}
		}

		public LegendEntryList Entries
		{
			get
			{
				return this.entries;
			}
			set
			{
				this.entries = value;
			}
		}

		public kr SeriesList
		{
            get
			{
				if (this.series == null)
				{
					this.series = new kr();
				}
				return this.series;
			}
		}

		public bool Horizontal
		{
			get
			{
				return this.horizontal;
			}
			set
			{
				this.horizontal = value;
			}
		}

		/// <summary>
		/// These offsets steer a parent ItemCollection. A vertical legend (OffsetX 1) takes a share
		/// of leftover height in a vertical stack and fills the full height in a horizontal one.
		/// </summary>
		public override float OffsetX
		{
			get
			{
				return (!this.Horizontal) ? 1f : 0f;
			}
		}

		public override float OffsetY
		{
			get
			{
				return (!this.Horizontal) ? 0f : 1f;
			}
		}

		// Methods

		public override void PrepareRender(ChartRendererBase renderer)
		{
			// legendItems is rebuilt on every call, so earlier results are discarded.
			this.legendItems = new System.Collections.ArrayList(this.SeriesList.Count);
			SeriesLayer lastOptimalLabels = null;
			System.Collections.ArrayList labelsBuffer = new System.Collections.ArrayList();
            foreach (LegendItem3 current in this.SeriesList)
            {
                if (current.fit && current.fjg != null && current.fjg.Visible && current.fjc)
                {
                    // Markers are buffered per layer and flushed when the layer changes, so each
                    // run of consecutive series from one layer is added as a block.
                    if (lastOptimalLabels != current.fjg)
                    {
                        FlushLabels(lastOptimalLabels, labelsBuffer);
                        lastOptimalLabels = current.fjg;
                    }
                    LegendMarker[] markers = current.fjg.Renderer.__ne7f768df8fcf6314906b7528(current);
                    if (markers != null)
                    {
                        labelsBuffer.AddRange(markers);
                    }
                }
            }
            FlushLabels(lastOptimalLabels, labelsBuffer);
			if (this.entries != null)
			{
				foreach (LegendEntry current2 in this.entries)
				{
                    this.legendItems.Add(new LegendItem2(current2));
				}
			}
			foreach (LegendMarker current3 in this.legendItems)
			{
                // Every item takes the legend's own label style before it is prepared.
                current3.Style = ((IAxis)this).Style;
                current3.PrepareRender(renderer);
			}
            this.BuildLayout();
            base.PrepareRender(renderer);
		}

        /// <summary>
        /// layer is non-null whenever the buffer has items, because the buffer only fills after a
        /// layer has been recorded. Blocks whose layer renderer is a SeriesRendererBase are
        /// reversed before they are appended.
        /// </summary>
        private void FlushLabels(SeriesLayer layer, System.Collections.ArrayList buffer)
        {
            if (buffer.Count > 0)
			{
                if (layer.Renderer is SeriesRendererBase)
					buffer.Reverse();
                this.legendItems.AddRange(buffer);
				buffer.Clear();
			}
		}

        private void BuildLayout()
        {
            this.Items = new ItemCollection(ItemCollection.Orientation.Horizontal);
			if (legendItems.Count == 0)
				return;
			int columns;
			if (columnCount == 0)
			{
				if (itemsPerColumn == 0)
				{
					columns = 1;
				}
				else
				{
					// For example, 7 items with ItemsPerColumn 3 give ceil(7 / 3) = 3 columns.
					columns = (int)System.Math.Ceiling((double)legendItems.Count / (double)itemsPerColumn);
				}
			}
			else
			{
				columns = columnCount;
			}
            ChartElement2[] blocks = new ChartElement2[columns];
			for (int j = 0; j < columns; j++)
			{
                ChartElement2 block = new ChartElement2();
                block.Items = new ItemCollection(ItemCollection.Orientation.Vertical);
				blocks[j] = block;
                this.Items.Add(block, ItemCollection.Alignment.Near);
			}
			// Horizontal deals items round-robin, so with 3 columns, items 0, 3 and 6 land in the
			// first column.
			if (horizontal)
			{
				int j = 0;
				foreach (LegendMarker lip in legendItems)
				{
					blocks[j].Items.Add(lip, ItemCollection.Alignment.Near);
					if (++j >= columns) 
						j = 0;
				}
			}
			else
			{
                int j = 0;
				// Otherwise the columns are filled in turn: 7 items in 3 columns give perColumn 3,
				// so the columns hold 3, 3 and 1 items.
				int perColumn = (int)System.Math.Ceiling((double)legendItems.Count / (double)columns);
				int column = 0;
				foreach (LegendMarker lip2 in legendItems)
				{
					blocks[column].Items.Add(lip2, ItemCollection.Alignment.Near);
					if (++j >= perColumn)
					{
						column++;
						j = 0;
					}
				}
			}
		}

		// Fields

		private LegendEntryList entries;
        private System.Collections.ArrayList legendItems;
        private kr series;
        /// <summary>
        /// Defaults to a single column, so ItemsPerColumn only matters once ColumnCount is set to
        /// 0.
        /// </summary>
        private int columnCount = 1;
        private int itemsPerColumn;
        private bool horizontal;
	}
}
