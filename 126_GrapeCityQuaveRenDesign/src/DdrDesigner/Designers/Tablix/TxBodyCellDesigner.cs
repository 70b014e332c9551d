/*
 * Wraps a tablix body cell for the designer, and describes rectangular areas of tablix cells for
 * overlap tests. TxBodyCellDesigner registers property descriptors for the cell and keeps a
 * CellContentsDesigner that matches the cell's current contents. CellRange holds inclusive row and
 * column bounds, either given directly or computed from a list of cells. Its methods test
 * positions, cells and row or column spans against those bounds.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Expression;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using About = GrapeCity.QuaveRen.Design.DdrDesigner.Common.About;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxBodyCellDesigner : ItemDesignerBase, IItemDesigner<TablixCell>
	{
		public TxBodyCellDesigner(TablixCell tablixBodyCell)
		{
			if (tablixBodyCell == null)
				throw new ArgumentException("tablixBodyCell");

			Component = tablixBodyCell;
			if (tablixBodyCell.CellContents != null)
				CellContents = new CellContentsDesigner(tablixBodyCell.CellContents);

			// Hidden from the property grid with BrowsableAttribute.No.
			AddProperty(this, x => x.CellContents, BrowsableAttribute.No);
			AutoMergeProperty = AddProperty(Component, x => x.AutoMergeMode, Categories.Layout, new DescriptionAttribute(CommonResources.PropertyAutoMergeModeDescription),
				new DisplayNameAttribute(CommonResources.PropertyAutoMergeMode), Attributes.Get<object, DefaultValueAttribute>(false));
			ComponentCellContentsProperty = AddProperty(tablixBodyCell, x => x.CellContents, BrowsableAttribute.No);
			// The handler rebuilds CellContents whenever the component's CellContents value
			// changes; without it the designer would keep wrapping the old contents object.
			ComponentCellContentsProperty.AddValueChanged(Component, ComponentCellContentsPropertyChanged);
		}
		private void ComponentCellContentsPropertyChanged(object sender, EventArgs e)
		{
			// Mirrors the constructor: null contents yield a null designer rather than a wrapper.
			CellContents = Component.CellContents != null ? new CellContentsDesigner(Component.CellContents) : null;
		}

		#region Overrides of DesignerBase

		public override bool SkipComponentChanged => true;

		#endregion

		#region Implementation of IItemDesigner<TablixBodyCell>

		[Browsable(false)]
		public TablixCell Component { get; private set; }

		#endregion

		public CellContentsDesigner CellContents { get; private set; }

		#region Implementation of IComponentInternal

		public PropertyDescriptor ComponentCellContentsProperty { get; private set; }

		#endregion Implementation of IComponentInternal

		public PropertyDescriptor AutoMergeProperty { get; private set; }
	}

	internal class CellRange
	{
		public int StartColumn { get; set; }

		public int EndColumn { get; set; }

		public int StartRow { get; set; }

		public int EndRow { get; set; }

		public List<TxCell> Cells { get; set; }

		public CellRange(int startColumn, int endColumn, int startRow, int endRow)
		{
			StartColumn = startColumn;
			EndColumn = endColumn;
			StartRow = startRow;
			EndRow = endRow;
		}

		/// <summary>
		/// Bounds are the minimum and maximum row and column indexes of the cells. An empty list
		/// yields -1 for every bound, so IsInRange(row, col) then matches only (-1, -1).
		/// </summary>
		public CellRange(List<TxCell> cells)
		{
			if (!cells.Any())
			{
				StartColumn = -1;
				EndColumn = -1;
				StartRow = -1;
				EndRow = -1;
				Cells = cells;
				return;
			}

			// The seeds are replaced by the first cell. Cells at (row 2, col 3) and (row 4, col 1)
			// give rows 2..4 and columns 1..3.
			int startRow = int.MaxValue;
			int startColumn = int.MaxValue;
			int endRow = -1;
			int endColumn = -1;

			foreach (var cell in cells)
			{
				startRow = cell.Row.Index < startRow ? cell.Row.Index : startRow;
				startColumn = cell.Column.Index < startColumn ? cell.Column.Index : startColumn;
				endRow = cell.Row.Index > endRow ? cell.Row.Index : endRow;
				endColumn = cell.Column.Index > endColumn ? cell.Column.Index : endColumn;
			}

			{
				StartColumn = startColumn;
				EndColumn = endColumn;
				StartRow = startRow;
				EndRow = endRow;
				Cells = cells;
			}
		}

		public bool IsInRange(int row, int col)
		{
			return StartRow <= row && row <= EndRow && StartColumn <= col && col <= EndColumn;
		}

		/// <summary>
		/// The cases cover the first segment lying inside the second, the second starting within
		/// the first, and the second ending within the first. Example: [2,5] and [4,8] match case
		/// 2, while [6,8] and [2,5] match none and return false.
		/// </summary>
		static private bool AreSegmentsIntersect(int a1, int b1, int a2, int b2)
		{
			// (1) (a1 >= a2) && (b1 <= b2)
			if (a1 >= a2 && b1 <= b2)
				return true;
			// (2) (a1 <= a2) && (b1 >= a2)
			if (a1 <= a2 && b1 >= a2)
				return true;
			// (3) (a1 <= b2) && (b1 >= b2)
			if (a1 <= b2 && b1 >= b2)
				return true;
			return false;
		}

		public bool IsInRange(TxCell cell)
		{
			return AreSegmentsIntersect(StartColumn, EndColumn, cell.StartColumnIndex, cell.EndColumnIndex) &&
			       AreSegmentsIntersect(StartRow, EndRow, cell.StartRowIndex, cell.EndRowIndex);
		}

		/// <summary>
		/// True when StartRow or EndRow falls within [start, end] and StartColumn &gt;= level.
		/// Example: rows 3..6, start 5, end 9 and level 0 match through EndRow.
		/// </summary>
		public bool IsIntersectRows(int start, int end, int level)
		{
			if (start <= StartRow && StartRow <= end)
			{
				if (StartColumn >= level)
					return true;
			}
			if (EndRow >= start)
			{
				if (EndRow <= end)
					return StartColumn >= level;
			}
			return false;
		}

		public bool IsIntersectColumns(int start, int end, int level)
		{
			if (start <= StartColumn && StartColumn <= end)
			{
				if (StartRow >= level)
					return true;
			}
			if (EndColumn >= start)
			{
				if (EndColumn <= end)
					return StartRow >= level;
			}
			return false;
		}

		/// <summary>
		/// The loop indexes are unused, and the first inner pass either returns or ends both loops.
		/// The result is true only when start &lt;= StartRow &lt;= end, start &lt;= EndRow &lt;=
		/// end and StartColumn &gt;= level.
		/// </summary>
		public bool IsSubsetOfRows(int start, int end, int level)
		{
			for (int i = start; i <= StartRow; i++)
			{
				for (int j = StartRow; j <= end; j++)
				{
					if (start <= EndRow)
					{
						if (EndRow <= end)
						{
							return StartColumn >= level;
						}

						return false;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same test as IsSubsetOfRows with rows and columns swapped.
		/// </summary>
		public bool IsSubsetOfColumns(int start, int end, int level)
		{
			for (int i = start; i <= StartColumn; i++)
			{
				for (int j = StartColumn; j <= end; j++)
				{
					if (start <= EndColumn)
					{
						if (EndColumn <= end)
						{
							return StartRow >= level;
						}
						return false;
					}
				}
			}
			return false;
		}
	}
}
