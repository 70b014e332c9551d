namespace C1.Framework
{
	using System;
	using System.ComponentModel;
	using System.Drawing;

	/// <summary>
	/// Two-dimensional grid panel.
	/// </summary>
	internal class GridPanel : BasePanel
	{
		/// <summary>
		/// Collection of rows in this grid.
		/// </summary>
		[CLSCompliant(false)]
		protected GridRowCollection _rows;

		/// <summary>
		/// Collection of columns in this grid.
		/// </summary>
		[CLSCompliant(false)]
		protected GridColumnCollection _cols;

		/// <summary>
		/// Space between rows and columns.
		/// </summary>
		[CLSCompliant(false)]
		protected int _cellSpacing;

		/// <summary>
		/// Maximum row span of any cell.
		/// </summary>
		[CLSCompliant(false)]
		protected int _maxRowSpan;

		/// <summary>
		/// Indicates whether there's a spanned cell.
		/// </summary>
		[CLSCompliant(false)]
		protected bool _hasSpans;

		/// <summary>
		/// Specifies whether all rows should have the same height.
		/// </summary>
		[CLSCompliant(false)]
		protected bool _uniformRows;

		/// <summary>
		/// Specifies whether all columns should have the same width.
		/// </summary>
		[CLSCompliant(false)]
		protected bool _uniformColumns;
        
		/// <summary>
        /// Initializes a new instance of the <see cref="GridPanel" /> class.
        /// Create a panel, with specified style and subdivisions.
		/// </summary>
		/// <param name="style">Style</param>
		/// <param name="rows">Rows</param>
		/// <param name="cols">Columns</param>
		public GridPanel(Style style, int rows, int cols)
		{
			Style = style;
			_rows = new GridRowCollection(this);
			_cols = new GridColumnCollection(this);
			for (int row = 0; row < rows; row++)
				_rows.Add();
			for (int col = 0; col < cols; col++)
				_cols.Add();
			// A grid's children are its rows, and each row's children are its cells in column
			// order.
			_children = _rows;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="GridPanel" /> class.
        /// Create a panel, with specified style and no subdivisions.
		/// </summary>
		/// <param name="style">Style</param>
		public GridPanel(Style style) : this(style, 0, 0) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridPanel" /> class.
        /// Create a panel with no style (panel), with specified number of rows and columns.
		/// </summary>
		/// <param name="rows">Rows</param>
		/// <param name="columns">Columns</param>
		public GridPanel(int rows, int columns) : this((Style) null, rows, columns) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridPanel" /> class.
        /// Create a panel with no style(panel), with no subdivisions.
		/// </summary>
		public GridPanel() : this((Style) null, 0, 0) { }

		/// <summary>
		/// Gets a <see cref="GridCell"/> object to pass to the layout/render engine.
		/// </summary>
		/// <param name="row">Row</param>
		/// <param name="col">Column</param>
		public GridCell this[int row, int col]
		{
			get
			{
				while (row >= Rows.Count)
					Rows.Add();
				while (col >= Columns.Count)
					Columns.Add();
				return new GridCell(this, row, col);
			}
		}

		/// <summary>
		/// Gets the collections of rows in this grid.
		/// </summary>
		public GridRowCollection Rows
		{
			get { return _rows; }
		}

		/// <summary>
		/// Gets the collections of columns in this grid.
		/// </summary>
		public GridColumnCollection Columns
		{
			get { return _cols; }
		}

		/// <summary>
		/// Gets/sets the spacing between rows and columns.
		/// </summary>
		public int CellSpacing
{
	get { return _cellSpacing; }
	set
	{
		if (value != _cellSpacing)
		{
			_cellSpacing = value;
			SetDirty();
		}
	}
}

		/// <summary>
		/// Specifies whether all columns should have the same width.
		/// </summary>
		public bool UniformColumnWidths
		{
			get { return _uniformColumns; }
			set
			{
				if (_uniformColumns != value) 
				{
					_uniformColumns = value; 
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Specifies whether all rows should have the same height.
		/// </summary>
		public bool UniformRowHeights
		{
			get { return _uniformRows; }
			set
			{
				if (_uniformRows != value) 
				{
					_uniformRows = value; 
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Lays out this grid.
		/// </summary>
		/// <param name="g">
		/// C1.Win.GridPanelElement.Graphics
		/// </param>
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				bool rtl = RightToLeft;

				ComputeColumns(g);
				ComputeRows(g);
				ComputeLocations();

				// compute new size
				Rectangle cb = ContentBounds;
				cb.Size = Size.Empty;
				if (Rows.Count > 0)
					cb.Height = Rows.Last.Bounds.Bottom - cb.Y + CellSpacing;
				if (Columns.Count > 0 && Rows.Count > 0)
					cb.Width = Rows.Last.Bounds.Right - cb.X + CellSpacing;
				cb = RenderStyle.Inflate(cb);
				SetSize(cb.Size);


				_hasSpans = false;
				_maxRowSpan = 1;
				for (int row = 0; row < Rows.Count; row++)
				{
					GridRow gridRow = Rows[row];
					gridRow.SpanHeight = -1;
					if (gridRow.Visible)
					{
						for (int col = 0; col < gridRow.Children.Count; col++)
						{
							Element child = gridRow.Children[col];
							GridColumn gridCol = Columns[col];
							if (child != null && gridCol.Visible)
							{
								child.Location = new Point(gridCol.Left, 0);
								Rectangle cellBounds = new Rectangle(
									gridCol.Left, 0, 
									gridCol.Width, gridRow.Height);
								int rowSpan = gridRow.GetSpan(col, true);
								if (rowSpan > 1)
								{
									int lastRow = Math.Min(row + rowSpan - 1, Rows.Count - 1);
									// Shrink the span to its last visible row. The span's own row
									// is visible here, so the loop stops at row at the latest.
									for (; !Rows[lastRow].Visible; lastRow--);
									cellBounds.Height = Rows[lastRow].Bounds.Bottom - gridRow.Top;
									_hasSpans = true;
									_maxRowSpan = Math.Max(_maxRowSpan, rowSpan);
									gridRow.SpanHeight = Math.Max(gridRow.SpanHeight, cellBounds.Height);
								}
								int colSpan = gridRow.GetSpan(col, false);
								if (colSpan > 1)
								{
									int lastCol = Math.Min(col + colSpan - 1, Columns.Count - 1);
									// Shrink the span to its last visible column. The cell's own
									// column is visible, so this loop ends no lower than col.
									for (; Columns[lastCol].Visible == false; lastCol--);
									if (!rtl)
										cellBounds.Width = Columns[lastCol].Bounds.Right - gridCol.Left;
									else
									{
										int left = Columns[lastCol].Bounds.Left;
										cellBounds.Width = cellBounds.Right - left;
										cellBounds.X = left;
									}
									_hasSpans = true;
								}
								child.SetBounds(g, cellBounds);
							}
						}
						gridRow.SetDirty(false);
					}
				}
				// Visibility of covered cells is rebuilt after the bounds are set and spans have
				// been collected.
				FixupSpans();
			}
			SetDirty(false);
		}

		/// <summary>
		/// Renders this grid.
		/// </summary>
		/// <param name="g">
		/// C1.Win.GridPanelElement.Graphics
		/// </param>
		/// <param name="r">Rectangle</param>
		public override void Render(Graphics g, Rectangle r)
		{
			if (r.Width <= 0 || r.Height <= 0 || !Visible || !g.IsVisible(r))
			{
				return;
			}
			if (IsDirty)
			{
				Layout(g);
			}
			RenderContent(g, r);
			if (!HasChildren)
			{
				return;
			}
			Rectangle cellRect = RenderStyle.Deflate(r);
			if (!g.IsVisible(cellRect))
			{
				return;
			}
			Rectangle cb = Rectangle.Ceiling(g.ClipBounds);
			int start = FindStartRow(cb.Top - r.Y);
			for (int row = start; row < Rows.Count; row++)
			{
				GridRow gridRow = Rows[row];
				if (gridRow.Visible)
				{
					Rectangle gridBounds = gridRow.Bounds;
					gridBounds.Offset(r.Location);
					gridBounds.Intersect(cellRect);
					if (gridBounds.Top > cb.Bottom)
					{
						break;
					}
					gridRow.Render(g, gridBounds);
				}
			}
		}

		/// <summary>
		/// Clones this element.
		/// </summary>
		/// <returns>A deep copy of this element.</returns>
		public override Element Clone()
		{
			GridPanel copy;
			// The memberwise copy shares the collections, so new row and column collections are
			// built for the copy, and _children is pointed at the new rows.
			copy = (GridPanel) MemberwiseClone();
			copy._parent = null;

			// clone rows.
			copy._rows = new GridRowCollection(copy);
			copy._children = copy._rows;
			foreach (GridRow row in Rows)
				copy._rows.Add(row.Clone());

			// clone columns.
			copy._cols = new GridColumnCollection(copy);
			foreach (GridColumn col in Columns)
				copy._cols.Add(col.Clone());

			return copy;
		}

		#region helper methods

		// helper method (returns null instead of dying)
		Element GetElement(int row, int col)
		{
			GridRow gridRow = Rows[row];
			if (col >= gridRow.Children.Count)
				return null;
			return gridRow.Children[col];
		}

		// checks the whole grid for REAL span values
		void FixupSpans()
		{
			if (!_hasSpans)
				return;

			// reconstruct Visible status
			for (int row = 0; row < Rows.Count; row++)
				foreach (Element e in Rows[row].Children)
					if (e != null)
						e.Visible = true;
			// First every cell is made visible, then every cell covered by another cell's span is
			// hidden again. Only the anchor cell, at the top-left of the span, stays visible.
			for (int row = 0; row < Rows.Count; row++)
			{
				GridRow gridRow = Rows[row];
				if (gridRow.HasSpans)
				{
					for (int col = 0; col < Columns.Count; col++)
					{
						int rowSpan = gridRow.GetSpan(col, true);
						int colSpan = gridRow.GetSpan(col, false);
						if (rowSpan > 1 || colSpan > 1)
						{
							int lastRow = Math.Min(row + rowSpan - 1, Rows.Count - 1);
							int lastCol = Math.Min(col + colSpan - 1, Columns.Count - 1);
							if (lastRow > row || lastCol > col)
							{
								for (int i = row; i <= lastRow; i++)
								{
									ElementList elements = Rows[i].Children;
									for (int j = col; j <= lastCol && j < elements.Count; j++)
									{
										if (i != row || j != col)
										{
											Element e = elements[j];
											if (e != null)
												e.Visible = false;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		void ComputeColumns(Graphics g)
		{
			// reset row widths
			foreach (GridRow gridRow in Rows)
				if (gridRow.Visible && gridRow.AutoSize)
					gridRow.Width = -1;

			// assign column widths
			bool needDistribute = false;
			for (int col = 0; col < Columns.Count; col++)
			{
				GridColumn gridCol = Columns[col];
				if (gridCol.Visible && gridCol.AutoWidth)
				{
					int newWidth = 0;
					int minWidth = -1;
					for (int row = 0; row < Rows.Count; row++)
					{
						// The indexer adds rows and columns when the indices are past the end, so
						// reading cells here can grow the grid.
						GridCell cell = this[row, col];
						Element child = cell.Element;
						if (child != null && child.Visible)
						{
							if (child.AutoWidth)
							{
								child.Layout(g);
							}
							// A spanned cell's width is split evenly over its columns. Example: a
							// width of 90 spanning 3 columns asks for 30 each.
							newWidth = Math.Max(newWidth, child.Width / cell.ColSpan);
							if (child is ParagraphElement)
								minWidth = Math.Max(minWidth, ((ParagraphElement)child).MaxChildWidth);
						}
					}
					gridCol.SetWidth(newWidth);
					// MinWidth keeps the larger of the old value and the paragraph's widest
					// child. With no paragraphs, minWidth stays -1, which the fixed-width path
					// treats as "no minimum".
					gridCol.MinWidth = Math.Max(minWidth, gridCol.MinWidth);
					needDistribute = true;
				}
			}

			if (needDistribute)
			{
				// compute column widths in "stretch-fit" mode
				if (UniformColumnWidths)
					DistributeUniform();
				else
					DistributeColumns();
			}
		}

		// ensure all columns have the same width
		void DistributeUniform()
		{
			if (AutoWidth)
			{
				int newWidth = 0;
				foreach (GridColumn col in Columns)
					if (col.Visible && col.AutoWidth && col.Width > newWidth)
						newWidth = col.Width;
				foreach (GridColumn col in Columns)
					if (col.Visible && col.AutoWidth)
						col.Width = newWidth;
			}
			else
			{
				int visibleCols = 0;
				foreach (GridColumn col in Columns)
					if (col.Visible)
						visibleCols++;
				// The loop body always runs exactly once, because it ends in an unconditional
				// break.
				for (int colsLeft = visibleCols;;)
				{
					// Visible fixed-width columns keep their widths. What is left after spacing is
					// split evenly over the auto-width columns, and integer division drops the
					// remainder.
					int targetWidth = ContentBounds.Width;
					targetWidth -= (visibleCols + 1) * CellSpacing;
					foreach (GridColumn col in Columns)
						if (col.Visible && !col.AutoWidth)
						{
							targetWidth -= col.Width;
							colsLeft--;
						}
					if (colsLeft > 0)
					{
						targetWidth /= colsLeft;
						foreach (GridColumn col in Columns)
							if (col.Visible && col.AutoWidth)
								col.Width = targetWidth;
					}
					break;
				}
			}
		}

		// adjust column widths to fill the grid
		void DistributeColumns()
		{
			int visibleCols = 0;
			foreach (GridColumn col in Columns)
				if (col.Visible)
					visibleCols++;
			if (AutoWidth)
			{
				// special case: dynamic width

				// layout the parent as far as we can go.
				Element e;
				// Walk up through auto-width parents. When a scroll panel is reached, or there are
				// no more parents, there is no width limit and the target becomes negative.
				for (e = Parent; e != null; e = e.Parent)
				{
					if (e is ScrollablePanel)
					{
						e = null;
						break;
					}
					if (e.AutoWidth == false)
						break;
				}

				int targetWidth = 
					e != null
					? Parent.ContentBounds.Width
					: -1;
				targetWidth -= (visibleCols + 1) * CellSpacing;
				targetWidth -= RenderStyle.Border.Width;
				// Columns narrower than an even share count as static and are never shrunk. With
				// no visible columns this divides by zero.
				int thresholdWidth = targetWidth / visibleCols;

				int autoWidths = 0;
				int staticWidths = 0;
				foreach (GridColumn col in Columns)
					if (col.Visible)
						if (col.AutoWidth && col.Width >= thresholdWidth)
							autoWidths += col.Width;
						else
							staticWidths += col.Width;

				if (targetWidth > 0 && autoWidths > 0)
				{
					float ratio = (float)(targetWidth - staticWidths) / autoWidths;
					// The auto grid only shrinks wide columns to fit. It never widens them.
					if (ratio < 1.0f)
						foreach (GridColumn col in Columns)
							if (col.Visible && col.AutoWidth && col.Width >= thresholdWidth)
								col.SetWidth((int)Math.Round(col.Width * ratio));
				}
			}
			else // fixed width
			{
				// fixed-size grid: adjust actual width to honor min widths.
				int targetWidth = ContentBounds.Width;
				targetWidth -= (visibleCols + 1) * CellSpacing;

				int autoWidths = 0;
				int staticWidths = 0;
				foreach (GridColumn col in Columns)
					if (col.Visible)
						if (col.AutoWidth)
							autoWidths += col.Width;
						else
							staticWidths += col.Width;

				if (targetWidth > 0 && autoWidths > 0)
				{
					float ratio = (float)(targetWidth - staticWidths) / autoWidths;
					foreach (GridColumn col in Columns)
					{
						if (col.Visible && col.AutoWidth)
						{
							int newWidth = (int)Math.Round(col.Width * ratio);
							// When a column is held at its minimum width, the ratio is worked out
							// again. This uses the other columns' old total, so columns later in
							// the list get the reduced share.
							if (col.MinWidth >= 0 && col.MinWidth > newWidth)
							{
								ratio = (float)(targetWidth - col.MinWidth + newWidth - staticWidths) / autoWidths;
								newWidth = col.MinWidth;
							}
							col.SetWidth(newWidth);
						}
					}
				}
			}
		}


		void ComputeRows(Graphics g)
		{
			bool needDistribute = false;
			int cs = CellSpacing;
			int[] rowHigh = new int[Rows.Count];
			for (int row = 0; row < Rows.Count; row++)
			{
				GridRow gridRow = Rows[row];
				if (gridRow.Visible && gridRow.AutoHeight)
				{
					for (int col = 0; col < Columns.Count; col++)
					{
						GridCell cell = this[row, col];
						Element child = cell.Element;
						if (child != null && child.Visible && Columns[col].Visible)
						{
							int width = Columns[col].Width;
							if (child.AutoHeight && width > 0)
							{
								// compute size with correct width
								for (int i = col + 1; i < col + cell.ColSpan && i < Columns.Count; i++)
									if (Columns[i].Visible)
									{
										width += cs;
										width += Columns[i].Width;
									}

								// keep the AutoWidth state of the child while computing the height.
								bool autoWidth = child.AutoWidth;
								int origWidth = child.Width;
								child.Width = width;
								child.Layout(g);
								child.Width = origWidth;
								child.SetFlags(Element.ElementFlags.AutoWidth, autoWidth);
							}
							// Each row the cell spans gets an equal share of the cell's height.
							// This indexes rows past the current one, and a span running past the
							// last row is clipped there.
							for (int i = 0; i < cell.RowSpan && row + i < rowHigh.Length; i++)
								rowHigh[row + i] = Math.Max(rowHigh[row + i], child.Height / cell.RowSpan);
						}
					}
					gridRow.SetHeight(rowHigh[row]);
					needDistribute = true;
				}
			}

			if (needDistribute)
			{
				// compute rows in uniform/no-uniform modes
				if (UniformRowHeights)
				    DistributeUniformHeights();
				else
					DistributeRowHeights();
			}
		}

		void DistributeUniformHeights()
		{
			// all auto rows have the same height
			if (AutoHeight)
			{
				int newHeight = 0;
				foreach (GridRow row in Rows)
					if (row.Visible && row.AutoHeight && row.Height > newHeight)
						newHeight = row.Height;
				foreach (GridRow row in Rows)
					if (row.Visible && row.AutoHeight)
						row.Height = newHeight;
			}
			else // fixed layout: distribute space equally
			{
				int visibleRows = 0;
				foreach (GridRow row in Rows)
					if (row.Visible)
						visibleRows++;
				for (int rowsLeft = visibleRows;;)
				{
					int targetHeight = ContentBounds.Height;
					targetHeight -= (visibleRows + 1) * CellSpacing;
					foreach (GridRow row in Rows)
						if (row.Visible && !row.AutoHeight)
						{
							targetHeight -= row.Height;
							rowsLeft--;
						}
					if (rowsLeft > 0)
					{
						targetHeight /= rowsLeft;
						foreach (GridRow row in Rows)
							if (row.Visible && row.AutoHeight)
								row.Height = targetHeight;
					}
					break;
				}
			}
		}

		void DistributeRowHeights()
		{
			if (!AutoHeight)
			{
				// fixed layout: adjust row heights to fill the grid
				int targetHeight, autoHeights, staticHeights;

				Rectangle cb = ContentBounds;
				targetHeight = cb.Height;
				int cs = CellSpacing;
				// All spacing gaps are subtracted first. Each hidden row then gives one gap back
				// in the loop below.
				targetHeight -= (Rows.Count + 1) * cs;
				autoHeights = 0;
				staticHeights = 0;
				foreach (GridRow row in Rows)
					if (row.Visible)
						if (row.AutoHeight)
							autoHeights += row.Height;
						else
							staticHeights += row.Height;
					else
						targetHeight += cs;

				if (targetHeight > 0 && autoHeights > 0)
				{
                    float ratio = (float)(targetHeight - staticHeights) / autoHeights;
					foreach (GridRow row in Rows)
						if (row.Visible && row.AutoHeight)
							row.SetHeight((int)Math.Round(row.Height * ratio));
				}
			}
		}

		void ComputeLocations()
		{
			int cs = CellSpacing;
			Point pt = Point.Empty;
			int width = 0;
			if (!RightToLeft)
			{
				// assign column left coordinates
				foreach (GridColumn col in Columns)
				{
					pt.X += cs;
					if (col.Visible)
					{
						col.Location = pt;
						pt.X += col.Width;
					}
				}
				width = pt.X + cs;
			}
			else
			{
				// Right-to-left columns are laid out leftward from a large fixed origin, and then
				// every left is shifted so the leftmost column starts at cs. Example: columns 50
				// and 30 with cs 2 give lefts 2 and 54 and a total width of 86.
				long rtlWidth = 1000000;
				pt.X = (int)rtlWidth;
				foreach (GridColumn col in Columns)
				{
					pt.X -= cs;
					if (col.Visible)
					{
						pt.X -= col.Width;
						col.Location = pt;
					}
				}
				// The trailing spacing is taken off before the shift, so the first visible column
				// on the left also gets one cs of margin.
				pt.X -= cs;
				width = (int)rtlWidth - pt.X;
				foreach (GridColumn col in Columns)
				{
					if (col.Visible)
						col.Left -= pt.X;
				}
			}

			// assign row tops, widths
			pt = ContentBounds.Location;
			foreach (GridRow row in Rows)
			{
				// Hidden rows still move down by one spacing but take no height, which matches the
				// gap given back in DistributeRowHeights.
				pt.Y += cs;
				row.Location = pt;
				row.SetWidth(width);
				if (row.Visible)
					pt.Offset(0, row.Height);
			}
		}

		/// <summary>
		/// Binary search assumes row tops ascend with index. It stops when high and low are
		/// adjacent and returns low, which is the last row probed whose top is above y. With zero
		/// rows, high starts at -1 and the loop still runs once and probes Rows[-1], so callers
		/// only reach this when the grid has children.
		/// </summary>
		int FindStartRow(int y)
		{
			int low = 0, high = Rows.Count - 1;
			do
			{
				int mid = (low + high) / 2;
				if (Rows[mid].Top < y)
					low = mid;
				else
					high = mid;
			}
			while (high - low > 1);
			// A cell spanning several rows is drawn by its first row, so back up by the largest
			// row span to catch spans that start above the clipped area. Example: low 10 and max
			// span 3 gives start row 7.
			if (_maxRowSpan > 1)
			{
				low -= _maxRowSpan;
				if (low < 0)
					low = 0;
			}
			return low;
		}

		#endregion
	}

	/// <summary>
	/// Provides access to a row and its corresponding cells.
	/// </summary>
	internal class GridRow : BasePanel
	{
		#region ** private fields

		// the cached row index (see Index below)
		int _index;

		// support for spans
		int _spanHeight;
		System.Collections.ArrayList _spans;

		#endregion

		/// <summary>
		/// Gets the grid owning this row.
		/// </summary>
		public GridPanel Grid
		{
			get { return (GridPanel) Parent; }
		}

		/// <summary>
		/// Gets a <see cref="GridCell"/> object to pass to the layout/render engine.
		/// </summary>
		/// <param name="col">Column</param>
		public GridCell this[int col]
		{
			get { return new GridCell(this, col); }
		}

		/// <summary>
		/// Internal helper method (for performance).
		/// </summary>
		public int Index
		{
			get
			{
				ElementList children = Parent.Children;
				// The cached index is checked against the parent list. If it is stale, every row's
				// index is rebuilt in one pass.
				if (_index < 0 || _index >= children.Count || children[_index] != this)
				{
					// the index was not known or was incorrect, fix all of them.
					int index = 0;
					foreach (GridRow row in children)
						row._index = index++;
				}
				return _index;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int SpanHeight
		{
			get { return _spanHeight; }
			set { _spanHeight = value; }
		}

		internal bool HasSpans
		{
			get { return _spans != null && _spans.Count > 0; }
		}

		internal int GetSpan(int col, bool rowSpan)
		{
			if (_spans == null || col >= _spans.Count)
			{
				return 1;
			}
			Dimensions spans = (Dimensions)_spans[col];
			// The span holds the row span in Width and the column span in Height. Values below 1
			// are read as 1.
			int span = rowSpan ? spans.Width : spans.Height; 
			return Math.Max(1, span);
		}

		internal void SetSpan(int col, bool rowSpan, int span)
		{
			if (_spans == null)
			{
				_spans = new System.Collections.ArrayList();
			}

			while (col >= _spans.Count)
			{
				_spans.Add(new Dimensions());
			}

			Dimensions spans = (Dimensions)_spans[col];
			if (rowSpan)
			{
				spans.Width = span;
			}
			else
			{
				spans.Height = span;
			}
			// Dimensions is stored in the list as a boxed copy, so the changed copy has to be
			// written back.
			_spans[col] = spans;
			SetDirty();
		}

		/// <summary>
		/// Ignore margins.
		/// </summary>
		/// <param name="g">Graphics object.</param>
		/// <param name="r">Rectangle.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			Rectangle cellRect = RenderStyle.Deflate(r);
			// A row that anchors a row span widens its clip down to the span's full height, so the
			// spanned cell draws into the rows below.
			if (SpanHeight > -1)
			{
				cellRect.Height = SpanHeight;
			}
			if (!g.IsVisible(cellRect))
			{
				return;
			}
			RenderContent(g, r);

			int total = Math.Min(Grid.Columns.Count, Children.Count);
			for (int i = 0; i < total; i++)
			{
				Element ce = Children[i];
				if (ce != null && ce.Visible && Grid.Columns[i].Visible)
				{
					Rectangle cr = ce.Bounds;
					cr.Offset(r.Location);
					cr.Intersect(cellRect);
					if (g.IsVisible(cr))
					{
						ce.Render(g, cr);
					}
				}
			}
		}

		/// <summary>
		/// Performs cursor hit testing.
		/// </summary>
		/// <param name="pt">
		/// A <see cref="Point"/>
		/// </param>
		/// <returns>
		/// A <see cref="Element"/>
		/// </returns>
		public override Element HitTest(Point pt)
		{
			// special case for rich text overflow: hit test cells with spanned rows.
			bool hasSpanRows = false;
			if (HasSpans)
			{
				foreach (Dimensions spans in _spans)
				{
					if (spans.Width > 1)
					{
						hasSpanRows = true;
						break;
					}
				}
			}

			// Rows that anchor a row span are hit-tested outside their own bounds, because their
			// cells reach into lower rows.
			if (!Visible || !Bounds.Contains(pt) && !hasSpanRows)
			{
				return null;
			}
			if (HasChildren)
			{
				pt.Offset(-Bounds.X, -Bounds.Y);
				for (int i = Children.Count - 1; i >= 0; i--)
				{
					Element child = Children[i];
					if (child != null)
					{
						Element target = child.HitTest(pt);
						if (target != null)
						{
							return target;
						}
					}
				}
				pt.Offset(Bounds.X, Bounds.Y);
			}
			return null;
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="GridRow"/> objects.
	/// </summary>
	internal class GridRowCollection : ElementList
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GridRowCollection"/> class.
		/// </summary>
		/// <param name="grid">Parent grid.</param>
		public GridRowCollection(GridPanel grid) : base(grid) { }

		/// <summary>
		/// Parent grid panel.
		/// </summary>
		public GridPanel Grid
		{
			get { return (GridPanel) Owner; }
		}

		/// <summary>
		/// Gets or sets the <see cref="GridRow"/> at the specified index.
		/// </summary>
		/// <value>The <see cref="GridRow"/>.</value>
		public new GridRow this[int index]
		{
			get { return (GridRow) base[index]; }
			set { base[index] = value; }
		}

		/// <summary>
		/// Adds a <see cref="GridRow"/> object to the collection.
		/// </summary>
		/// <returns>The index of the added <see cref="GridRow"/>.</returns>
		public int Add(GridRow value)
		{
			return base.Add(value);
		}

		/// <summary>
		/// Creates a new <see cref="GridRow"/> and add it to the collection.
		/// </summary>
		/// <returns>The index of the new <see cref="GridRow"/>.</returns>
		public int Add()
		{
			return Add(new GridRow());
		}
	}

}
