/*
 * A node in a layout tree that places one template area on the output grid and grows it to fit its
 * data items. Each node stores its Row and Column relative to its owning link, a span where Width
 * counts rows and Height counts columns, and its child LayoutNodes grouped by source ReportNode.
 * Absolute positions add the owning link's GetX or GetY. Expansion runs through a WorkQueue:
 * Expand waits until BeforeNode and AfterNode are expanded, and ExpandContents fetches items and
 * calls Replicate. Replicate first calls EnsureSpace, which measures the room along the path from
 * the expansion root and inserts rows or columns when it falls short, and then clones the node.
 * The Row, Column, Width and Height setters clear the cached bounds and ask the owning link to
 * reset its own.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
	/// <summary>
	/// 模板实例，多个模板实例可以共用一个模板
	/// </summary>
	/// <remarks>本类型仅供内部使用，不对外公开</remarks>
	internal class TemplateNode : IChangeTracker
	{
		/// <summary>
		/// Child links keyed by their Source; AddLink creates the list on first use, so one source
		/// can map to several links.
		/// </summary>
		private Dictionary<ReportNode, IList<LayoutNode>> _links;
		/// <summary>
		/// Expand returns at once when State is at or past Expanding, and resets State to
		/// NotExpanded when a parent is not ready yet, so a later Expand call can retry the node.
		/// </summary>
		public ExpansionState2 State;
		/// <summary>
		/// Taken from the section's NodeCounter when Context is set.
		/// </summary>
		public int Index;
		/// <summary>
		/// When true, DisplayValue returns null even if a value was set explicitly.
		/// </summary>
		public bool IsValueSuppressed;

		public TemplateNode2 Context
		{
			get { return _context; }
			set
			{
				// Setting the same context again does nothing, so the counter is not consumed
				// twice; a new context with a section takes the current counter as Index and
				// increments it, e.g. counter 5 gives Index 5 and leaves 6.
				if (_context != value)
				{
					_context = value;
					if (_context != null && _context.Section != null)
					{
						Index = _context.Section.NodeCounter;
						_context.Section.NodeCounter++;
					}
				}
			}
		}

		public LayoutNode Link
		{
			get { return _link; }
			set { _link = value; }
		}

		public SizeTable RowOffsets
		{
			get { return _rowOffsets; }
			set { _rowOffsets = value; }
		}

		public SizeTable ColumnOffsets
		{
			get { return _columnOffsets; }
			set { _columnOffsets = value; }
		}

		public IItem Cell
		{
			get
			{
				// Null while no context has been assigned.
				return Context?.SectionResult;
			}
		}

		/// <summary>
		/// Relative to the owning link; GetAbsoluteRow adds Link.GetX().
		/// </summary>
		public int Row
		{
			get
			{
				return _row;
			}
			set
			{
				if (_row != value)
				{
					_row = value;
					Invalidate();
				}
			}
		}

		public int Column
		{
			get
			{
				return _column;
			}
			set
			{
				if (_column != value)
				{
					_column = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Width is the row extent (ComputeBounds passes it as the row count and InsertRows grows
		/// it); Height is the column extent.
		/// </summary>
		public int Width { get => _width; set { if (_width != value) { _width = value; Invalidate(); } } }

		public int Height { get => _height; set { if (_height != value) { _height = value; Invalidate(); } } }

		public CellRange4 Bounds
		{
			get
			{
				// The cache holds the extent relative to this node's origin; reads shift it by Row
				// and Column, e.g. a cached (0,0,3,2) with Row 4 and Column 1 gives (4,1,3,2).
				if (!_bounds.HasValue)
				{
					ComputeBounds();
				}
				CellRange4 bounds = _bounds.Value;
				return new CellRange4(Row + bounds.Row, Column + bounds.Column, bounds.RowCount, bounds.ColumnCount);
			}
		}

		public ReportNode Changes
		{
			get { return _changes; }
			private set { _changes = value; }
		}

		public object DisplayValue
		{
			get
			{
				// Precedence: suppression, then an explicitly set value, then the cell value, then
				// the source's Target; Key/Code wrapping is applied last.
				if (IsValueSuppressed)
					return null;

				if (_displayValue != null)
					return _displayValue;

				object value = null;
				if (Cell != null)
				{
					value = Cell.Value;
				}
				else if (this.Changes.Target != null)
				{
					value = this.Changes.Target;
				}

				if (this.Changes.Template != null)
				{
					// When Key or Code is present, the value is formatted with the culture in
					// Comment and placed between Key and Code; a null value still yields Key
					// followed by Code.
					if (this.Changes.Key != null || this.Changes.Code != null)
					{
						value = RangeDependencies.FormatNumberForCulture(value, this.Changes.Comment);
						value = string.Concat(this.Changes.Key, value != null ? value.ToString() : null, this.Changes.Code);
					}
				}
				return value;
			}
			set
			{
				_displayValue = value;
			}
		}

		public int Level
		{
			get { return _level; }
			set { _level = value; }
		}

		public int GetAbsoluteRow()
		{
			// E.g. link GetX 10 and Row 2 give absolute row 12; an unlinked node reports its
			// relative Row.
			if (Link != null)
			{
				return Link.GetX() + Row;
			}
			return Row;
		}

		/// <summary>
		/// Maps each absolute row in the subtree to its source StartRow; offsets must cover every
		/// absolute row reached, and a later node that lands on the same row overwrites the earlier
		/// entry.
		/// </summary>
		public void FillRowIndex(int[] offsets)
		{
			offsets[this.GetAbsoluteRow()] = this.Changes.StartRow;
			foreach (TemplateNode child in this.Children)
			{
				child.FillRowIndex(offsets);
			}
		}

		public int GetAbsoluteColumn()
		{
			if (Link != null)
			{
				return Link.GetY() + Column;
			}
			return Column;
		}

		/// <summary>
		/// Finds the largest number of copies that any link for path[path.Count-1] holds, reached
		/// by walking path from level; span only ever grows, so callers start it at 0. E.g. two
		/// final links with 2 and 4 children leave span 4.
		/// </summary>
		public void MeasureSpan(IList<ReportNode> path, IList<int> indices, int level, ref int span)
		{
			ReportNode current = path[level];
			if (level == path.Count - 1)
			{
				foreach (LayoutNode link in this.Links[current])
				{
					if (span < link.Children.Count)
					{
						span = link.Children.Count;
					}
				}
			}
			else
			{
				int index = indices[level];
				ReportNode last = path[path.Count - 1];
				// When the current source expands the same way as the last one, only the copy at
				// indices[level] can contain the target; otherwise every copy is searched.
				if (current.Flags == last.Flags)
				{
					foreach (LayoutNode link in this.Links[current])
					{
						if (link.Children.Count > index)
						{
							link.Children[index].MeasureSpan(path, indices, level + 1, ref span);
						}
					}
				}
				else
				{
					foreach (LayoutNode link in this.Links[current])
					{
						foreach (TemplateNode child in link.Children)
						{
							child.MeasureSpan(path, indices, level + 1, ref span);
						}
					}
				}
			}
		}

		public void ShiftRows(ReportNode target, int count)
		{
			foreach (KeyValuePair<ReportNode, IList<LayoutNode>> pair in this.Links)
			{
				// A source that starts at or below the target's bottom edge moves its links down
				// by count, but only when it is top-level, a last sibling, or a direct child of
				// this node's source.
				if (pair.Key.StartRow >= target.BottomEdge)
				{
					if (pair.Key.Parent == null || pair.Key.NextSibling == null || pair.Key.Parent == this.Changes)
					{
						foreach (LayoutNode link in pair.Value)
						{
							link.OffsetX += count;
						}
					}
				}
				else if (pair.Key.Bounds.EndRow >= target.BottomEdge && pair.Key.Flags != Direction2.V)
				{
					foreach (LayoutNode link in pair.Value)
					{
						foreach (TemplateNode child in link.Children)
						{
							child.ShiftRows(target, count);
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes count new rows for the last source on path. Sources off the path are handled
		/// first: those below last move down and those straddling it shift their contents. The node
		/// at this level is then updated and the call recurses one level deeper.
		/// </summary>
		public void InsertRows(IList<ReportNode> path, IList<int> indices, int level, int count)
		{
			ReportNode current = path[level];
			ReportNode last = path[path.Count - 1];
			int index;
			foreach (KeyValuePair<ReportNode, IList<LayoutNode>> pair in this.Links)
			{
				if (pair.Key != current)
				{
					if (pair.Key.StartRow >= last.Bounds.EndRow)
					{
						foreach (LayoutNode link in pair.Value)
						{
							link.OffsetX += count;
						}
						continue;
					}
					if (pair.Key.Bounds.EndRow >= last.BottomEdge && pair.Key.Flags != Direction2.V)
					{
						foreach (LayoutNode link in pair.Value)
						{
							foreach (TemplateNode child in link.Children)
							{
								// A child whose source has children and spans every row of last
								// encloses the insertion, so it grows by count.
								if (child.Changes.HasChildren && child.Changes.StartRow <= last.Bounds.Row && child.Changes.BottomEdge >= last.Bounds.EndRow)
								{
									child.Width += count;
								}
								child.ShiftRows(last, count);
							}
						}
					}
				}
			}
			// Position of the copy along the path at this level, as recorded by FindExpansionRoot.
			index = indices[level];
			if (current.Flags == Direction2.V)
			{
				foreach (LayoutNode link in this.Links[current])
				{
					// Copies after the path copy move down, e.g. index 1 of 4 copies with count 3
					// moves copies 2 and 3 by 3 rows.
					for (int i = index + 1; i < link.Children.Count; i++)
					{
						link.Children[i].Row += count;
					}
					// At the final level only the later copies move; the guard also skips a link
					// with too few copies.
					if (level < path.Count - 1 && link.Children.Count > index)
					{
						link.Children[index].InsertRows(path, indices, level + 1, count);
						// Containment test: a source starting at row 2 with RowSpan 5 covers rows
						// up to 7, which encloses last at row 3 with 2 rows, so the copy grows; a
						// source starting below last is moved instead.
						if (current.StartRow <= last.Bounds.Row && current.StartRow + current.RowSpan >= last.Bounds.Row + last.Bounds.RowCount)
						{
							link.Children[index].Width += count;
						}
						else if (current.StartRow >= last.Bounds.Row + last.Bounds.RowCount)
						{
							OffsetNode(link.Children[index], count, 0);
						}
					}
				}
			}
			else
			{
				// A non-vertical source has no single path copy, so every copy receives the
				// insertion.
				foreach (LayoutNode link in this.Links[current])
				{
					foreach (TemplateNode child in link.Children)
					{
						child.InsertRows(path, indices, level + 1, count);
						if (current.StartRow <= last.Bounds.Row && current.StartRow + current.RowSpan >= last.Bounds.Row + last.Bounds.RowCount)
						{
							child.Width += count;
						}
						else if (current.StartRow >= last.Bounds.Row + last.Bounds.RowCount)
						{
							OffsetNode(child, count, 0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Column counterpart of ShiftRows, using RightEdge and OffsetY, with its own sibling test
		/// below and recursion that skips horizontal sources.
		/// </summary>
		public void ShiftColumns(ReportNode target, int count)
		{
			foreach (KeyValuePair<ReportNode, IList<LayoutNode>> pair in this.Links)
			{
				if (pair.Key.StartColumn >= target.RightEdge)
				{
					if (pair.Key.Parent == null || pair.Key.NextSibling == null || pair.Key.NextSibling == this.Changes)
					{
						foreach (LayoutNode link in pair.Value)
						{
							link.OffsetY += count;
						}
					}
				}
				else if (pair.Key.Bounds.EndColumn >= target.RightEdge && pair.Key.Flags != Direction2.H)
				{
					foreach (LayoutNode link in pair.Value)
					{
						foreach (TemplateNode child in link.Children)
						{
							child.ShiftColumns(target, count);
						}
					}
				}
			}
		}

		/// <summary>
		/// Column counterpart of InsertRows: OffsetY stands for OffsetX, Height for Width, and
		/// Direction2.H for Direction2.V.
		/// </summary>
		public void InsertColumns(IList<ReportNode> path, IList<int> indices, int level, int count)
		{
			ReportNode current = path[level];
			ReportNode last = path[path.Count - 1];
			int index;
			foreach (KeyValuePair<ReportNode, IList<LayoutNode>> pair in this.Links)
			{
				if (pair.Key != current)
				{
					if (pair.Key.StartColumn >= last.Bounds.EndColumn)
					{
						foreach (LayoutNode link in pair.Value)
						{
							link.OffsetY += count;
						}
						continue;
					}
					if (pair.Key.Bounds.EndColumn >= last.RightEdge && pair.Key.Flags != Direction2.H)
					{
						foreach (LayoutNode link in pair.Value)
						{
							foreach (TemplateNode child in link.Children)
							{
								if (child.Changes.HasChildren && child.Changes.StartColumn <= last.Bounds.Column && child.Changes.RightEdge >= last.Bounds.EndColumn)
								{
									child.Height += count;
								}
								child.ShiftColumns(last, count);
							}
						}
					}
				}
			}
			index = indices[level];
			if (current.Flags == Direction2.H)
			{
				foreach (LayoutNode link in this.Links[current])
				{
					for (int i = index + 1; i < link.Children.Count; i++)
					{
						link.Children[i].Column += count;
					}
					if (level < path.Count - 1 && link.Children.Count > index)
					{
						link.Children[index].InsertColumns(path, indices, level + 1, count);
						if (current.StartColumn <= last.Bounds.Column && current.StartColumn + current.ColumnSpan >= last.Bounds.Column + last.Bounds.ColumnCount)
						{
							link.Children[index].Height += count;
						}
						else if (current.StartColumn >= last.Bounds.Column + last.Bounds.ColumnCount)
						{
							OffsetNode(link.Children[index], 0, count);
						}
					}
				}
			}
			else
			{
				foreach (LayoutNode link in this.Links[current])
				{
					foreach (TemplateNode child in link.Children)
					{
						child.InsertColumns(path, indices, level + 1, count);
						if (current.StartColumn <= last.Bounds.Column && current.StartColumn + current.ColumnSpan >= last.Bounds.Column + last.Bounds.ColumnCount)
						{
							child.Height += count;
						}
						else if (current.StartColumn >= last.Bounds.Column + last.Bounds.ColumnCount)
						{
							OffsetNode(child, 0, count);
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves the node by rows and columns and subtracts the same amounts from the OffsetX and
		/// OffsetY of each of its own links; the setters invalidate cached bounds.
		/// </summary>
		private void OffsetNode(TemplateNode node, int rows, int columns)
		{
			node.Row += rows;
			node.Column += columns;
			foreach (IList<LayoutNode> links in node.Links.Values)
			{
				foreach (LayoutNode link in links)
				{
					link.OffsetX = link.OffsetX - rows;
					link.OffsetY = link.OffsetY - columns;
				}
			}
		}

		public void Invalidate()
		{
			// Propagates only when a cached value exists, so an already stale node stops the chain
			// of ResetBounds calls.
			if (_bounds.HasValue)
			{
				_bounds = null;
				Link?.ResetBounds();
			}
		}

		private void ComputeBounds()
		{
			// Starts from the node's own span at the origin and widens it with each link's bounds.
			CellRange4 bounds = new CellRange4(0, 0, Width, Height);
			foreach (KeyValuePair<ReportNode, IList<LayoutNode>> pair in this.Links)
			{
				// For a source with a parent and a next sibling, only one axis of the link bounds
				// counts: rows when that parent is this node's source, columns otherwise. All
				// other links are merged in full.
				if (pair.Key.Parent != null && pair.Key.NextSibling != null)
				{
					if (pair.Key.Parent == this.Changes)
					{
						foreach (LayoutNode link in pair.Value)
						{
							CellRange4 range = new CellRange4(link.Bounds.Row, bounds.Column, link.Bounds.RowCount, bounds.ColumnCount);
							bounds.ExpandToInclude(range);
						}
						continue;
					}
					foreach (LayoutNode link in pair.Value)
					{
						CellRange4 range = new CellRange4(bounds.Row, link.Bounds.Column, bounds.RowCount, link.Bounds.ColumnCount);
						bounds.ExpandToInclude(range);
					}
					continue;
				}
				foreach (LayoutNode link in pair.Value)
				{
					bounds.ExpandToInclude(link.Bounds);
				}
			}
			_bounds = bounds;
		}

		public IDictionary<ReportNode, IList<LayoutNode>> Links
		{
			get { return _links; }
		}

		public LayoutNode FindLink(ReportNode source, TemplateNode before, TemplateNode after)
		{
			// Matches both parents by reference and returns null when none match; the dictionary
			// indexer throws if the source has no entry.
			foreach (LayoutNode link in this.Links[source])
			{
				if (link.HorizontalParent == before && link.VerticalParent == after)
				{
					return link;
				}
			}
			return null;
		}

		public IList<TemplateNode> GetNodes(ReportNode source)
		{
			IList<LayoutNode> links = _links[source];
			// A single link returns its own Children list; several links are concatenated into a
			// new list.
			if (links.Count == 1) { return links[0].Children; }
			List<TemplateNode> combinedResults = new List<TemplateNode>();
			foreach (LayoutNode link in links)
			{
				combinedResults.AddRange(link.Children);
			}
			return combinedResults;
		}

		public IEnumerable<TemplateNode> Children
		{
			get
			{
				// Lazily yields every copy of every link, in dictionary order.
				foreach (IList<LayoutNode> links in this.Links.Values)
				{
					foreach (LayoutNode link in links)
					{
						foreach (TemplateNode child in link.Children)
						{
							yield return child;
						}
					}
				}
			}
		}

		public IEnumerable<TemplateNode> GetAllDescendants()
		{
			// Breadth-first walk whose set skips nodes reached through more than one link; this
			// node is included only if a descendant leads back to it.
			HashSet<TemplateNode> set = new HashSet<TemplateNode>();
			Queue<TemplateNode> q = new Queue<TemplateNode>();
			foreach (TemplateNode child in this.Children)
			{
				q.Enqueue(child);
			}
			while (q.Count > 0)
			{
				TemplateNode cur = q.Dequeue();
				if (!set.Contains(cur))
				{
					set.Add(cur);
					foreach (TemplateNode child in cur.Children)
					{
						q.Enqueue(child);
					}
				}
			}
			return set;
		}

		public IValueList Sheet
		{
			get { return _sheet; }
			set { _sheet = value; }
		}

		public SheetRegion Engine
		{
			get
			{
				// Null when no sheet is set.
				return this.Sheet?.Metadata.Line.Owner.Owner;
			}
		}

		public TemplateNode(ReportNode source)
		{
			_links = new Dictionary<ReportNode, IList<LayoutNode>>();
			// Backing fields are preset before the span setters run; _bounds is still null, so
			// Invalidate does nothing here.
			_width = 1;
			_height = 1;
			_level = -1;
			this.Changes = source;
			Width = source.RowSpan;
			Height = source.ColumnSpan;
			// Container sources get size tables with one zero entry per row and column of the
			// source bounds, keyed by sheet index; e.g. Bounds.Row 3 with 2 rows adds entries 3
			// and 4.
			if (this.Changes.Header == FillMode.Container)
			{
				RowOffsets = new SizeTable(null, true);
				ColumnOffsets = new SizeTable(null, false);
				for (int i = 0; i < this.Changes.Bounds.RowCount; i++)
				{
					RowOffsets.Add(i + this.Changes.Bounds.Row, 0d);
				}
				for (int i = 0; i < this.Changes.Bounds.ColumnCount; i++)
				{
					ColumnOffsets.Add(i + this.Changes.Bounds.Column, 0d);
				}
			}
		}

		public void Expand(WorkQueue queue)
		{
			if (State >= ExpansionState2.Expanding)
			{
				return;
			}
			// A node needs both parents fully expanded; otherwise it drops back to NotExpanded and
			// waits for a later Expand call.
			if (this.BeforeNode != null && this.BeforeNode.State < ExpansionState2.Expanded)
			{
				State = ExpansionState2.NotExpanded;
				return;
			}
			if (this.AfterNode != null && this.AfterNode.State < ExpansionState2.Expanded)
			{
				State = ExpansionState2.NotExpanded;
				return;
			}
			// Worksheet nodes fetch no items; they only mark themselves expanded and queue their
			// children.
			if (this.Changes.NodeKind == NodeKind.Worksheet)
			{
				State = ExpansionState2.Expanded;
				foreach (TemplateNode child in this.Children)
				{
					queue.Enqueue(child);
				}
				return;
			}
			ExpandContents(queue);
		}

		public void ExpandContents(WorkQueue queue)
		{
			State = ExpansionState2.Expanding;
			IList<TemplateNode2> items = null;
			// A source at Level -1 takes the items carried by the queue when there are any; other
			// sources read them from their parents' contexts.
			if (this.Changes.Level == -1 && queue.items != null)
			{
				items = queue.items;
			}
			else
			{
				items = GetSourceItems();
			}
			if (items != null && items.Count > 0)
			{
				// N items need N-1 extra copies; if space cannot be made, the node stays
				// NotExpanded and gets no contexts.
				if (items.Count > 1 && !Replicate(items.Count - 1))
				{
					State = ExpansionState2.NotExpanded;
					return;
				}
				for (int i = 0; i < items.Count; i++)
				{
					// The i-th item becomes the context of Link.Children[i].
					Link.Children[i].Context = items[i];
				}
			}
			// Containers finish their own subtree right away instead of queueing children.
			if (this.Changes.Header == FillMode.Container)
			{
				ExpandContainer();
				return;
			}
			foreach (TemplateNode node in Link.Children)
			{
				// Each copy is marked Calculated and its children go on the shared queue, even
				// when no items were found.
				node.State = ExpansionState2.Calculated;
				foreach (TemplateNode child in node.Children)
				{
					queue.Enqueue(child);
				}
			}
		}

		/// <summary>
		/// Adds count clones to the owning link, stepped by the source's bounds along its
		/// direction: horizontal sources step by columns, all others by rows. E.g. a 3-row source
		/// with count 2 places copies at Row 3 and Row 6.
		/// </summary>
		private bool Replicate(int count)
		{
			if (!EnsureSpace(count))
			{
				return false;
			}
			int columnStep = 0;
			int rowStep = 0;
			if (this.Changes.Flags == Direction2.H)
			{
				columnStep = this.Changes.Bounds.ColumnCount;
			}
			else
			{
				rowStep = this.Changes.Bounds.RowCount;
			}
			for (int i = 0; i < count; i++)
			{
				TemplateNode copy = this.Clone(true);
				copy.Row = rowStep * (i + 1);
				copy.Column = columnStep * (i + 1);
				Link.AddChild(copy);
			}
			return true;
		}

		/// <summary>
		/// Climbs through the parents, recording each source and the node's position in its link,
		/// until it reaches a worksheet node or a node with no parents, or steps once past an
		/// Overwrite source. The lists are then reversed so path ends with this node's source.
		/// </summary>
		private TemplateNode FindExpansionRoot(List<ReportNode> path, List<int> indices)
		{
			TemplateNode node = this;
			while ((node.BeforeNode != null || node.AfterNode != null) && node.Changes.NodeKind != NodeKind.Worksheet)
			{
				path.Add(node.Changes);
				indices.Add(node.Link.Children.IndexOf(node));
				if (node.Changes.Header == FillMode.Overwrite)
				{
					node = node.BeforeNode;
					break;
				}
				// The direction of this node's own source picks the parent: horizontal prefers
				// AfterNode, any other prefers BeforeNode.
				if (this.Changes.Flags == Direction2.H)
				{
					if (node.AfterNode != null)
					{
						node = node.AfterNode;
					}
					else
					{
						node = node.BeforeNode;
					}
				}
				else if (node.BeforeNode != null)
				{
					node = node.BeforeNode;
				}
				else
				{
					node = node.AfterNode;
				}
			}
			path.Reverse();
			indices.Reverse();
			return node;
		}

		private bool EnsureSpace(int count)
		{
			List<ReportNode> path = new List<ReportNode>();
			List<int> indices = new List<int>();
			TemplateNode root = FindExpansionRoot(path, indices);
			int available = 0;
			root.MeasureSpan(path, indices, 0, ref available);
			// available counts the copies that already fit; e.g. 3 items (count 2) with room for 1
			// leave 2 missing, and a 3-row vertical source then inserts 6 rows.
			int missing = count + 1 - available;
			if (missing <= 0)
			{
				return true;
			}
			if (this.Changes.Flags == Direction2.H)
			{
				int columns = this.Changes.Bounds.ColumnCount * missing;
				root.InsertColumns(path, indices, 0, columns);
				if (root.ColumnOffsets != null)
				{
					List<int> newIndices = new List<int>();
					int position;
					for (int i = 0; i < missing; i++)
					{
						for (int j = 0; j < this.Changes.Bounds.ColumnCount; j++)
						{
							newIndices.Add(this.Changes.Bounds.Column + j);
						}
					}
					// Index in the root's column table just after the existing copies: this node's
					// column offset from the root, plus the bounds offset inside the source, plus
					// the width of the copies that already fit.
					position = this.GetAbsoluteColumn() - root.GetAbsoluteColumn() + this.Changes.Bounds.Column - this.Changes.StartColumn + this.Changes.Bounds.ColumnCount * available;
					if (!root.ColumnOffsets.InsertIndices(position, newIndices))
					{
						return false;
					}
				}
			}
			else
			{
				int rows = this.Changes.Bounds.RowCount * missing;
				root.InsertRows(path, indices, 0, rows);
				if (root.RowOffsets != null)
				{
					List<int> newIndices = new List<int>();
					int position;
					for (int i = 0; i < missing; i++)
					{
						for (int j = 0; j < this.Changes.Bounds.RowCount; j++)
						{
							newIndices.Add(this.Changes.Bounds.Row + j);
						}
					}
					// E.g. absolute rows 10 and 4, bounds starting at StartRow, 3-row bounds and 1
					// available copy give position 6 + 0 + 3 = 9; the new entries repeat the
					// source's row indices once per missing copy.
					position = this.GetAbsoluteRow() - root.GetAbsoluteRow() + this.Changes.Bounds.Row - this.Changes.StartRow + this.Changes.Bounds.RowCount * available;
					if (!root.RowOffsets.InsertIndices(position, newIndices))
					{
						return false;
					}
				}
			}
			return true;
		}

		private void ExpandContainer()
		{
			// Expands the first Overwrite link's first copy to completion with a private queue and
			// records that link's bounds as the area.
			State = ExpansionState2.Calculated;
			CellRange4 area;
			area = default(CellRange4);
			foreach (KeyValuePair<ReportNode, IList<LayoutNode>> pair in this.Links)
			{
				if (pair.Key.Header == FillMode.Overwrite)
				{
					LayoutNode link = pair.Value[0];
					WorkQueue queue = new WorkQueue();
					queue.Enqueue(link.Children[0]);
					while (queue.Count > 0)
					{
						queue.Dequeue().Expand(queue);
					}
					area = link.Bounds;
					break;
				}
			}
			// Each FillRange source with a viewport is repeated enough times to cover the area's
			// rows, rounding up; e.g. 10 rows and a 4-row viewport need 3 copies, so 2 are added.
			foreach (KeyValuePair<ReportNode, IList<LayoutNode>> pair in this.Links)
			{
				if (pair.Key.Header == FillMode.FillRange && !pair.Key.Viewport.IsEmpty)
				{
					TemplateNode node = pair.Value[0].Children[0];
					int copies = area.RowCount / node.Changes.Viewport.RowCount;
					if (area.RowCount % node.Changes.Viewport.RowCount != 0)
					{
						copies++;
					}
					if (copies > 1)
					{
						node.Replicate(copies - 1);
					}
				}
			}
		}

		private IList<TemplateNode2> GetSourceItems()
		{
			IList<TemplateNode2> items = null;
			// With both parents, the items are the children of the BeforeNode context's link whose
			// YParent is the AfterNode context, or null if none matches; with one parent, the
			// first link of that parent's context is used.
			if (this.BeforeNode != null && this.AfterNode != null)
			{
				foreach (LayoutNode2 link in this.BeforeNode.Context.Links[this.Changes])
				{
					if (link.YParent == this.AfterNode.Context)
					{
						items = link.Children;
						break;
					}
				}
			}
			else if (this.BeforeNode != null)
			{
				items = this.BeforeNode.Context.Links[this.Changes][0].Children;
			}
			else
			{
				items = this.AfterNode.Context.Links[this.Changes][0].Children;
			}
			return items;
		}

		/// <summary>
		/// Breadth-first search upward through BeforeNode and AfterNode only, never into children;
		/// returns null for a null source or when no ancestor matches.
		/// </summary>
		public TemplateNode FindNode(ReportNode source)
		{
			if (source == null)
			{
				return null;
			}
			Queue<TemplateNode> q = new Queue<TemplateNode>();
			q.Enqueue(this);
			while (q.Count > 0)
			{
				TemplateNode cur = q.Dequeue();
				if (cur.Changes == source)
				{
					return cur;
				}
				if (cur.BeforeNode != null)
				{
					q.Enqueue(cur.BeforeNode);
				}
				if (cur.AfterNode != null)
				{
					q.Enqueue(cur.AfterNode);
				}
			}
			return null;
		}

		public void Recalculate(int rows, int columns)
		{
			// Uses the stored relative Row and Column, not the absolute position.
			this.Sheet.Metadata.Line.Owner.Owner.MergeCells(Row, Column, rows, columns);
		}

		public object GetCellValue()
		{
			// Requires an assigned context; Cell is null otherwise.
			return Cell.Value;
		}

		public IList<INode> GetDataItems()
		{
			// Data-field and workbook-level sources return their own cell's node, or null when
			// there is none. Other sources combine the items of BeforeNode and then AfterNode, so
			// they return a list that is never null but may be empty.
			if (this.Changes.Owner == FormulaNodeKind.DataField || this.Changes.IsWorkbookLevel)
			{
				if (Cell == null)
				{
					return null;
				}
				if (Cell.Node == null)
				{
					return null;
				}
				return new List<INode>() { Cell.Node };
			}
			List<INode> items = new List<INode>();
			if (this.BeforeNode != null)
			{
				IList<INode> beforeItems = this.BeforeNode.GetDataItems();
				if (beforeItems != null)
				{
					items.AddRange(beforeItems);
				}
			}
			if (this.AfterNode != null)
			{
				IList<INode> afterItems = this.AfterNode.GetDataItems();
				if (afterItems != null)
				{
					items.AddRange(afterItems);
				}
			}
			return items;
		}

		public TemplateNode BeforeNode
		{
			get
			{
				// Both parents come from the owning link and are null while the node is unlinked.
				return Link?.HorizontalParent;
			}
		}

		public TemplateNode AfterNode
		{
			get
			{
				return Link?.VerticalParent;
			}
		}

		public void AddLink(LayoutNode link)
		{
			// The node must be one of the link's parents; adding the same link twice stores it
			// twice.
			if (link.HorizontalParent != this && link.VerticalParent != this)
			{
				throw new InvalidOperationException();
			}
			IList<LayoutNode> links = null;
			if (!_links.TryGetValue(link.Source, out links))
			{
				links = new List<LayoutNode>();
				_links.Add(link.Source, links);
			}
			links.Add(link);
		}

		public void RemoveLink(LayoutNode link)
		{
			if (link.HorizontalParent != this && link.VerticalParent != this)
			{
				throw new InvalidOperationException();
			}
			IList<LayoutNode> links = null;
			// A list emptied by removal stays under its key.
			if (_links.TryGetValue(link.Source, out links))
			{
				links.Remove(link);
			}
		}

		public void Apply(IChangeItem change, IList<IChangeItem> changes)
		{
			// Only dirty, non-worksheet nodes with a template re-resolve their value, and only the
			// first resolved cell is used; children are always visited.
			if (this.Changes.NodeKind != NodeKind.Worksheet && this.Changes.IsDirty && this.Changes.Template != null)
			{
				IReadOnlyList<IItem> results = this.Changes.Template.ResolveCells(new ConditionContext(this.Changes, change, changes));
				if (results != null && results.Count > 0)
				{
					DisplayValue = results[0].Value;
				}
			}
			if (this.Children != null)
			{
				foreach (TemplateNode child in this.Children)
				{
					child.Apply(change, changes);
				}
			}
		}

		public TemplateNode Clone(bool deep = true)
		{
			// Copies the source, span, position and level; context, state, display value, sheet
			// and offset tables are not carried over.
			TemplateNode copy = new TemplateNode(this.Changes);
			copy.Width = Width;
			copy.Height = Height;
			copy.Row = Row;
			copy.Column = Column;
			copy.Level = Level;
			foreach (KeyValuePair<ReportNode, IList<LayoutNode>> pair in this.Links)
			{
				foreach (LayoutNode link in pair.Value)
				{
					LayoutNode linkCopy = link.Clone();
					// Each parent reference that pointed at this node is redirected to the copy,
					// and any other parent is kept.
					if (link.HorizontalParent == this)
					{
						linkCopy.HorizontalParent = copy;
					}
					else
					{
						linkCopy.HorizontalParent = link.HorizontalParent;
					}
					if (link.VerticalParent == this)
					{
						linkCopy.VerticalParent = copy;
					}
					else
					{
						linkCopy.VerticalParent = link.VerticalParent;
					}
				}
			}
			return copy;
		}

		public override string ToString()
		{
			string text = string.Concat("Template:", this.Changes.ToString());
			if (Cell != null && Cell.Value != null)
			{
				text = string.Concat(text, ",Value:", Cell.Value?.ToString());
			}
			if (this.Sheet != null)
			{
				// Position is shown only once a sheet has been assigned.
				text = string.Concat(new string[] { text, ",Row:", Row.ToString(), ",Column:", Column.ToString() });
			}
			return text;
		}

		#region Fields

		private TemplateNode2 _context;
		private LayoutNode _link;
		private SizeTable _rowOffsets;
		private SizeTable _columnOffsets;
		private int _row;
		private int _column;
		private int _width;
		private int _height;
		/// <summary>
		/// Null means stale; when set it holds the extent relative to the node's own origin.
		/// </summary>
		private CellRange4? _bounds;
		private ReportNode _changes;
		/// <summary>
		/// An explicit value set by Apply or a caller; when non-null it takes precedence over the
		/// cell value.
		/// </summary>
		private object _displayValue;
		private int _level;
		private IValueList _sheet;
		#endregion
	}
}
