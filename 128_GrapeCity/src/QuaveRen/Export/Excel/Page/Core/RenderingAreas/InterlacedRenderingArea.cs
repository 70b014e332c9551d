/*
 * Places repeated instances of a matrix's detail areas when several detail kinds alternate.
 * GetNextDetail counts requests for each detail index, finds the area named from the matrix name
 * and the index, and walks to the end of its sibling chain. When the index differs from the last
 * one used, it moves this detail relative to the last detail. While more instances remain, it
 * creates a new sibling below.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	class InterlacedRenderingArea : MatrixGroupingRenderingArea
	{
		/// <summary>
		/// Index of the detail returned by the previous call, starting at 0.
		/// </summary>
		int _lastDetailIndex;
		readonly string _parentMatrixName;
		/// <summary>
		/// Maps each detail index to the number of instances requested so far.
		/// </summary>
		readonly Hashtable _instanceCounts;

		public InterlacedRenderingArea(string name, string parentMatrixName, ExcelGenerator.Range range)
			: base(name, range)
		{
			_instanceCounts = new Hashtable();
			_parentMatrixName = parentMatrixName;
		}

		public InterlacedRenderingArea(string name, string parentMatrixName, ExcelGenerator.Range range, string headingRenderingName)
			: base(name, range, headingRenderingName)
		{
			_instanceCounts = new Hashtable();
			_parentMatrixName = parentMatrixName;
		}

		internal override ContainerRenderingArea CreateDuplicate(ExcelGenerator.Range range)
		{
			return new InterlacedRenderingArea(Name, _parentMatrixName, range, HeadingRenderingArea.Name) { Parent = Parent };
		}

		internal ContainerRenderingArea GetNextDetail(int detailIndex, int detailInstancesCount, int columnIndex, ExcelRenderingContext context)
		{
			int currentInstanceCount;
			// The first request for an index counts as instance 1.
			if (!_instanceCounts.ContainsKey(detailIndex))
			{
				currentInstanceCount = 1;
				_instanceCounts.Add(detailIndex, currentInstanceCount);
			}
			else
			{
				currentInstanceCount = (int)_instanceCounts[detailIndex];
				currentInstanceCount++;
				_instanceCounts[detailIndex] = currentInstanceCount;
			}
            ContainerRenderingArea detail = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.Detail_{1}", _parentMatrixName, detailIndex), this) as ContainerRenderingArea;
            if (detail == null) return null;

			while (detail.NextSibling != null) detail = detail.NextSibling;

			// If the previous detail still has instances to come, the two swap places; for
			// example, with the last detail at row 10 and this detail 2 rows high, this detail
			// ends at row 10 and the last detail at row 12. Otherwise this detail moves to just
			// below the last detail. Row heights move only for column 0.
			if (_lastDetailIndex != detailIndex)
			{
				int lastInstanceCnt = (int)_instanceCounts[_lastDetailIndex];
				ContainerRenderingArea lastDetail = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.Detail_{1}", _parentMatrixName, _lastDetailIndex), this) as ContainerRenderingArea;
				if (lastDetail != null)
				{
					while (lastDetail.NextSibling != null) lastDetail = lastDetail.NextSibling;
					if (lastInstanceCnt < detailInstancesCount)
					{
						int origin = lastDetail.RowNumber;
						int newOrigin = origin + detail.RowHeight;
						if (columnIndex == 0) detail.CopyRowHeights(detail, true);
						detail.Shift(detail.RowHeight, 0, true, true);
						if (columnIndex == 0) lastDetail.ShiftRowHeights(newOrigin - lastDetail.RowNumber, true);
						lastDetail.Shift(newOrigin - lastDetail.RowNumber, 0, true, true);
						int delta = detail.RowNumber - origin;
						detail.Shift(origin - detail.RowNumber, 0, true, true);
						if (columnIndex == 0) detail.ShiftRowHeights(delta, false);
					}
					else detail.Shift((lastDetail.RowNumber + lastDetail.RowHeight) - detail.RowNumber, 0);
				}
			}
			_lastDetailIndex = detailIndex;

			// Later sibling containers are moved down first, so the new sibling is created without
			// pushing or shifting row heights; its row heights are copied from the detail only in
			// column 0.
			if (currentInstanceCount < detailInstancesCount)
			{
				ShiftSiblingDetails(detail, columnIndex == 0);
				detail.CreateSiblingBelow(context, false, false);
				if (columnIndex == 0 && (detail.NextSibling != null)) detail.NextSibling.CopyRowHeights(detail, false);
			}
			return detail;
		}

        /// <summary>
        /// Moves down by the detail's height each other container child of the detail's parent
        /// whose last chained instance starts below the detail, shifting row heights too when
        /// moveRowInfo is set.
        /// </summary>
        private static void ShiftSiblingDetails(ComponentRenderingArea detail, bool moveRowInfo)
		{
			var parent = detail.Parent as ContainerRenderingArea;
			if (parent == null) return;
			for (int i = parent.Children.Count - 1; i >= 0; i--)
			{
				ComponentRenderingArea sibling = parent.Children[i];
				if (Utils.SameRenderingArea(sibling, detail)) continue;
				ContainerRenderingArea child = sibling as ContainerRenderingArea;
				if (child == null) continue;
				while (child.NextSibling != null) child = child.NextSibling;
				if (child.RowNumber > detail.RowNumber)
				{
					if (moveRowInfo) child.ShiftRowHeights(detail.RowHeight, true);
					child.Shift(detail.RowHeight, 0, true, true);
				}
			}
		}
	}
}
