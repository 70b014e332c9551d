/*
 * Lays out and draws chart legend blocks. LegendLayout2 stores elements with a LegendItemLayout
 * each. MeasureItems draws every visible element to get its MeasuredSize and sums the sizes.
 * Arrange then gives each element a rectangle: either at fixed offsets inside the bounds, or one
 * after another along its orientation, with leftover space shared by padding weights.
 * LegendMarkerGroup collects entries from the visible series and from custom items, and spreads
 * them over vertical column layouts inside a horizontal one. LegendMarkerEntry and its subclasses
 * size and draw a marker plus text, and LegendMarker draws one data marker with optional
 * decoration text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using BlockAlignment = GrapeCity.QuaveRen.Chart.Core.Objects.Alignment;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	//---------------------------------------------------------------------------
	// Data structures
	//

	// This is a helper structure holding alignment information
    internal struct LegendItemLayout
	{	
		// Block is positioned independently of the stacking context
		public bool IsPositioned;

		// Alignment within the stacking context
		public LegendLayout2.Alignment LayoutAlignment;

		// Precise alignment
		public BlockAlignment ObjectAlignment;

		// Offset of a block upper-left corner along the horizontal direction
		public int OffsetX;

		// Offset of a block upper-left corner along the vertical direction
		public int OffsetY;

		//- Constructors -------------------------------------------------------

		public LegendItemLayout(LegendLayout2.Alignment alignment)
		{
			// Stacked layout: there are no offsets and ObjectAlignment is Auto, so Arrange reads
			// only LayoutAlignment for such an item.
			IsPositioned = false;
			LayoutAlignment = alignment;
			ObjectAlignment = BlockAlignment.Auto;
			OffsetX = OffsetY = 0;
		}

		/// <summary>
		/// Positioned layout: negative offsets are clamped to zero, so (-5, 3) gives OffsetX 0 and
		/// OffsetY 3. LayoutAlignment is assigned only so every field is set; Arrange's positioned
		/// branch never reads it.
		/// </summary>
		public LegendItemLayout(BlockAlignment alignment, int offsetX, int offsetY)
		{
			IsPositioned = true;
			ObjectAlignment = alignment;
			OffsetX = Math.Max(0, offsetX);
			OffsetY = Math.Max(0, offsetY);
			LayoutAlignment = LegendLayout2.Alignment.Start;
		}
	};
	

	//---------------------------------------------------------------------------
	// Stackable legend block
	//

	// Stacked sets of legend blocks are processed during layout by this class. A
	// helper class and structure are used for managing general alignment information
	// controlling how blocks are positions within the set bounds during final layout
    internal class LegendLayout2 : IMeasurable
	{
		/// <summary>
		/// Through IMeasurable the layout reports StackedWidth as its left margin, StackedHeight as
		/// its right margin and PaddedSize as its extent.
		/// </summary>
		float IMeasurable.LeftMargin => StackedWidth;
		float IMeasurable.RightMargin => StackedHeight;
		SizeF IMeasurable.Extent => PaddedSize;
		//- Internal types -----------------------------------------------------
		internal enum Orientation
		{
			Vertical,Horizontal
		}

		internal enum Alignment
		{
			/// <summary>
			/// Places a stacked block across the stacking direction in Arrange: at the start edge,
			/// centred, or at the end edge.
			/// </summary>
			Start,Center,End
		}

		//- Private data -------------------------------------------------------
		private SizeF paddedSize;
		/// <summary>
		/// Elements in insertion order; the order of the stacked items is the order in which
		/// Arrange places them.
		/// </summary>
		private StyledElementCollection items;
		private Orientation orientation;
		/// <summary>
		/// Boxed LegendItemLayout values keyed by each element's index in items, so every lookup
		/// goes through IndexOfElement.
		/// </summary>
		private Hashtable layouts;
		/// <summary>
		/// Size of the stacked (non-positioned) blocks only, set by MeasureItems. Because it starts
		/// empty, calling Arrange before measuring applies no scaling and treats the whole bound as
		/// free space.
		/// </summary>
		private SizeF contentSize = Size.Empty;

		//- Constructors -------------------------------------------------------
		public LegendLayout2(Orientation orientation)
		{
			items = new StyledElementCollection();
			this.orientation = orientation;
			layouts = new Hashtable();
		}

		~LegendLayout2()
		{
			items.Clear();
			layouts.Clear();
		}

		//- Layout accessors ---------------------------------------------------
		public StyledElementCollection Items
		{
			get { return items; }
		}

		/// <summary>
		/// Adds the element only when it is not already present. Calling this again for the same
		/// element replaces its layout instead of adding a duplicate.
		/// </summary>
		public void SetLayout(ChartElement element,LegendItemLayout layout)
		{
			int index = items.IndexOfElement(element);
			if (index < 0)
				index = items.Add(element);
			layouts[index] = layout;
		}

		public void AddAligned(ChartElement element,Alignment alignment)
		{
			SetLayout(element,new LegendItemLayout(alignment));
		}

		/// <summary>
		/// Places every visible item. Positioned items get a rectangle from their alignment and
		/// offsets. Stacked items get consecutive cells along the orientation, scaled down when the
		/// content overflows and widened by their weighted share of the free space.
		/// </summary>
		public void Arrange(ChartRendererBase renderer,RectangleF bounds)
		{
			// Calculate scaling factors
			if (float.IsNaN(contentSize.Width) || float.IsNaN(contentSize.Height))
				throw new ChartException(StringTable.GetString(50256));
			// Scaling only shrinks, and only when content overflows by more than 3 units. Content
			// width 200 in bounds 150 gives scaleX = 150/201 ≈ 0.746; content 152 in bounds 150
			// keeps scale 1.
			float scaleX = 1,scaleY = 1;
			if (contentSize.Width > bounds.Width + 3f)
				scaleX = bounds.Width/(contentSize.Width + 1f);
			if (contentSize.Height > bounds.Height + 3f)
				scaleY = bounds.Height/(contentSize.Height + 1f);

			// Find out which positions are fixed and calculate space available for dynamic blocks
			float dynamicTotal,freeSpace;
			// The weight total comes from StackedWidth or StackedHeight. freeSpace is what remains
			// along the stacking axis once the scaled content is taken out.
			if (orientation == Orientation.Vertical)
			{
				dynamicTotal = StackedWidth;
				freeSpace = bounds.Height - contentSize.Height*scaleY;
			}
			else
			{
				dynamicTotal = StackedHeight;
				freeSpace = bounds.Width - contentSize.Width*scaleX;
			}

			// Calculate units positions and sizes
            RectangleF cell = new RectangleF(bounds.Location,SizeF.Empty);
			foreach (StyledElement item in items)
			{
				if (!item.IsVisible)
					continue;
				ChartElement element = item as ChartElement;
				LegendItemLayout layout = (LegendItemLayout) layouts[items.IndexOfElement(item)];
				
				// Calculate unit size
				if (layout.IsPositioned)
				{
					// Layout unit in independent space
					SizeF size = SizeF.Empty;
					// A block that overflows the bounds by more than 3 units after its offset is
					// trimmed to the remaining space. Bounds 100, measured 90 and offset 20 give
					// 110 > 103, so the width is 80. The result is floored and kept at least 2.
					size.Width = Math.Max(
						(float) Math.Floor(element.MeasuredSize.Width + layout.OffsetX > bounds.Width + 3f
						? bounds.Width - layout.OffsetX
						: element.MeasuredSize.Width),2);
					size.Height = Math.Max(
						(float) Math.Floor(element.MeasuredSize.Height + layout.OffsetY > bounds.Height + 3f
						? bounds.Height - layout.OffsetY
						: element.MeasuredSize.Height),2);
					RectangleF rect = new RectangleF(bounds.Location,size);

					// Horizontal aligment
					if (layout.ObjectAlignment == BlockAlignment.Auto       ||
						layout.ObjectAlignment == BlockAlignment.Left       ||
						layout.ObjectAlignment == BlockAlignment.BottomLeft ||
						layout.ObjectAlignment == BlockAlignment.TopLeft    )
						rect.Offset(layout.OffsetX, 0);

					else if (layout.ObjectAlignment == BlockAlignment.Right       ||
						layout.ObjectAlignment == BlockAlignment.BottomRight ||
						layout.ObjectAlignment == BlockAlignment.TopRight    )
						rect.Offset(bounds.Width-rect.Width - layout.OffsetX, 0);

					
					// Vertical aligment
					if (layout.ObjectAlignment == BlockAlignment.Auto     ||
						layout.ObjectAlignment == BlockAlignment.Top      ||
						layout.ObjectAlignment == BlockAlignment.TopLeft  ||
						layout.ObjectAlignment == BlockAlignment.TopRight )
                    {
                        rect.Offset(0, layout.OffsetY);

                      }
					
					else if (layout.ObjectAlignment == BlockAlignment.Bottom      ||
						layout.ObjectAlignment == BlockAlignment.BottomRight ||
						layout.ObjectAlignment == BlockAlignment.BottomLeft  )
						rect.Offset(0,  bounds.Height-rect.Height-layout.OffsetY);
						

					
					// Vertical centering
					if (layout.ObjectAlignment == BlockAlignment.Left   ||
						layout.ObjectAlignment == BlockAlignment.Right  ||
						layout.ObjectAlignment == BlockAlignment.Center ) 
						rect.Offset(0, (bounds.Height-rect.Height)/2);
						
						
			
					// Horizontal centering
					if (layout.ObjectAlignment == BlockAlignment.Top    ||
						layout.ObjectAlignment == BlockAlignment.Bottom ||
						layout.ObjectAlignment == BlockAlignment.Center ) 
						rect.Offset((bounds.Width-rect.Width)/2, 0);	
						


					// Snaps to whole pixels: the position is floored and the size is rounded up,
					// so the block never shrinks below its computed size.
					rect.Location = new PointF(
						(float) Math.Floor(rect.Left),
						(float) Math.Floor(rect.Top));

					rect.Width = (float) Math.Ceiling(rect.Width);
					rect.Height = (float) Math.Ceiling(rect.Height);

					// The final rectangle is handed to the element together with the renderer
					// through __n3114c4ff5dc468eb97abec67.
					element.__n3114c4ff5dc468eb97abec67(renderer,rect);
				}
				else
				{					
					// Will be positioned during dynamic layout
					SizeF size = new SizeF(
						(float) Math.Floor(element.MeasuredSize.Width*scaleX),
						(float) Math.Floor(element.MeasuredSize.Height*scaleY));
					Alignment alignment = layout.LayoutAlignment;
					// Vertical stack: the cell height is the scaled measured height, and X is
					// reset for each item so alignment shifts never add up.
					if (orientation == Orientation.Vertical)
					{
						// Vertical layout
						cell.Height = size.Height;
						cell.X = bounds.X;

						// Scale by dynamic ratio
						if (dynamicTotal > 0 && element.LeftPadding > 0)
						{
							// Each weighted block takes its share of the free space, and both
							// totals are reduced so the remainder goes to later blocks. With
							// freeSpace 60 and weights 1 and 2 (total 3), the first block gets
							// floor(20) = 20 and the second gets 40 of the remaining 40.
							float extra = (float) Math.Floor(freeSpace*element.LeftPadding/dynamicTotal);
							cell.Height += extra;
							freeSpace -= extra;
							dynamicTotal -= element.LeftPadding;
						}

						// A block with non-zero TopPadding fills the full width; otherwise it
						// keeps its own width and is aligned.
						if (element.TopPadding > 0)
						{
							cell.Width = bounds.Width;
						}
						else
						{
							cell.Width = size.Width;
							switch (alignment)
							{
								case Alignment.Start: 
									break;
								case Alignment.Center: 
									// The difference is cast to int before dividing, so the
									// division is integer division. Width 101 and size 40 give
									// 61/2 = 30.
									cell.X += (int) (bounds.Width - size.Width)/2;
									break;
								case Alignment.End : 
									cell.X += (int) (bounds.Width - size.Width);
									break;
							}
						}
					}
					else
					{
						// Horizontal layout
						cell.Width = size.Width;
						// Horizontal stack: Y is reset for each item, and the TopPadding weight
						// decides the extra width.
						cell.Y = bounds.Y;

						// Scale by dynamic ratio
						if (dynamicTotal > 0 && element.TopPadding > 0)
						{
							float extra = (float) Math.Floor(freeSpace*element.TopPadding/dynamicTotal);
							cell.Width += extra;
							freeSpace -= extra;
							dynamicTotal -= element.TopPadding;
						}

						// A block with non-zero LeftPadding fills the full height; otherwise it is
						// aligned vertically using float division.
						if (element.LeftPadding > 0)
						{
							cell.Height = bounds.Height;
						}
						else
						{
							cell.Height = size.Height;
							switch (alignment)
							{
								case Alignment.Start: 
									break;
								case Alignment.Center: 
									cell.Y += (bounds.Height-size.Height)/2;
									break;
								case Alignment.End: 
									cell.Y += bounds.Height-size.Height;
									break;
							}
						}
					}

					// Finish alignment: ensure that whole block is aligned correctly
					cell.Width = Math.Max(cell.Width,2);
					// No cell is handed out smaller than 2 by 2.
					cell.Height = Math.Max(cell.Height,2);
					element.__n3114c4ff5dc468eb97abec67(renderer, cell);
					
					// Moves the cell past the block just placed and zeroes its length, so the next
					// item starts right after it.
					if (orientation == Orientation.Vertical)
					{
						// Vertical layout
						cell.Y += cell.Height;
						cell.Height = 0;
					}
					else
					{
						// Horizontal layout
						cell.X += cell.Width;
						cell.Width = 0;
					}
				}
			}
		}

		/// <summary>
		/// Draws each visible item so its MeasuredSize is current. Stacked items are summed along
		/// the orientation and maxed across it; in a horizontal stack, items of 50x20 and 30x25
		/// give 80x25. Positioned items need their size plus twice the offset, and paddedSize takes
		/// the larger of the two extents.
		/// </summary>
		public void MeasureItems(ChartRendererBase renderer)
		{
			// Part 1: collect set size
			float width=0,height=0;
			float floatingWidth=0,floatingHeight=0;
			foreach (StyledElement item in items)
			{
				if (!item.IsVisible)
					continue;
				((ChartElement)item).Draw(renderer);
				SizeF size = ((ChartElement)item).MeasuredSize;
				
				LegendItemLayout layout = (LegendItemLayout) layouts[items.IndexOfElement(item)];
				if (layout.IsPositioned)
				{
					// Unit positioned independently
					floatingWidth = Math.Max(floatingWidth,size.Width + 2*layout.OffsetX);
					floatingHeight = Math.Max(floatingHeight,size.Height + 2*layout.OffsetY);
				}
				else if (orientation == Orientation.Horizontal)
				{
					// Unit positioned in stacking context, horizontal orientation
					width += size.Width;
					height = Math.Max(height,size.Height);
				}
				else
				{
					// Unit positioned in stacking context, vertical orientation
					width = Math.Max(width,size.Width);
					height += size.Height;
				}
			}
			contentSize = new SizeF(width,height);
			paddedSize = new SizeF(Math.Max(width,floatingWidth),Math.Max(height,floatingHeight));
		}
		

		public SizeF PaddedSize
		{
			get { return paddedSize; }
		}

		public SizeF ContentSize
		{
			get { return contentSize; }
		}


		/// <summary>
		/// Elements not in this layout count as not floating.
		/// </summary>
		internal bool IsFloating(StyledElement element)
		{
			int index = items.IndexOfElement(element);
			if (index < 0)
				return false;
			return ((LegendItemLayout)layouts[index]).IsPositioned;
		}

		/// <summary>
		/// Vertical: the sum of the left margins of the visible stacked items. Horizontal: the
		/// smallest of them, starting from 100000, so with no visible stacked items the result is
		/// 100000.
		/// </summary>
		public float StackedWidth
		{
			get
			{
				float total = 0;
				if (orientation == Orientation.Vertical)
				{
					foreach (StyledElement item in items)
						if (item.IsVisible && !IsFloating(item))
						{
							IMeasurable measurable = (IMeasurable) item;
							total += measurable.LeftMargin;
						}
				}
				else
				{
					total = 100000;
					foreach (StyledElement item in items)
						if (item.IsVisible && !IsFloating(item))
						{
							IMeasurable measurable = (IMeasurable) item;
							total = (float) Math.Min(total,measurable.LeftMargin);
						}
				}
				return total;
			}
		}

		/// <summary>
		/// Mirrors StackedWidth with right margins: summed for horizontal orientation, minimum
		/// (default 100000) for vertical.
		/// </summary>
		public float StackedHeight
		{
			get
			{
				float total = 0;
				if (orientation == Orientation.Horizontal)
				{
					foreach (StyledElement item in items)
						if (item.IsVisible && !IsFloating(item))
						{
							IMeasurable measurable = (IMeasurable) item;
							total += measurable.RightMargin;
						}
				}
				else
				{
					total = 100000;
					foreach (StyledElement item in items)
						if (item.IsVisible && !IsFloating(item))
						{
							IMeasurable measurable = (IMeasurable) item;
							total = (float) Math.Min(total,measurable.RightMargin);
						}
				}
				return total;
			}
		}
	};


	//---------------------------------------------------------------------------
	// Multi-Column Legend block
	//


	// Multi-column unit
	internal class LegendMarkerGroup : ChartElement
	{
		//- Private data -------------------------------------------------------
		private int rowCount = 1;
        /// <summary>
        /// Custom items, wrapped into entries after all series entries during Draw.
        /// </summary>
        private LegendItemCollection entries;
		/// <summary>
		/// Rebuilt on every Draw.
		/// </summary>
		private System.Collections.ArrayList units;
        private DataSeriesCollection series;
		private int columnCount;
		private bool stacked;

		//- Constructors -------------------------------------------------------
		public LegendMarkerGroup()
		{
		}

		//- Accessors ----------------------------------------------------------
		public int RowCount
		{
			// Non-positive values become 0, which LayoutUnits reads as "not set". The default is
			// one row.
			get { return rowCount; }
			set { rowCount = value>0?value:0; }
		}

		public int ColumnCount
		{
			get { return columnCount; }
			set { columnCount = value>0?value:0; }
		}


        public LegendItemCollection Entries
        {
          get {return entries;}
          set {entries = value;}
        }

        /// <summary>
        /// Created on first access, so callers never see null.
        /// </summary>
        public DataSeriesCollection Series
        {
          get 
          {
            if(series==null)
              series = new DataSeriesCollection();
            return series;
          }
        }

		public bool Stacked
		{
			get { return stacked; }
			set { stacked = value; }
		}

		//- Layout unit accessors ----------------------------------------------
		public override float LeftPadding
		{
			// Stacked groups weigh 1 on TopPadding and non-stacked groups weigh 1 on LeftPadding.
			// Arrange uses these to stretch the group or give it a share of the free space
			// depending on the parent's orientation.
			get { return (Stacked?0.0f:1.0f); }
		}

		public override float TopPadding
		{
			get { return (Stacked?1.0f:0.0f); }
		}

		//- Scalable implementation --------------------------------------------
		public override void Draw(ChartRendererBase renderer)
		{
			// Collect items
			units = new System.Collections.ArrayList(Series.Count);
			// Series of one owner layer are collected in pending and flushed by AddLayerUnits
			// whenever the owner changes and once after the loop.
			ChartLayer layer = null;
			System.Collections.ArrayList pending = new System.Collections.ArrayList();
			foreach (DataSeries dataSeries in Series)
            {
				if (!dataSeries.Enabled || dataSeries.Owner == null)
					continue;
				if (!dataSeries.Owner.Visible || !dataSeries.Visible)
					continue;
				if (layer != dataSeries.Owner)
				{
					// On the first flush layer is still null, but pending is empty then, so
					// AddLayerUnits only clears it.
					AddLayerUnits(layer,pending);
					layer = dataSeries.Owner;
				}
				LegendEntryBase[] layerUnits = dataSeries.Owner.IndexMap.CreateLegendEntries(dataSeries);
				// A series whose index map yields no entries adds nothing.
				if (layerUnits == null)
					continue;
				pending.AddRange(layerUnits);
			}
			AddLayerUnits(layer,pending);

			// Wrap multicolumn features to units
			if (entries!=null)
			{
				foreach (LegendItem2 entry in entries)
				{
					units.Add(new LegendMarkerEntry(entry));
				}
			}
			// Every unit takes the group's style and is drawn first so its measured size is known
			// before LayoutUnits arranges it.
			foreach (LegendEntryBase unit in units)
			{
				unit.Style = this.Style;
				unit.Draw(renderer);
			}
			LayoutUnits();

			// Layout self
			base.Draw(renderer);
		}

		/// <summary>
		/// Moves pending entries into units; entries from a SeriesDataProcessor map are reversed
		/// first. layer is only dereferenced when pending has entries.
		/// </summary>
		private void AddLayerUnits(ChartLayer layer,System.Collections.ArrayList pending)
		{
			if (pending.Count > 0)
			{
				if (layer.IndexMap is SeriesDataProcessor)
					pending.Reverse();
				units.AddRange(pending);
			}
			pending.Clear();
		}

		private void LayoutUnits()
		{
			// Layout main block in horizontal direction
			DataSource = new LegendLayout2(LegendLayout2.Orientation.Horizontal);
			if (units.Count == 0)
				return;

			// Let out columns of rows if specified explicitly

			// Rows of column
            int count,index;
            ChartElement column;
            
			// With rows unset and ColumnCount set, columnCount is the number of entries per
			// column. Seven units with columnCount 3 give ceil(7/3) = 3 columns.
			if (rowCount == 0 && ColumnCount != 0)
			{
				count = (int) Math.Ceiling(units.Count/(double) columnCount);
				ChartElement[] columns = new ChartElement[count];
				for (index = 0;index < count;++index)
				{
					column = new ChartElement();
					column.DataSource = new LegendLayout2(LegendLayout2.Orientation.Vertical);
					columns[index] = column;
					DataSource.AddAligned(column,LegendLayout2.Alignment.Start);
				}
				// Stacked mode deals units round-robin: unit i goes to column i mod count.
				if (Stacked)
				{
					// Arrange by rows
					index = 0;
					foreach (LegendEntryBase unit in units)
					{
						columns[index].DataSource.AddAligned(unit,LegendLayout2.Alignment.Start);
						if (++index >= count)
							index = 0;
					}
				}
				else
				{
					// Arrange by columns
					index = 0;
					int filled = 0;
					// Otherwise columns fill in turn with perColumn units each. Seven units over 3
					// columns give perColumn 3, so the columns hold 3, 3 and 1.
					int perColumn = (int) Math.Ceiling(units.Count/(double) count);
					foreach (LegendEntryBase unit in units)
					{
						columns[index].DataSource.AddAligned(unit,LegendLayout2.Alignment.Start);
						if (++filled >= perColumn)
						{
							++index;
							filled = 0;
						}
					}
				}
				return;
			}
            
			// Let out columns of rows according to the number of columns specified
			if (rowCount == 0)
				count = 1;
            else
                count = rowCount;

			ChartElement[] groups = new ChartElement[count];
			for (index = 0;index < count;++index)
			{
				column = new ChartElement();
				column.DataSource = new LegendLayout2(LegendLayout2.Orientation.Vertical);
				groups[index] = column;
				DataSource.AddAligned(column,LegendLayout2.Alignment.Start);
			}
			if (Stacked)
			{
				// Arrange by rows
				index = 0;
				foreach (LegendEntryBase unit in units)
				{
					groups[index].DataSource.AddAligned(unit,LegendLayout2.Alignment.Start);
					if (++index >= count)
						index = 0;
				}
			}
			else
			{
				// Arrange by columns
				index = 0;
				int filled = 0;
				int perColumn = (int) Math.Ceiling(units.Count/(double) count);
				foreach (LegendEntryBase unit in units)
				{
					groups[index].DataSource.AddAligned(unit,LegendLayout2.Alignment.Start);
					if (++filled >= perColumn)
					{
						++index;
						filled = 0;
					}
				}
			}
		}
	};


	//---------------------------------------------------------------------------
	// Single-column Legend block
	//


	// Single-column unit
	internal abstract class LegendEntryBase : ChartElement
	{
		//- Constructors -------------------------------------------------------
		protected LegendEntryBase() 
		{
		}

		//- Layout unit accessors ----------------------------------------------
		public override float LeftPadding
		{
			// Entries carry no weight, so parent layouts give them no extra space and place them
			// by LayoutAlignment.
			get { return 0; }
		}

		public override float TopPadding
		{
			get { return 0; }
		}
	};


	// Host for stand backdrop entity management
    internal class LegendMarkerEntry : LegendEntryBase
	{
		//- Data members -------------------------------------------------------
        private LegendItem2 item;

		// Constructor for old architecture of Standard legend
        public LegendMarkerEntry(StdLegendMarkers markers,DataSeries series, string text) 
			: this(markers,series.Style as BorderStyle2,text,series.Marker) {}





		/// <summary>
		/// Set by EstimateMarkerSize during GetDefaultSize and read when drawing; it stays empty
		/// until the entry is measured.
		/// </summary>
		protected Size markerSize = Size.Empty;


		// Constructor for current architecture of standard legend
		public LegendMarkerEntry(StdLegendMarkers markers, BorderStyle2 style, string text, LegendMarker marker) 
		{
            // Builds the item from the style: the fill becomes the background, the stroke becomes
            // a zero-width LineBorder, and the border line is used for line markers.
            item = new LegendItem2();
            item.Markers = markers;
            item.Text = text;
            item.Label = marker;
            if (style!=null)
			{
                item.Placement = style.Fill;
                item.Layout = new LineBorder(style.Stroke,0);
                item.Line = style.BorderLine;
			}

			// Bar markers of a ShadowStyle use its shadow fill instead of the normal fill.
			if (style is ShadowStyle)
				if (markers==StdLegendMarkers.Bar)
	              item.Placement = (style as ShadowStyle).ShadowFill; 
		}

		// Constructor for old architecture of perticipation method
		public LegendMarkerEntry(LegendItem2 item) 
		{
			// Wraps an existing item; it is not copied.
			this.item = item;
		}

		//- Layout unit protected members --------------------------------------
        protected override SizeF GetDefaultSize(ChartRendererBase renderer)
		{
			// Calculate layout for static layout unit
			TextLabel label = new TextLabel(Style.ToTextFormat(),PointF.Empty,item.Text);
			// Height is 1.4 times the text height, rounded. Text of 20x10 gives height 14 and a
			// marker of 17x8, so the size is 20+5+17 = 42 wide and max(14, 12) = 14 high.
			RectangleF textBounds = renderer.Measure(label).Bounds;
			int height  = (int) (textBounds.Height*1.40f + 0.5f);
			EstimateMarkerSize(height);
			return new SizeF((float) ((int) textBounds.Width + 5 + markerSize.Width),Math.Max(height,markerSize.Height+4));
		}

		protected override void DrawContent(ChartRendererBase renderer)
		{
			// Draw at specified location
			RectangleF bounds = Bounds;

			// Marker
			bounds.Offset(0, 5);
			float scaleX = 1,scaleY = 1;
			// Factors only shrink, and only when the assigned bounds are smaller than the measured
			// size.
			if (bounds.Width < MeasuredSize.Width)
				scaleX = bounds.Width/MeasuredSize.Width;
			if (bounds.Height < MeasuredSize.Height)
				scaleY = bounds.Height/MeasuredSize.Height;
			// Markers are drawn with ShouldTransform on, and the caller's setting is restored
			// afterwards.
			bool transform = renderer.ShouldTransform;
			renderer.ShouldTransform = true;
			RectangleF markerBounds = new RectangleF(
				bounds.X,
				bounds.Y,
				markerSize.Width*scaleX,
				markerSize.Height*scaleY);
			DrawMarkers(renderer,markerBounds);
			renderer.ShouldTransform = transform;

			// Text
			if (item.Text!=string.Empty)
			{
				bool failed = false;
				TextStyle2 style = new TextStyle2();
				style.Size = Style.Size;
				style.Color = Style.Color;
				style.Font = Style.Font;
				Font font = style.Font;
				try
				{
					// The font shrinks by the smaller scale factor but not below size 1. If the
					// font cannot be created, no text is drawn.
					style.Font = new Font(
						font.FontFamily,
						Math.Max(font.Size*Math.Min(scaleX,scaleY),1),
						font.Style,font.Unit,font.GdiCharSet,font.GdiVerticalFont);
				}
				catch
				{
					style.Font = font;
					failed = true;
				}
				if (failed)
					return;

				Shape2 format = style.ToTextFormat();
				// Text starts 5 units right of the scaled marker, anchored at its top-left corner.
				format.Anchor = TextAnchor.TopLeft;
				renderer.AddItem(
					new TextLabel(format,
					new PointF(
					bounds.Left + markerSize.Width*scaleX + 5,
					bounds.Top),item.Text));
			}
		}

		private void DrawMarkers(ChartRendererBase renderer,RectangleF bounds)
		{
			// Paint markers
			for (LegendItem2 current = item;current != null;current = null)
			{
				// Background
				if (current.Placement != null)
				{
					Backdrop backdrop = current.Placement.Backdrop;
					backdrop.InvertedY = false;
				}
				// The symbol box is inset by 1 on the left and right.
				bounds.Inflate(-1,0);
				ChartItem symbol = CreateSymbol(current,bounds);
				if (symbol!=null)
					renderer.AddItem(symbol);
				if (current.Label != null)
				{
					LegendMarker marker = current.Label;
					int savedSize = marker.Size;
					// The marker is drawn at 45% of the entry height (height 14 gives 6), and its
					// own size is restored afterwards.
					marker.Size = (int)(MeasuredSize.Height*0.45f);

					PointF center = new PointF(bounds.Left + markerSize.Width/2,bounds.Top + bounds.Height/2f);
					// Runs once, drawing at the centre of the marker box.
					for (int i=0;i<1;++i)
					{
						if (marker.Backdrop != null)
							marker.Backdrop.Backdrop.InvertedY=false;
						marker.Render(renderer,center,null);
						center.X += markerSize.Width/2;
					}
					marker.Size = savedSize;
				}
			}
		}

		//- ActiveChart architecture compatibility features --------------------
		protected virtual void EstimateMarkerSize(int height)
		{
			// Guess size by text size
			markerSize = new Size((int) (height*1.2f + 0.5f),(int) (height*0.6f + 0.5f));
		}

		/// <summary>
		/// Line markers draw a horizontal line at half the marker height, and only when a line
		/// exists. Bar and Area markers draw a filled rectangle. Any other kind returns null, so
		/// only the Label marker appears.
		/// </summary>
		protected virtual ChartItem CreateSymbol(LegendItem2 entry,RectangleF bounds)
		{
			// Create marker-specific drawable
			ChartItem symbol = null;
			switch (entry.Markers)
			{
				case StdLegendMarkers.Line:
				{
					GrapeCity.QuaveRen.Chart.Graphics.Line line = entry.Line;
					if (line != null)
					{
						bounds.Offset(0,markerSize.Height/2);
						symbol = new FilledPolyline(entry.Line,bounds.Location,new PointF(bounds.Right,bounds.Top));
					}
				}
					break;
				case StdLegendMarkers.Bar:
				case StdLegendMarkers.Area:
				{
					GrapeCity.QuaveRen.Chart.Graphics.Line border = entry.Layout != null && entry.Layout.Line != null
						? entry.Layout.Line.Clone() as GrapeCity.QuaveRen.Chart.Graphics.Line
						: new GrapeCity.QuaveRen.Chart.Graphics.Line();							
					// Border weight is capped at 4, and the rectangle is inset by floor(weight/2)
					// so a thick border stays inside; weight 3 gives an inset of 1.
					border.Weight = Math.Min(4,border.Weight);
					if (border.Weight > 1)
						bounds = RectangleF.Inflate(
							bounds,
							-((float) Math.Floor((float) (border.Weight/2))),
							-((float) Math.Floor((float) (border.Weight/2))));

					RectanglePolygon polygon = new RectanglePolygon(
						border,null,
						bounds.X,
						bounds.Y,
						bounds.Width,
						bounds.Height);
					
					if (entry.Placement != null)
					{
                        entry.Placement.Backdrop.FitToRectangle(bounds);
						polygon.Fill = entry.Placement.Backdrop;
					}
					// Area markers start their outline at the middle of the left edge.
					if (entry.Markers == StdLegendMarkers.Area)
						polygon.FirstPoint = new PointF(bounds.X,bounds.Y + bounds.Height/2);
					
					symbol = polygon;
				}
					break;
			}
			return symbol;
		}

		// Replaces formulary variables with actual values
		internal static string FormatLabel(DataSeries series,BorderStyle2 style,int index)
		{
			// Uses the style name; a null style gives an empty label. Text containing '{' is
			// passed to the owner layer's FormatLabelText for the given point index.
			string text = string.Empty;
			if (style != null)
				text = style.Name;
			if (text.IndexOf('{') >= 0 && series != null && series.Owner != null)
				text = series.Owner.FormatLabelText(series,index,text);
			return text; 
		}
	};


	// Single-column unit with multiple entities
	internal sealed class LegendShapeEntry : LegendMarkerEntry
	{
		//- Private data -------------------------------------------------------
		private DataSeries series;

		//- Constructors -------------------------------------------------------
		public LegendShapeEntry(DataSeries series,string text) : base(StdLegendMarkers.None,series,text)
		{
			// The base constructor receives StdLegendMarkers.None; this class draws its symbol
			// from the series style instead.
			this.series = series;
		}

		//- ActiveChart architecture compatibility features --------------------
		protected override void EstimateMarkerSize(int height)
		{
			// Guess size by text size
			markerSize = new Size((int) (height*1.2f + 0.5f),(int) (height*1.5f + 0.5f));
		}

		protected override ChartItem CreateSymbol(LegendItem2 entry,RectangleF bounds)
		{
			// Create marker-specific drawable
			ErrorBarElement symbol = new ErrorBarElement();
			// The glyph is centred horizontally and spans the full height, with inner marks at one
			// third and two thirds.
			symbol.ErrorBar = series.Style as ErrorBarStyle;
			symbol.SetBounds(
				bounds.Left + bounds.Width/2,
				bounds.Top,
				bounds.Bottom,
				bounds.Top + bounds.Height/3,
				bounds.Top + bounds.Height*2/3); 
			return symbol;
		}
	};


	// Single-column unit with multiple entities
	internal sealed class LegendBarEntry : LegendMarkerEntry
	{
		//- Private data -------------------------------------------------------
		private DataSeries series;
		private bool showMarks;

		//- Constructors -------------------------------------------------------
		public LegendBarEntry(DataSeries series,string text,bool showMarks) : base(StdLegendMarkers.None,series,text)
		{
			this.series = series;
			this.showMarks = showMarks;
		}

		//- ActiveChart architecture compatibility features --------------------
		protected override void EstimateMarkerSize(int height)
		{
			// Guess size by text size
			markerSize = new Size((int) (height*1.2f + 0.5f),(int) (height*1.5f + 0.5f + 5f));
		}

		protected override ChartItem CreateSymbol(LegendItem2 entry,RectangleF bounds)
		{
			// Create marker-specific drawable
			StickElement symbol = new StickElement();
			symbol.Style = series.Style as LeaderLineStyle;
			// Without showMarks both inner positions are passed as 0.
			symbol.SetPosition(
				bounds.Left + bounds.Width/2,
				bounds.Top,
				bounds.Bottom,
				showMarks?bounds.Top + bounds.Height/3:0,
				showMarks?bounds.Top + bounds.Height*2/3:0); 
			return symbol;
		}
	};
	

	// Marker for classical legend (simple legend, custom legend, etc.)
	internal class LegendMarker : MouseAwareElement
	{
		//- Property members ---------------------------------------------------
		private bool showMarker;			  // Marker availability flag
		/// <summary>
		/// Default size 5; negative sizes are clamped to 0 by the setter.
		/// </summary>
		private int size = 5;	      // Marker size

		private MarkerType kind;       // Type of marker layout
		private BackdropElement backdrop; // Marker frame i.e. background of marker
		private Line outline;             // Pointer to border of a frame or custom line
		private AlignedTextElement decoration;              // Pointer to associated marker text
		private float thickness = 1;

		//- Public data members ------------------------------------------------
		internal enum MarkerType
		{None,Point,Square,Circle,Triangle,InvTriangle,Diamond,Pyramid,Cross}

		//- Constructors -------------------------------------------------------
		public LegendMarker()
		{
		}

		//- Accessors ----------------------------------------------------------
		
		public bool ShowMarker
		{
			get { return showMarker; }
			set { showMarker = value; }
		}
        
		public int Size
		{
			get { return size; }
			set { size = (value<0)? 0:value; }
		}

		public MarkerType Kind
		{
			get { return kind; }
			set { kind = value; }
		}

		public BackdropElement Backdrop
		{
			get { return backdrop; }
			set { backdrop = value; }
		}
        
		public Line Outline
		{
			get { return outline; }
			set { outline = value; }
		}
        
		public AlignedTextElement Decoration
		{
			get { return decoration; }
			set { decoration = value; }
		}
        
		public float Thickness
		{
			get { return thickness; }
			set { thickness = value; }
		}

		// Helper method draws specified marker
		public void Render(ChartRendererBase renderer,PointF location,string text)
		{
			// A hidden marker returns before the anti-alias setting is applied, so the apply and
			// reset stay paired.
			if (!ShowMarker)
				return;
			ChartRendererBase target = renderer;
			target.ApplyAntiAlias(antiAlias);
			// A shape is drawn only for a real kind with positive size, and only when there is a
			// backdrop or an outline to paint it with.
			if (kind != MarkerType.None && Size > 0)
			{
				if (Backdrop != null || Outline != null)
				{
					DataMarker dataMarker = new DataMarker(kind,location,Size);
					if (outline != null)
						dataMarker.Outline = outline;
					if (Backdrop != null)
					{
						// The backdrop is fitted to a square of side size centred on the location;
						// size 6 gives a 6x6 box starting 3 units up and left.
						RectangleF frame = new RectangleF(location,SizeF.Empty);
						frame.Inflate(size/2f,size/2f);
						Backdrop.Backdrop.FitToRectangle(frame);
						dataMarker.Backdrop = Backdrop.Backdrop;
					}
					renderer.AddItem(dataMarker);
				}
			}
			if (decoration != null)
			{
				bool transform = renderer.ShouldTransform;
				// Decoration text is drawn with ShouldTransform off, and the caller's setting is
				// restored afterwards.
				renderer.ShouldTransform = false;
				decoration.DrawText(renderer,location,text,size);
				renderer.ShouldTransform = transform;
			}
			renderer.ResetAntiAlias(antiAlias);
		}
	};
}
