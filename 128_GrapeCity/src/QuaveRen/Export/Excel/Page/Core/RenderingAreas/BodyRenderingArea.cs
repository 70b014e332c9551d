/*
 * Root rendering area for the report body, named "Body", with an empty range. It ends the chain of
 * push requests that children pass up through their parents by shifting the origin area's siblings
 * itself. It also checks that nested areas lie within their containers.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	internal sealed class BodyRenderingArea : ContainerRenderingArea
	{
		internal BodyRenderingArea()
			: base("Body", Range.Empty)
		{
		}

		/// <summary>
		/// Overrides the base, which forwards to Parent, so a push that bubbles up to the body is
		/// applied to the origin area's siblings and goes no further.
		/// </summary>
		internal override void PushDown(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
		{
			Utils.ShiftRenderingAreasDown(originRenderingArea, Utils.GetRenderingAreaSiblings(originRenderingArea), distance);
		}

		internal override void PushRight(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
		{
			Utils.ShiftRenderingAreasRight(originRenderingArea, Utils.GetRenderingAreaSiblings(originRenderingArea), distance);
		}

		/// <summary>
		/// Only direct children that are containers are walked. Leaf areas placed directly in the
		/// body are not checked against the body's empty range.
		/// </summary>
		internal void Validate()
		{
			foreach (ComponentRenderingArea renderingArea in Children)
			{
				if (renderingArea is ContainerRenderingArea)
					Validate((ContainerRenderingArea)renderingArea);
			}
		}

		/// <summary>
		/// Depth-first check: a child container's whole range, and a leaf's cell, must lie inside
		/// the parent container's range. The first violation throws InvalidOperationException
		/// naming both areas.
		/// </summary>
		private static void Validate(ContainerRenderingArea containerRenderingArea)
		{
			foreach (ComponentRenderingArea renderingArea in containerRenderingArea.Children)
			{
				ContainerRenderingArea child = renderingArea as ContainerRenderingArea;
				if (child != null)
				{
					if (!containerRenderingArea.Range.Contains(child.Range))
						throw new InvalidOperationException(
							string.Format("Range for report item {0} must be within the range for report item {1}", child.Name,
										  containerRenderingArea.Name));
					Validate(child);
				}
				else
				{
					if (!containerRenderingArea.Range.Contains(renderingArea.Cell))
						throw new InvalidOperationException(
							string.Format("Cell for report item {0} must be within the range for report item {1}", renderingArea.Name, containerRenderingArea.Name));
				}
			}
		}
	}
}
