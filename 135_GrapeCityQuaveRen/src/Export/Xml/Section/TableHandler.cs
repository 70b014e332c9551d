/*
 * Exports a table by treating each cell's page as its own canvas. It calls BuildPageObjects with
 * an offset equal to the table location plus the cell location, and concatenates the results cell
 * by cell within each row.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Export.Xml.Section
{
	internal class TableHandler
	{
		public static IList<PageObject> PageObjectsFromTable ( Table table,
			CanvasItemHandler.CanvasItemHandlerContext handlerContext )
		{
			var pageObjects = new List<PageObject> ();

			foreach ( Row row in table.Rows )
			{
				foreach ( PageCell cell in row.Cells )
				{
					// The offset is rebuilt from the table origin for every cell, so cells do not
					// add to each other's positions; BuildPageObjects adds it after removing the
					// cell page's margins.
					var locationOffset = table.Bounds.Location;
					locationOffset.X += cell.Bounds.Location.X;
					locationOffset.Y += cell.Bounds.Location.Y;

					var newPageObjects = CanvasItemHandler.BuildPageObjects (
						new CanvasItemHandler.CanvasItemHandlerContext(
						CanvasUtils.ConvertToFilteredPage( cell.Page ),
							locationOffset,
							handlerContext.TextLayout ) );

					pageObjects.AddRange ( newPageObjects );
				}
			}

			return pageObjects;
		}
	}
}
