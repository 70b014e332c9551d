/*
 * Collects the horizontal and vertical boundaries of a laid-out page, and combines, shifts and
 * extends boundary sets for BoundaryBuilder. GetBoundaries walks the page with LayoutTreeTraversal
 * and a BoundaryVisitor, which adds the edges of every visited area and picks up a page name. The
 * other methods edit BoundaryCollection contents in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine
{
	internal static partial class BoundaryProcessor
	{
		public static Boundaries GetBoundaries(ILayoutPage layoutPage, bool rightToLeft, out string pageName)
		{
			var boundaryVisitor = new BoundaryVisitor(rightToLeft);
			var runner = new LayoutTreeTraversal(boundaryVisitor);
			runner.Traverse(layoutPage);
			pageName = boundaryVisitor.PageName;
			return boundaryVisitor.GetBoundaries();
		}

		/// <summary>
		/// Copies the entries of the first argument into the second, and an existing equal key
		/// takes the incoming value; boundaries is the source, boundariesCollection the target.
		/// </summary>
		public static void MergeBoundaries(Boundaries boundaries, Boundaries boundariesCollection)
		{
			var resultHorizontalBoundaries = boundariesCollection.HorizontalBoundaries;
			var resultVerticalBoundaries = boundariesCollection.VerticalBoundaries;
			var resHorizontalBoundaries = boundaries.HorizontalBoundaries;
			var resVerticalBoundaries = boundaries.VerticalBoundaries;
			InsertBoundaries(resHorizontalBoundaries, resultHorizontalBoundaries);
			InsertBoundaries(resVerticalBoundaries, resultVerticalBoundaries);
		}

		/// <summary>
		/// Rebuilds the vertical collection from shifted positions. Only keys are passed, so stored
		/// values are not carried over, and horizontal boundaries are left untouched.
		/// </summary>
		public static void ShiftBoundaries(Boundaries boundaries, float verticalOffset)
		{
			Func<Boundary, Boundary> verticalShifter = boundary => new Boundary(boundary.Position + verticalOffset);
			IEnumerable<Boundary> verticalBoundaries = boundaries.VerticalBoundaries.Select(boundary => verticalShifter(boundary.Key));
			boundaries.VerticalBoundaries = new BoundaryCollection(verticalBoundaries);
		}

		private static void InsertBoundaries(BoundaryCollection whatInsert, BoundaryCollection whereInsert)
		{
			foreach (var pair in whatInsert)
			{
				whereInsert[pair.Key] = pair.Value;
			}
		}

		/// <summary>
		/// Adds boundaries at 0 and at height, rounded by BoundaryResolver, to the vertical set.
		/// </summary>
		public static void InsertEvalBoundaries(Boundaries boundaries, float height)
		{
			InsertBoundaries(new BoundaryCollection(new[]
				                { BoundaryResolver.GetVerticalBoundary(0), BoundaryResolver.GetVerticalBoundary(height) }), boundaries.VerticalBoundaries);
		}
		private sealed partial class BoundaryVisitor
			: ILayoutTreeVisitor
		{
			private string _pageName = "";
			private readonly BoundaryCollection _horizontalBoundaries;
			private readonly BoundaryCollection _verticalBoundaries;
			private readonly bool _rightToLeft;

			/// <summary>
			/// The vertical set starts with a boundary at 0, so each page has a top edge even when
			/// no area starts there.
			/// </summary>
			public BoundaryVisitor(bool rightToLeft)
			{
				_verticalBoundaries = new BoundaryCollection
				{
					{ new Boundary(0), -1 },
				};
				_horizontalBoundaries = new BoundaryCollection();
				_rightToLeft = rightToLeft;
			}
			public string PageName => _pageName;
			private Page.SheetNameValidator sheetNameValidator;
			private Page.SheetNameValidator SheetNameValidator
			{
				get
				{
					return sheetNameValidator ?? (sheetNameValidator = new Page.SheetNameValidator("PageName"));
				}
			}

			public bool SkipVisiting(ILayoutTreeItem item)
			{
				// Returning false means every item is visited.
				return false;
			}

			public void VisitBeforeChildren(ILayoutTreeItem item)
			{
				ILayoutArea layoutArea = item.Area;
				AccumulateBoundaries(layoutArea);
				// Only the first non-empty PageName in visit order is kept. The property is looked
				// up by reflection on the report item's runtime type. A found name is checked with
				// SheetNameValidator, which is created once on first use.
				if (string.IsNullOrEmpty(_pageName) && item.Area.ReportItem != null)
				{
					var pageNameProperty = item.Area.ReportItem.GetType().GetProperty("PageName");
					if (pageNameProperty != null)
					{
						_pageName = pageNameProperty.GetValue(item.Area.ReportItem).ToString();
					}
					if (!string.IsNullOrEmpty(_pageName))
					{
						SheetNameValidator.ValidateAndTrow(_pageName);
					}
				}
			}

			public void VisitAfterChildren(ILayoutTreeItem item)
			{
			}

			private void AccumulateBoundaries(ILayoutArea layoutArea)
			{
				InsertBoundaries(GetHorizontalBoundaries(layoutArea), _horizontalBoundaries);
				InsertBoundaries(GetVerticalBoundaries(layoutArea), _verticalBoundaries);
			}

			public Boundaries GetBoundaries()
			{
				return new Boundaries(_horizontalBoundaries, _verticalBoundaries);
			}
		}
	}
}
