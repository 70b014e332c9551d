/*
 * Merges vertically repeated text boxes in a grid, working one column index at a time. For each
 * column, the array remembers the last grid cell and text box placed there. When the next row puts
 * a text box with the same content value and name in that column, the earlier cell's RowSpan grows
 * instead.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
	internal sealed class AutoMerge
	{
		/// <summary>
		/// Indexed by column, so the constructor size must cover gridCellIndex + ColumnSpan for
		/// every call.
		/// </summary>
		private readonly Tuple<GridCell, ITextBox>[] _mergedCells;
		public AutoMerge(int size)
		{
			_mergedCells = new Tuple<GridCell, ITextBox>[size];
		}

		public bool Apply(IReportItem contentItem, int gridCellIndex, GridCell gridCell, MergePolicy autoMerge)
		{
			// With no merge policy, every column the cell spans is cleared, so the next row cannot
			// merge into the cells above.
			if (autoMerge == MergePolicy.None)
			{
				for (int i = gridCellIndex; i < gridCellIndex + gridCell.ColumnSpan; i++)
				{
					_mergedCells[i] = null;
				}
				return false;
			}
			var mergableItem = false;
			if (contentItem is ITextBox box)
			{
				// Both ContentValue and Name must match. Example: two rows showing "A" from the
				// same box give RowSpan 2, and the method returns true.
				if (_mergedCells[gridCellIndex] != null
					&& _mergedCells[gridCellIndex].Item2.ContentValue == box.ContentValue
					&& _mergedCells[gridCellIndex].Item2.Name == box.Name)
				{
					_mergedCells[gridCellIndex].Item1.RowSpan += 1;
					mergableItem = true;
				}
				else
				{
					_mergedCells[gridCellIndex] = new Tuple<GridCell, ITextBox>(gridCell, box);
				}
			}
			else
			{
				for (int i = gridCellIndex; i < gridCellIndex + gridCell.ColumnSpan; i++)
				{
					_mergedCells[i] = null;
				}
			}
			return mergableItem;
		}

		private class Tuple<T1, T2>
		{
			public readonly T1 Item1;
			public readonly T2 Item2;

			public Tuple(T1 item1, T2 item2)
			{
				Item1 = item1;
				Item2 = item2;
			}
		}
	}
}
